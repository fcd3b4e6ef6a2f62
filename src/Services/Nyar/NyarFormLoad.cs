using System;
using System.Collections.Generic;

namespace Garrivo.Services.Nyar;

/// <summary>
/// One wave of a wave list as read from the card. Wave 1 has no start rule; later waves start after
/// AfterSeconds, when cleared, or whichever comes first.
/// </summary>
internal sealed class NyarWaveInfo
{
    public int N;
    public int Total;
    public string Units;
    public bool HasExtras;
    public int AfterSeconds;
    public bool WhenCleared;
    public string Bosses;
    public string Rule = ""; // "", "after", "afterOrCleared", "cleared"
}

/// <summary>
/// Everything one read of a card gives the form. Values holds readable rows only; a row that could
/// not be read is in Unread instead, never in both.
/// </summary>
internal sealed class NyarFormLoad
{
    public NyarEventKind Kind;
    public bool Growth;
    public bool ReasonOnly;
    public int HordeSize;
    public readonly Dictionary<string, string> Values = new(StringComparer.Ordinal);
    public readonly HashSet<string> Unread = new(StringComparer.Ordinal);
    public List<NyarWaveInfo> Waves = new();
    public List<KeyValuePair<string, List<string>>> Pools = new();
    /// <summary>
    /// Stays true unless the pool reader reports rows it could not take.
    /// </summary>
    public bool PoolsComplete = true;
    public string LocationKind = ""; // "", aroundplayer, region
    public string NotReady = "";
    public string StartKind = ""; // shape of start:, "" when not a horde march
    // What the loaded spawn carries that a destination could not hold: location, pursuit,
    // region lock, arena, fan-out.
    public readonly List<string> DestinationConflicts = new();
}
