using System;

namespace Garrivo.Services.Emberglass;

/// <summary>
/// Why the bridge is in the state it is in. A count of packets alone cannot say
/// why none have arrived.
/// </summary>
internal enum EmberglassBridgeStatus
{
    /// <summary>The setting is off. The plugin never touches the packet.</summary>
    Off,

    /// <summary>On, but the Emberglass client mod is not installed.</summary>
    NotInstalled,

    /// <summary>On, but Eclipse is loaded beside Garrivo. Eclipse's own receiver
    /// handles the packet; a second receiver would race it, so the bridge
    /// declines.</summary>
    EclipseHandles,

    /// <summary>The attempt to register failed.</summary>
    Failed,

    /// <summary>Registered. No packet has arrived.</summary>
    RegisteredNoData,

    /// <summary>At least one packet has been delivered.</summary>
    Receiving,
}

/// <summary>
/// What the bridge has seen, and the reason for the state it is in.
///
/// A plain object with the clock passed in rather than taken from the engine, so
/// the whole of it is exercisable without a running client.
/// </summary>
internal sealed class EmberglassBridgeState
{
    public EmberglassBridgeStatus Status { get; private set; }

    /// <summary>Packets that the handler accepted.</summary>
    public int Packets { get; private set; }

    /// <summary>Packets the handler refused (the signature check) or that threw
    /// inside it.</summary>
    public int MacFailures { get; private set; }

    /// <summary>Packets that arrived with nothing in them.</summary>
    public int Empty { get; private set; }

    /// <summary>When the last packet was handled, in plugin time. NaN before the
    /// first one, so the freshness arithmetic cannot pretend a packet arrived at
    /// zero.</summary>
    public double LastPacketAt { get; private set; } = double.NaN;

    public string FailReason { get; private set; }

    /// <summary>Decision order, and the reasons are not interchangeable.</summary>
    public static EmberglassBridgeStatus Decide(bool settingOn, bool emberglassLoaded, bool eclipseLoaded)
    {
        // Order matters: with the setting off, nothing else is checked, and a missing Emberglass
        // is reported before Eclipse's presence.
        if (!settingOn)
            return EmberglassBridgeStatus.Off;
        if (!emberglassLoaded)
            return EmberglassBridgeStatus.NotInstalled;
        if (eclipseLoaded)
            return EmberglassBridgeStatus.EclipseHandles;
        return EmberglassBridgeStatus.RegisteredNoData;
    }

    public void SetDecided(EmberglassBridgeStatus s) => Status = s;

    public void Registered() => Status = EmberglassBridgeStatus.RegisteredNoData;

    public void Fail(string reason)
    {
        Status = EmberglassBridgeStatus.Failed;
        FailReason = reason;
    }

    /// <summary>Feeds one packet in through the validator. Returns whether it was
    /// accepted; a rejected or empty packet and an exception inside the handler
    /// all arrive as false.</summary>
    public bool Deliver(string message, double now, Func<string, bool> handle)
    {
        // Whitespace-only messages count as Empty, are never passed to the handler, and do not
        // touch LastPacketAt.
        if (string.IsNullOrWhiteSpace(message))
        {
            Empty++;
            return false;
        }

        bool accepted;
        // A throwing handler is counted as a signature failure, since both arrive as a refusal.
        try { accepted = handle(message); }
        catch { accepted = false; }

        if (!accepted)
        {
            MacFailures++;
            return false;
        }

        Packets++;
        LastPacketAt = now;
        // Only the first accepted packet moves the status on; Failed or any other status stays as
        // it is.
        if (Status == EmberglassBridgeStatus.RegisteredNoData)
            Status = EmberglassBridgeStatus.Receiving;
        return true;
    }

    /// <summary>One line for the debug line and the dump.</summary>
    public string Describe(double now)
    {
        switch (Status)
        {
            case EmberglassBridgeStatus.Off:
                return "Emberglass bridge: off (Bloodcraft data comes over chat).";
            case EmberglassBridgeStatus.NotInstalled:
                return "Emberglass bridge: on, but the Emberglass client mod isn't installed. Data comes over chat.";
            case EmberglassBridgeStatus.EclipseHandles:
                return "Emberglass bridge: standing down; the Eclipse client mod handles Bloodcraft's Emberglass data.";
            case EmberglassBridgeStatus.Failed:
                return "Emberglass bridge: couldn't register (" + FailReason + "). Data comes over chat.";
            case EmberglassBridgeStatus.RegisteredNoData:
                return "Emberglass bridge: registered, no data yet. Possible reasons: the server's bridge is off, data is still coming over chat, or another mod owns the packet." +
                       (MacFailures > 0 ? " " + MacFailures + " packet(s) failed the signature check." : "");
            default:
                // The default branch covers Receiving, where at least one packet set LastPacketAt;
                // the NaN guard and the floor at zero keep the age from going negative.
                double age = double.IsNaN(LastPacketAt) ? 0 : Math.Max(0, now - LastPacketAt);
                return "Emberglass bridge: receiving (" + Packets + " packet(s), last " + Ago(age) + " ago" +
                       (MacFailures > 0 ? ", " + MacFailures + " failed the signature check" : "") + ").";
        }
    }

    private static string Ago(double s)
    {
        // Thresholds: 89 s shows "89 s", 120 s shows "2 min", 5399 s shows "89 min", and 5400 s
        // shows "1 h".
        if (s < 90.0)
            return ((int)s) + " s";
        if (s < 3600.0 * 1.5)
            return ((int)(s / 60.0)) + " min";
        return ((int)(s / 3600.0)) + " h";
    }
}
