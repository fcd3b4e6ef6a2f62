/*
 * Turns server chat into the feature picture: a "Uriel features:" line parses into a snapshot of
 * all eight switches plus the two admin-only flags, and an exact refusal line is classified into a
 * feature and an admin-only bit. UrielFeatureModel folds both results in through its two Apply
 * overloads. Name and ConfigKey build its off-reasons. Parent drives its Effective and Gate
 * checks, so a parent being off counts as the child being off.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Garrivo.Utils;

namespace Garrivo.Services.Uriel;

/// <summary>
/// The server's feature switches as reported by one "Uriel features:" line.
/// </summary>
public sealed class UrielFeatureSnapshot
{
    /// <summary>
    /// Parse sets all eight keys, so a parsed snapshot never leaves a feature out; the model's Raw
    /// reports Unknown only for keys that no snapshot or refusal has ever set.
    /// </summary>
    public readonly Dictionary<UrielFeature, UrielSwitch> Values = new();
    /// <summary>
    /// Each flag is true only when its optional " (admins only)" suffix was present in the line; a
    /// snapshot that lacks the suffix clears the flag in the model.
    /// </summary>
    public bool ObjectsAdminOnly, EventsAdminOnly;
}

/// <summary>
/// A server refusal classified for the feature UI: which switch it spoke for and whether
/// it was an admin-only refusal.
/// </summary>
public readonly struct UrielRefusal
{
    /// <summary>
    /// The feature that the refusal line names; for the two Cells lines and the two Costs lines,
    /// different wordings map to the same feature.
    /// </summary>
    public readonly UrielFeature Feature;
    public readonly bool AdminOnly;
    public UrielRefusal(UrielFeature feature, bool adminOnly) { Feature = feature; AdminOnly = adminOnly; }
}

/// <summary>
/// Static lookup tables and parsers with no state; every method depends only on its argument.
/// </summary>
public static class UrielFeatures
{
    /// <summary>
    /// Anchored at both ends with a fixed clause order, so any change in wording, order or spacing
    /// makes the whole line fail. The master clause is optional and is present only when the master
    /// is off. Case matters: only lowercase "on" or uppercase "OFF" match a switch.
    /// </summary>
    private static readonly Regex FeaturesRx = new(
        @"^Uriel features:(?<master> Master switch \[General\] Enabled is OFF: everything below is off\.)? " +
        @"Stair swap (?<stairs>on|OFF)\. Object spawning (?<objects>on|OFF)(?<objAdmin> \(admins only\))?\. " +
        @"NPC units and castle events (?<events>on|OFF)(?<evAdmin> \(admins only\))?, event doors (?<doors>on|OFF)\. " +
        @"Public chests (?<chests>on|OFF), prison cells (?<cells>on|OFF), paid shares (?<costs>on|OFF)\. " +
        @"Changes to the config take effect at the next server start\.$",
        RegexOptions.Compiled | RegexOptions.CultureInvariant);

    // The server's refusal lines, matched exactly.
    private static readonly (string Line, UrielFeature Feature, bool AdminOnly)[] Refusals =
    {
        ("Stair swapping is disabled by the server admin.", UrielFeature.Stairs, false),
        ("Object spawning is disabled by the server admin (ObjectSpawn.Enabled).", UrielFeature.Objects, false),
        ("Castle events are disabled by the server admin (CastleEvents.Enabled).", UrielFeature.Events, false),
        ("Event doors are disabled by the server admin (CastleEvents.DoorGates).", UrielFeature.Doors, false),
        ("Public storage is disabled by the server admin.", UrielFeature.Chests, false),
        ("Prison-cell sharing is disabled by the server admin (PublicStorage.PrisonEnabled).", UrielFeature.Cells, false),
        ("Prison-cell sharing is disabled by the server admin.", UrielFeature.Cells, false),
        ("Paid shares are disabled by the server admin (PublicStorage.CostsEnabled).", UrielFeature.Costs, false),
        ("[Uriel] This container has a price, and paid shares are switched off on this server — it's closed until its owner removes the price.", UrielFeature.Costs, false),
        ("Object spawning is admin-only on this server (ObjectSpawn.AdminOnly).", UrielFeature.Objects, true),
        ("Castle events are admin-only on this server (CastleEvents.PlayerEvents).", UrielFeature.Events, true),
    };

    /// <summary>Features menu display order: master first.</summary>
    public static readonly UrielFeature[] All =
    {
        UrielFeature.Master, UrielFeature.Stairs, UrielFeature.Objects, UrielFeature.Events,
        UrielFeature.Doors, UrielFeature.Chests, UrielFeature.Cells, UrielFeature.Costs,
    };

    /// <summary>One "Uriel features:" line → snapshot, or null.</summary>
    public static UrielFeatureSnapshot Parse(string line)
    {
        // The cheap prefix test lets ordinary chat skip the regex entirely.
        if (string.IsNullOrEmpty(line) || !line.StartsWith("Uriel features:", StringComparison.Ordinal)) return null;
        var m = FeaturesRx.Match(line);
        if (!m.Success) return null;
        // After a successful match every switch group holds "on" or "OFF", so anything other than
        // "on" maps to Off.
        UrielSwitch V(string g) => m.Groups[g].Value == "on" ? UrielSwitch.On : UrielSwitch.Off;
        // The collection initializer adds entries to the readonly dictionary that the snapshot
        // already created, rather than replacing it. Example: a line with the master clause gives
        // Master Off, while the other seven still come from their own groups, and Effective then
        // turns them all off.
        return new UrielFeatureSnapshot
        {
            Values =
            {
                [UrielFeature.Master] = m.Groups["master"].Success ? UrielSwitch.Off : UrielSwitch.On,
                [UrielFeature.Stairs] = V("stairs"), [UrielFeature.Objects] = V("objects"),
                [UrielFeature.Events] = V("events"), [UrielFeature.Doors] = V("doors"),
                [UrielFeature.Chests] = V("chests"), [UrielFeature.Cells] = V("cells"),
                [UrielFeature.Costs] = V("costs"),
            },
            ObjectsAdminOnly = m.Groups["objAdmin"].Success,
            EventsAdminOnly = m.Groups["evAdmin"].Success,
        };
    }

    /// <summary>
    /// A server reply classified against the known refusals — null for any other line.
    /// </summary>
    public static UrielRefusal? ClassifyRefusal(string line)
    {
        // Null or empty input returns early, so the loop never compares against a missing line.
        if (string.IsNullOrEmpty(line)) return null;
        // A linear ordinal comparison of the whole line, so trailing spaces, tags or extra text
        // make the line unclassified. The first entry that matches wins.
        foreach (var r in Refusals)
            if (string.Equals(line, r.Line, StringComparison.Ordinal)) return new UrielRefusal(r.Feature, r.AdminOnly);
        // Any line not in the table, including feature lines and the admin-only lines with other
        // wording, is not a refusal.
        return null;
    }

    /// <summary>Display names.</summary>
    public static string Name(UrielFeature f) => f switch
    {
        UrielFeature.Master => "Uriel (master switch)",
        UrielFeature.Stairs => "Stair swap",
        UrielFeature.Objects => "Object spawning",
        UrielFeature.Events => "NPC units and castle events",
        UrielFeature.Doors => "Event doors",
        UrielFeature.Chests => "Public chests",
        UrielFeature.Cells => "Prison cells",
        UrielFeature.Costs => "Paid shares",
        _ => f.ToString(),
    };

    /// <summary>The config key behind each switch.</summary>
    public static string ConfigKey(UrielFeature f) => f switch
    {
        UrielFeature.Master => "[General] Enabled",
        UrielFeature.Stairs => "[StairSwap] Enabled",
        UrielFeature.Objects => "[ObjectSpawn] Enabled",
        UrielFeature.Events => "[CastleEvents] Enabled",
        UrielFeature.Doors => "[CastleEvents] DoorGates",
        UrielFeature.Chests => "[PublicStorage] Enabled",
        UrielFeature.Cells => "[PublicStorage] PrisonEnabled",
        UrielFeature.Costs => "[PublicStorage] CostsEnabled",
        _ => "",
    };

    /// <summary>Doors rides on events, cells and costs on chests.</summary>
    public static UrielFeature? Parent(UrielFeature f) => f switch
    {
        UrielFeature.Doors => UrielFeature.Events,
        UrielFeature.Cells or UrielFeature.Costs => UrielFeature.Chests,
        _ => null,
    };
}
