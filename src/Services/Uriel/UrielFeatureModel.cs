using System.Collections.Generic;
using Garrivo.Config;

namespace Garrivo.Services.Uriel;

/// <summary>
/// The server's switch picture, tracked from feature snapshots and classified refusals.
/// No Unity.
/// </summary>
public sealed class UrielFeatureModel
{
    public bool ObjectsAdminOnly { get; private set; }
    public bool EventsAdminOnly { get; private set; }
    /// <summary>An object-spawning command was refused as admin-only.</summary>
    public bool ObjectsRefusedAdminOnly { get; private set; }
    public bool HasSnapshot { get; private set; }
    private readonly Dictionary<UrielFeature, UrielSwitch> _raw = new();

    /// <summary>Raw switch state as last reported; Unknown when never reported.</summary>
    public UrielSwitch Raw(UrielFeature f) => _raw.TryGetValue(f, out var v) ? v : UrielSwitch.Unknown;

    /// <summary>A snapshot's values replace the reported ones; true on change.</summary>
    public bool Apply(UrielFeatureSnapshot s)
    {
        if (s == null) return false;
        // The first snapshot always counts as a change, even if every value equals Unknown's
        // replacement, and so does one that clears an admin-only objects refusal.
        var changed = !HasSnapshot || ObjectsRefusedAdminOnly || ObjectsAdminOnly != s.ObjectsAdminOnly || EventsAdminOnly != s.EventsAdminOnly;
        foreach (var kv in s.Values)
        {
            if (Raw(kv.Key) != kv.Value) changed = true;
            _raw[kv.Key] = kv.Value;
        }
        ObjectsAdminOnly = s.ObjectsAdminOnly;
        EventsAdminOnly = s.EventsAdminOnly;
        // A fresh snapshot is authoritative, so an earlier admin-only objects refusal is
        // forgotten.
        ObjectsRefusedAdminOnly = false;
        HasSnapshot = true;
        return changed;
    }

    /// <summary>
    /// A classified refusal folds in: switch-off lines turn the switch off; an admin-only
    /// objects refusal sets <see cref="ObjectsRefusedAdminOnly"/>; other admin-only
    /// refusals change nothing. True on change.
    /// </summary>
    public bool Apply(UrielRefusal r)
    {
        if (r.AdminOnly)
        {
            // Only object spawning tracks admin-only refusals; a repeat refusal reports no change.
            if (r.Feature != UrielFeature.Objects || ObjectsRefusedAdminOnly) return false;
            ObjectsRefusedAdminOnly = true;
            return true;
        }
        return SetOff(r.Feature);
    }

    /// <summary>Marks a switch off; true on change.</summary>
    public bool SetOff(UrielFeature f)
    {
        // Marking a switch off never turns anything back on; only a snapshot can do that.
        if (Raw(f) == UrielSwitch.Off) return false;
        _raw[f] = UrielSwitch.Off;
        return true;
    }

    /// <summary>Switch plus its ancestors: master off → everything off; parent off → child off.</summary>
    public UrielSwitch Effective(UrielFeature f)
    {
        // The master switch overrides the parent, which overrides the switch itself. Unknown flows
        // through as Unknown.
        if (f != UrielFeature.Master && Raw(UrielFeature.Master) == UrielSwitch.Off) return UrielSwitch.Off;
        var parent = UrielFeatures.Parent(f);
        if (parent != null && Raw(parent.Value) == UrielSwitch.Off) return UrielSwitch.Off;
        return Raw(f);
    }

    /// <summary>
    /// Ability gate for panels and handlers: Unknown passes (absence of evidence is not
    /// refusal); a switch that is off, or whose master or parent is off, refuses with the reason.
    /// </summary>
    public (bool ok, string reason) Gate(UrielFeature f)
    {
        // The checks run in the same order as in Effective, so the reason names the highest switch
        // that is off.
        if (f != UrielFeature.Master && Raw(UrielFeature.Master) == UrielSwitch.Off)
            return (false, "Uriel is switched off on this server ([General] Enabled).");
        var parent = UrielFeatures.Parent(f);
        if (parent != null && Raw(parent.Value) == UrielSwitch.Off) return (false, OffReason(parent.Value));
        if (Raw(f) == UrielSwitch.Off) return (false, OffReason(f));
        if (f == UrielFeature.Objects && ObjectsRefusedAdminOnly)
            return (false, "Object spawning is admin-only on this server (ObjectSpawn.AdminOnly).");
        return (true, "");
    }

    /// <summary>
    /// Plural names take "are". Example: "Event doors are off on this server ([CastleEvents]
    /// DoorGates)."
    /// </summary>
    private static string OffReason(UrielFeature f)
        => $"{UrielFeatures.Name(f)} {(f == UrielFeature.Costs || f == UrielFeature.Chests || f == UrielFeature.Cells || f == UrielFeature.Doors || f == UrielFeature.Events ? "are" : "is")} off on this server ({UrielFeatures.ConfigKey(f)}).";

    /// <summary>Connection end: the next server's answers re-seed.</summary>
    public void Clear()
    {
        _raw.Clear();
        // HasSnapshot is reset too, so the next server's first snapshot always reports a change.
        ObjectsAdminOnly = EventsAdminOnly = ObjectsRefusedAdminOnly = HasSnapshot = false;
    }
}
