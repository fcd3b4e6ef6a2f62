/*
 * Turns server chat error codes and reasons into readable sentences, sorts event templates into
 * ordered dropdown groups, and formats second counts as short durations. Every method is static
 * and keeps no state. ErrorText calls FormatSecs for the timed codes, and it calls
 * NyarVersion.HasAdminLocationBug to choose between two admin_location messages. TemplateGroup
 * looks up a pillar in PillarOrder and takes its display name from PillarNames at the same index,
 * so those two arrays must stay aligned.
 */
using System;

namespace Garrivo.Services.Nyar;

/// Pure formatting for the Nyarlathotep management screens, kept out of the drawing code so every
/// rule here is headless-testable.
internal static class NyarMessages
{
    /// <summary>
    /// Only used to check whether a pillar_off reason names a known pillar; the incoming pillar is
    /// trimmed and lowercased before the lookup.
    /// </summary>
    private static readonly string[] Pillars = { "empowerment", "spawns", "boss", "zones", "sieges" };

    /// A plain-English sentence for a chat `error` code and reason. arg/pillar may be null.
    public static string ErrorText(string code, string reason, string arg, int secs,
        string pillar, string plugin)
    {
        code ??= "";
        reason ??= "";
        // A null, empty or "-" arg becomes "", so every later a.Length check treats these three as
        // absent.
        string a = string.IsNullOrEmpty(arg) || arg == "-" ? "" : arg;
        switch (code)
        {
            case "state":
                switch (reason)
                {
                    case "already_active": return "Already running.";
                    case "not_active": return "Not running.";
                    case "running": return "Can't delete a running event — stop it first.";
                    case "disabled": return "That event is disabled — enable it first.";
                    case "empower_clash": return "Clashes with an empowerment that's already running.";
                    case "nothing_to_purge": return "Nothing to purge.";
                    case "no_player_in_region": return "No online player is in the event's trigger regions.";
                    case "out_of_region": return "Outside the event's trigger regions.";
                    // An empty reason gets this message only when arg is "id"; otherwise the break
                    // reaches the generic line below, which yields "Wrong state.".
                    case "": if (a == "id") return "That event has no live units."; break;
                }
                // Unknown reasons are shown with underscores as spaces, e.g. "bad_phase" gives
                // "Wrong state (bad phase).".
                return "Wrong state" + (reason.Length > 0 ? " (" + reason.Replace('_', ' ') + ")" : "") + ".";
            case "cooldown": return "Kill-switch cooldown: " + FormatSecs(secs) + " left.";
            // The floor of 1 makes a zero or negative wait read "1s" rather than "0s"; the
            // cooldown line above has no such floor.
            case "ratelimit": return "Too fast — try again in " + FormatSecs(Math.Max(1, secs)) + ".";
            case "invalid":
                if (reason == "watch_off")
                    return "Unit watch is off on this server ([UnitWatch] Enabled = false).";
                // For example, arg "radius" with reason "too_large" gives "radius is not valid:
                // too large.".
                return (a.Length > 0 ? a : "Value") + " is not valid" + (reason.Length > 0 ? ": " + reason.Replace('_', ' ') : "") + ".";
            case "exists": return "That " + (a.Length > 0 ? a : "id") + " is already taken.";
            // Any reason other than "size", including an empty one, gets the 200-event message.
            case "full": return reason == "size" ? "The definitions file would pass 1 MB."
                                                 : "The definitions file already holds 200 events.";
            case "io": return reason == "internal" ? "Server error: re-reading state."
                            : reason == "stale" ? "The file changed on disk — reload and try again."
                            : reason == "read_only" ? "The server's events file is read-only."
                            : "Server file error (" + (reason.Length > 0 ? reason.Replace('_', ' ') : "io") + ").";
            case "confirm": return "The confirmation window expired — try again.";
            case "limit": return "Skipped: the server is already running its maximum number of events.";
            case "disabled":
                if (reason == "pillar_off")
                {
                    // Normalising lets " Boss " match and print as "Boss"; a null or unknown
                    // pillar falls back to the generic sentence.
                    string p = (pillar ?? "").Trim().ToLowerInvariant();
                    return Array.IndexOf(Pillars, p) >= 0 ? "The " + Cap(p) + " pillar is switched off on the server — turn it on in Nyarlathotep → Admin: Pillars."
                                                          : "This event's pillar is switched off on the server — turn it on in Nyarlathotep → Admin: Pillars.";
                }
                if (reason == "general")
                    return "Nyarlathotep is switched off on this server (General.Enabled = false).";
                return "That feature is switched off on this server.";
            case "notfound": return "Not found" + (a.Length > 0 ? " (" + a + ")" : "") + ".";
            case "badarg":
                if (reason == "out_of_region") return "That location is outside the event's regions.";
                if (reason == "no_position") return "The server couldn't read your position — try again in a moment.";
                // Which sentence is shown depends only on the plugin version string passed in.
                if (reason == "admin_location")
                    return NyarVersion.HasAdminLocationBug(plugin)
                        ? "This Nyarlathotep version can't start an event that marches on the starting admin (fixed in 0.13.0-rc.2). Stand where the goal should be, press Goal here in the event editor, then Start."
                        : "The server couldn't read your position for this event's goal — try again in a moment, or press Goal here in the editor.";
                return "Bad argument" + (a.Length > 0 ? ": " + a : "") + (reason.Length > 0 ? " (" + reason.Replace('_', ' ') + ")" : "") + ".";
            case "noaccess": return "Admin only.";
            // Unlike the other branches, this one keeps the raw code and reason, with underscores
            // left in place.
            default: return "Error '" + code + "'" + (reason.Length > 0 ? " (" + reason + ")" : "") + ".";
        }
    }

    /// Pillar → dropdown group, in PillarOrder order; other or unknown pillars sort last. Spawns
    /// templates are split into subgroups by their id suffix, each with its own hint.
    public static (int Order, string Title, string Hint) TemplateGroup(string pillar, string id)
    {
        string p = (pillar ?? "").Trim().ToLowerInvariant();
        int index = Array.IndexOf(PillarOrder, p);
        // An empty pillar is titled "Other"; an unknown one is shown lowercased with its first
        // letter capitalised.
        string title = index >= 0 ? PillarNames[index] : p.Length == 0 ? "Other" : Cap(p);
        // Multiplying by 10 leaves room for the spawns subgroups at +1 to +3. For example, spawns
        // has index 1, so it gets 10, and an id ending in "-onslaught" gets 12. Every unknown
        // pillar gets 50, which sorts after sieges at 40.
        int order = (index >= 0 ? index : PillarOrder.Length) * 10;
        if (p != "spawns")
            return (order, title, "");
        string lower = (id ?? "").ToLowerInvariant();
        // Suffixes are matched on the lowercased id and the first match wins; spawns ids matching
        // no suffix keep the base order under "Wave events".
        if (lower.EndsWith("-timed", StringComparison.Ordinal))
            return (order + 1, "Spawns — Timed waves", "A new wave every 75 s, cleared or not.");
        if (lower.EndsWith("-onslaught", StringComparison.Ordinal))
            return (order + 2, "Spawns — Onslaughts", "Rolled waves, a boss mid-run and one or two at the end.");
        if (lower.EndsWith("-apocalypse", StringComparison.Ordinal) || lower.EndsWith("-infestation", StringComparison.Ordinal)
            || lower.EndsWith("-horde-march", StringComparison.Ordinal))
            return (order + 3, "Spawns — Undead hordes", "Apocalypse-type events (apocalypse, infestation, horde march): one runs at a time, and the server cfg caps their size. Each template's summary says where it starts.");
        return (order, "Spawns — Wave events", "");
    }

    public static string FormatSecs(int secs)
    {
        // Zero or negative input reads "0s".
        if (secs <= 0) return "0s";
        if (secs < 60) return secs + "s";
        // For example, 125 gives "2m 05s" and 3725 gives "1h 02m"; above an hour the seconds are
        // dropped.
        if (secs < 3600) return (secs / 60) + "m " + (secs % 60).ToString("00") + "s";
        return (secs / 3600) + "h " + ((secs % 3600) / 60).ToString("00") + "m";
    }

    /// <summary>
    /// Uppercases only the first character; callers pass strings that are already lowercased.
    /// </summary>
    private static string Cap(string s) { return s.Length == 0 ? s : char.ToUpperInvariant(s[0]) + s.Substring(1); }

    private static readonly string[] PillarOrder = { "empowerment", "spawns", "boss", "zones", "sieges" };
    private static readonly string[] PillarNames = { "Empowerment", "Spawns", "Boss", "Zones", "Sieges" };
}
