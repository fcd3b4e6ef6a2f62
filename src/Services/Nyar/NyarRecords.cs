namespace Garrivo.Services.Nyar;

/// <summary>One Nyar event as announced by the external invasion script.</summary>
internal sealed record NyarEvent(string Id, string Kind, string Name, string State, string Faction, int Left, string Wave, int Units, float ReceivedAt, string Region = "")
{
    /// <summary>
    /// A negative Left means no countdown and stays -1. Otherwise elapsed whole seconds since
    /// ReceivedAt are subtracted, floored at 0: Left 120, received at 50.0, now 80.7 gives 90.
    /// </summary>
    public int SecondsLeftNow => Left >= 0 ? Math.Max(0, Left - (int)(UnityEngine.Time.realtimeSinceStartup - ReceivedAt)) : -1;
    /// <summary>
    /// Re-split from Region on every access, so callers should cache it inside loops.
    /// </summary>
    public string[] Regions => NyarState.SplitList(Region);
}

/// <summary>One Nyar region and its event count.</summary>
internal sealed record NyarRegion(string Id, int Events);

/// <summary>One Nyar template.</summary>
internal sealed record NyarTemplate(string Id, string Pillar, string Trigger, int Duration, string Summary);

/// <summary>One Nyar pillar and whether it is on.</summary>
internal sealed record NyarPillar(string Id, bool On);

/// <summary>One row of a player's own Nyar stats.</summary>
internal sealed record NyarMeRow(string Window, string Name, int Kills, int Events, int Waves, int Defences, int BossAdds, int Deaths, bool Hidden, bool None);

/// <summary>One row of a Nyar leaderboard.</summary>
internal sealed record NyarTopRow(int Rank, string Name, long Value, bool Self);
