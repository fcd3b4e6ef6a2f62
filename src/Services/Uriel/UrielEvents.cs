using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Garrivo.Config;
using Garrivo.Utils;
using UnityEngine;

namespace Garrivo.Services.Uriel;

/// <summary>
/// Tracks castle-event availability and the run on the player's plot from the server's
/// chat replies; feeds the HUD panel and the event dialog.
/// </summary>
internal static class UrielEvents
{
    public const int CHAT_LIMIT = 118;

    public enum Availability { Unknown, Disabled, AdminOnly, Available }

    public enum RunPhase { None, Spawning, Running, Complete, Failed, Stopped }

    /// <summary>Whether castle events can be used on this server.</summary>
    public static Availability State { get; private set; } = Availability.Unknown;

    /// <summary>True once the availability probe was sent on this connection.</summary>
    public static bool ProbeSent { get; private set; }

    /// <summary>The run on the plot the player is standing in.</summary>
    public static RunPhase Phase { get; private set; } = RunPhase.None;
    public static string RunName { get; private set; } = "";
    public static string RunOptions { get; private set; } = "";
    public static string FinalTime { get; private set; } = "";
    public static int Units { get; private set; }
    public static int Bosses { get; private set; }                // 0 = the event has none
    public static int BossesLeft { get; private set; }
    public static int Groups { get; private set; }                // 0 = open-ended run
    public static int GroupsCleared { get; private set; }
    public static int Doors { get; private set; }
    public static int LimitSeconds { get; private set; }
    /// <summary>The reply lines to the last event command.</summary>
    public static IReadOnlyList<string> LastReply => _reply;
    /// <summary>What we last sent.</summary>
    public static string LastCommand { get; private set; } = "";
    /// <summary>The last few run announcements.</summary>
    public static IReadOnlyList<string> RunLog => _log;

    private static float _clockStartAt = float.NegativeInfinity;

    /// <summary>When the clock stopped; -1 while it runs.</summary>
    private static float _endAt = -1f;

    /// <summary>Until this time, chat lines count as replies to the command we just sent.</summary>
    private static float _replyWindowUntil = -1f;
    private static readonly List<string> _reply = new();
    private static readonly List<string> _log = new();

    private static readonly Regex Tags = new(@"<[^>]+>", RegexOptions.Compiled);

    // Server announcement and reply formats.
    private static readonly Regex ReBegun = new(@"^A castle event has begun: (\d+) foes(?: \((\d+) bosses?\))? in (\d+) group\(s\)(.*)$", RegexOptions.Compiled);
    private static readonly Regex ReDoors = new(@"(\d+) door\(s\) are sealed", RegexOptions.Compiled);
    private static readonly Regex ReLimit = new(@"time limit ([0-9hms ]+)", RegexOptions.Compiled);
    private static readonly Regex ReInPlace = new(@"^All (\d+) foes are in place\. The clock is running(?:: ([0-9hms ]+))?", RegexOptions.Compiled);
    private static readonly Regex ReGroup = new(@"^Group '([^']+)' is defeated(; its door opens)? \(([0-9hms ]+)\)", RegexOptions.Compiled);
    private static readonly Regex ReBosses = new(@"^All (\d+) boss(?:es are| is) defeated: ([0-9hms ]+)", RegexOptions.Compiled);
    private static readonly Regex ReDone = new(@"^The castle event is complete: ([0-9hms ]+)", RegexOptions.Compiled);
    private static readonly Regex ReWarn = new(@"^(60|10) seconds left\.", RegexOptions.Compiled);
    private static readonly Regex ReStarted = new(@"^Event started from '([^']*)': (\d+) unit\(s\), (\d+) boss\(es\), (\d+) group\(s\), (\d+) door\(s\) held(.*)$", RegexOptions.Compiled);
    private static readonly Regex ReStatus = new(@"^Event running (\(spawning\)|[0-9hms ]+), '([^']*)'(?: \[([^\]]*)\])?: (\d+)/(\d+) group\(s\) cleared(?:, bosses (\d+)/(\d+) left|, bosses down at ([0-9hms ]+))?(?:, ([0-9hms ]+) left)?", RegexOptions.Compiled);

    /// <summary>Fires on any change. Handler exceptions are caught and logged.</summary>
    public static event Action Changed;

    /// <summary>
    /// Records a command that is being sent and opens the reply window for its answer.
    /// </summary>
    internal static void NoteSent(string cmd)
    {
        LastCommand = cmd ?? "";
        _reply.Clear();
        // Any earlier reply is discarded, so LastReply only ever belongs to LastCommand.
        _replyWindowUntil = Time.realtimeSinceStartup + ReplyWindow;
        Fire();
    }

    /// <summary>
    /// Records a command that was refused client-side without being sent; the reason is
    /// shown as its reply.
    /// </summary>
    internal static void NoteRefusedLocally(string cmd, string why)
    {
        LastCommand = cmd ?? "";
        _reply.Clear();
        _reply.Add(why);
        // Nothing was asked of the server: whatever it says next is the answer to something
        // else and must not be filed under this one.
        _replyWindowUntil = -1f;
        Fire();
    }

    /// <summary>
    /// Records the availability probe; its answer is captured like any command reply.
    /// </summary>
    internal static void NoteProbe()
    {
        ProbeSent = true;
        // The probe is an ordinary sent command, so its answer fills LastReply and ObserveState
        // reads it too.
        NoteSent(".uriel event list");
    }

    /// <summary>
    /// Version JSON → availability. `events` is the master switch ([CastleEvents] Enabled),
    /// `playerEvents` whether non-admins may run events.
    /// </summary>
    internal static void SetFromVersion(bool events, bool playerEvents, bool isAdmin)
    {
        // The master switch wins. Admins see Available even when player events are off.
        var next = !events ? Availability.Disabled
            : (playerEvents || isAdmin ? Availability.Available : Availability.AdminOnly);
        if (next == State) return;
        State = next;
        Fire();
    }

    /// <summary>
    /// Feed every chat line. Lines are parsed for the status panel; while a command's
    /// reply window is open, they are collected as its reply too.
    /// </summary>
    public static void Observe(string raw)
    {
        if (string.IsNullOrEmpty(raw)) return;
        // Rich-text tags are stripped only when a '<' is present, so plain lines skip the regex
        // pass.
        var text = raw.IndexOf('<') >= 0 ? Tags.Replace(raw, "") : raw;
        text = text.Trim();
        // Lines that start with '[' after trimming are dropped before parsing and are never
        // captured as a reply either.
        if (text.Length == 0 || text[0] == '[') return;   // speaker-tagged line

        var changed = false;
        // A parse failure is only logged, so the line can still be filed as a command reply below.
        try { changed = ObserveState(text); }
        catch (Exception e) { LogUtils.LogDebug("[Uriel] events observe: " + e.Message); }

        // A command may answer in several lines, so an open window absorbs the lines that
        // follow and stays open a little longer after each.
        if (Time.realtimeSinceStartup <= _replyWindowUntil)
        {
            // The reply holds at most MaxReplyLines (14) lines; the oldest is dropped first.
            if (_reply.Count >= MaxReplyLines) _reply.RemoveAt(0);
            _reply.Add(text);
            // After the first reply line the window shrinks to a third of ReplyWindow: 3 s / 3 = 1
            // s after each further line.
            _replyWindowUntil = Time.realtimeSinceStartup + ReplyWindow / 3;
            changed = true;
        }

        // One Fire covers both a state change and a captured reply line.
        if (changed) Fire();
    }

    private const float ReplyWindow = 3.0f;
    private const int MaxReplyLines = 14;
    private const int MaxLog = 8;

    private static bool ObserveState(string t)
    {
        // This is a prefix match, so a refusal line with a trailing config-key note also matches.
        if (t.StartsWith("Castle events are disabled by the server admin", StringComparison.Ordinal))
            return SetState(Availability.Disabled);
        if (t.StartsWith("Castle events are admin-only on this server", StringComparison.Ordinal))
            return SetState(Availability.AdminOnly);
        // Any of these replies proves the server speaks events.
        if (t.StartsWith("Event layout of plot", StringComparison.Ordinal)
            || t.StartsWith("Stand inside a castle plot to set up its event", StringComparison.Ordinal)
            || t.StartsWith("You can only set up events in your own castle", StringComparison.Ordinal))
            return SetState(Availability.Available);

        if (ReBegun.Match(t) is { Success: true } b)
        {
            // A new announcement wipes every counter of the previous run before filling in the new
            // ones.
            ResetRun();
            Phase = RunPhase.Spawning;
            Units = Int(b.Groups[1]);
            // The bosses part is optional; when it is absent, Int yields 0, which means the event
            // has none.
            BossesLeft = Bosses = Int(b.Groups[2]);
            Groups = Int(b.Groups[3]);
            var tail = b.Groups[4].Value;
            if (ReDoors.Match(tail) is { Success: true } d) Doors = Int(d.Groups[1]);
            if (ReLimit.Match(tail) is { Success: true } l) LimitSeconds = ParseDuration(l.Groups[1].Value);
            return Log(t, "#E6B85C");
        }
        if (ReInPlace.Match(t) is { Success: true } m)
        {
            Phase = RunPhase.Running;
            Units = Int(m.Groups[1]);
            if (m.Groups[2].Success) LimitSeconds = ParseDuration(m.Groups[2].Value);
            // The clock starts only when all foes are in place, not when the event begins.
            _clockStartAt = Time.realtimeSinceStartup;
            _endAt = -1f;
            return Log(t, "#E6B85C");
        }
        if (ReGroup.Match(t) is { Success: true } g)
        {
            // Open-ended runs have no group total to clamp to.
            GroupsCleared = Groups > 0 ? Math.Min(Groups, GroupsCleared + 1) : GroupsCleared + 1;
            return Log(t, "#90EE90");
        }
        if (ReBosses.Match(t) is { Success: true } ab)
        {
            BossesLeft = 0;
            // The boss total from this line is used only when no earlier line supplied one.
            if (Bosses == 0) Bosses = Int(ab.Groups[1]);
            return Log(t, "#FF9F6B");
        }
        if (ReDone.Match(t) is { Success: true } done)
        {
            Phase = RunPhase.Complete;
            FinalTime = done.Groups[1].Value.Trim();
            // On completion every group counts as cleared, even if some clear lines were missed.
            GroupsCleared = Math.Max(GroupsCleared, Groups);
            _endAt = Time.realtimeSinceStartup;
            return Log(t, "#90EE90");
        }
        if (ReWarn.IsMatch(t)) return Log(t, "#FF8080");
        if (t.StartsWith("Time is up: the castle event has failed", StringComparison.Ordinal))
        {
            Phase = RunPhase.Failed;
            _endAt = Time.realtimeSinceStartup;
            return Log(t, "#FF8080");
        }
        if (t.StartsWith("The castle event was stopped", StringComparison.Ordinal)
            || t.StartsWith("Event stopped:", StringComparison.Ordinal))
        {
            // Only an active run becomes Stopped; only the announcement goes to the log.
            if (Phase is RunPhase.Spawning or RunPhase.Running) { Phase = RunPhase.Stopped; _endAt = Time.realtimeSinceStartup; }
            // Both wordings stop the run, but only "The castle…" is logged. "Event stopped:"
            // returns true without reaching Log.
            return !t.StartsWith("The castle", StringComparison.Ordinal) || Log(t, "#A0A0A0");
        }

        if (ReStarted.Match(t) is { Success: true } st)
        {
            // An active run keeps its phase; otherwise this starts a fresh one.
            if (Phase is not (RunPhase.Spawning or RunPhase.Running)) { ResetRun(); Phase = RunPhase.Spawning; }
            RunName = st.Groups[1].Value;
            Units = Int(st.Groups[2]);
            BossesLeft = Bosses = Int(st.Groups[3]);
            Groups = Int(st.Groups[4]);
            Doors = Int(st.Groups[5]);
            // The reply says "limit …", while ReLimit expects "time limit …", so the tail is
            // rewritten before matching.
            if (ReLimit.Match(st.Groups[6].Value.Replace("limit ", "time limit ")) is { Success: true } l)
                LimitSeconds = ParseDuration(l.Groups[1].Value);
            SetState(Availability.Available);
            return true;
        }
        if (ReStatus.Match(t) is { Success: true } s)
        {
            // The first group is either the literal "(spawning)" or an elapsed duration such as
            // "2m5s".
            var spawning = s.Groups[1].Value.StartsWith("(", StringComparison.Ordinal);
            Phase = spawning ? RunPhase.Spawning : RunPhase.Running;
            RunName = s.Groups[2].Value;
            RunOptions = s.Groups[3].Success ? s.Groups[3].Value : "";
            GroupsCleared = Int(s.Groups[4]);
            Groups = Int(s.Groups[5]);
            if (s.Groups[6].Success)
            {
                BossesLeft = Int(s.Groups[6]);
                Bosses = Int(s.Groups[7]);
            }
            else if (s.Groups[8].Success)
                BossesLeft = 0;          // "bosses down at …"
            if (!spawning)
            {
                // Reseed the clock from the elapsed time the server reports.
                _clockStartAt = Time.realtimeSinceStartup - ParseDuration(s.Groups[1].Value);
                _endAt = -1f;
                if (s.Groups[9].Success)
                    LimitSeconds = ParseDuration(s.Groups[1].Value) + ParseDuration(s.Groups[9].Value);
            }
            SetState(Availability.Available);
            return true;                 // silent — status refreshes the panel only
        }
        if (t.StartsWith("No event is running on this plot", StringComparison.Ordinal))
        {
            // Counters are kept, but at None HudText shows only its placeholder line.
            if (Phase is RunPhase.Spawning or RunPhase.Running) { Phase = RunPhase.None; _clockStartAt = float.NegativeInfinity; _endAt = -1f; }
            SetState(Availability.Available);   // the server spoke events
            return true;
        }
        return false;
    }

    /// <summary>Seconds since the run's clock started, or -1 when there is no clock.</summary>
    public static int ElapsedSeconds => float.IsNegativeInfinity(_clockStartAt)
        ? -1
        : Math.Max(0, (int)((_endAt >= 0f ? _endAt : Time.realtimeSinceStartup) - _clockStartAt));

    /// <summary>
    /// An active run is one that is spawning or running, not one that has completed, failed or
    /// stopped.
    /// </summary>
    public static bool RunActive => Phase is RunPhase.Spawning or RunPhase.Running;

    /// <summary>The persistent HUD panel's text.</summary>
    public static string HudText()
    {
        if (Phase == RunPhase.None)
            return "<color=#A0A0A0>No run tracked.</color> Press <b>Status</b> to check the plot you're standing on.";

        var sb = new StringBuilder();
        sb.Append(Phase switch
        {
            RunPhase.Spawning => "<color=#FFD75A>Spawning…</color>",
            RunPhase.Running => "<color=#E6B85C>Running</color>",
            RunPhase.Complete => "<color=#90EE90>Complete</color>",
            RunPhase.Failed => "<color=#FF8080>Failed (time up)</color>",
            RunPhase.Stopped => "<color=#A0A0A0>Stopped</color>",
            _ => "",
        });
        var elapsed = ElapsedSeconds;
        // A completed run shows the server's final time rather than the local clock.
        if (Phase == RunPhase.Complete && FinalTime.Length > 0) sb.Append($"  <b>{FinalTime}</b>");
        else if (elapsed >= 0) sb.Append($"  <b>{Clock(elapsed)}</b>");
        if (RunName.Length > 0) sb.Append($"  ·  '{RunName}'");
        if (RunOptions.Length > 0) sb.Append($" [{RunOptions}]");
        if (Groups > 0) sb.Append($"\nGroups cleared <b>{GroupsCleared}/{Groups}</b>");
        if (Bosses > 0)
            sb.Append(BossesLeft > 0 ? $"  ·  bosses left <b>{BossesLeft}/{Bosses}</b>" : "  ·  <color=#90EE90>bosses down</color>");
        if (Units > 0) sb.Append($"  ·  {Units} foes");
        if (Doors > 0) sb.Append($"  ·  {Doors} door(s)");
        if (LimitSeconds > 0)
        {
            // A countdown needs a running clock; otherwise only the limit is shown.
            if (RunActive && elapsed >= 0)
            {
                var left = Math.Max(0, LimitSeconds - elapsed);
                // The last 60 seconds are shown in red.
                sb.Append($"\nTime left <b>{(left <= 60 ? $"<color=#FF8080>{Clock(left)}</color>" : Clock(left))}</b> of {Clock(LimitSeconds)}");
            }
            else sb.Append($"\nTime limit {Clock(LimitSeconds)}");
        }
        return sb.ToString();
    }

    public static string Clock(int seconds)
    {
        if (seconds < 0) seconds = 0;
        // Example: 3725 gives "1:02:05" and 65 gives "1:05". Hours appear only when they are
        // nonzero.
        var h = seconds / 3600; var m = seconds / 60 % 60; var s = seconds % 60;
        return h > 0 ? $"{h}:{m:00}:{s:00}" : $"{m}:{s:00}";
    }

    /// <summary>"1h10m4s" → seconds.</summary>
    public static int ParseDuration(string s)
    {
        if (string.IsNullOrWhiteSpace(s)) return 0;
        var total = 0;
        // Each number–unit pair is summed: "1h10m4s" gives 3600 + 600 + 4 = 4204. Text that fits
        // no pair is ignored.
        foreach (Match m in Regex.Matches(s, @"(\d+)\s*([hms])"))
        {
            var n = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            total += m.Groups[2].Value switch { "h" => n * 3600, "m" => n * 60, _ => n };
        }
        return total;
    }

    private static void ResetRun()
    {
        RunName = RunOptions = FinalTime = "";
        LimitSeconds = Doors = GroupsCleared = Groups = BossesLeft = Bosses = Units = 0;
        // Phase is left alone here; callers set it themselves.
        _clockStartAt = float.NegativeInfinity;
        _endAt = -1f;
    }

    /// <summary>
    /// Connection end — the next server is probed afresh and no run carries over.
    /// </summary>
    internal static void Reset()
    {
        State = Availability.Unknown;
        ProbeSent = false;
        ResetRun();
        // Unlike ResetRun, a connection end also clears the phase, the reply and the log.
        Phase = RunPhase.None;
        _reply.Clear();
        _replyWindowUntil = -1f;
        LastCommand = "";
        _log.Clear();
    }

    private static bool SetState(Availability a)
    {
        if (State == a) return false;
        State = a;
        return true;
    }

    private static bool Log(string line, string accent)
    {
        // The log keeps the last MaxLog (8) announcements; the oldest is dropped first.
        if (_log.Count >= MaxLog) _log.RemoveAt(0);
        _log.Add(line);
        // Run announcements also surface as toasts, accented with the status colour.
        if (Settings.UrielEventToasts)
            UI.ModContent.NyarToastHost.ShowUngated(line, accent);
        return true;
    }

    /// <summary>
    /// A group that did not match, or does not parse as an integer, counts as 0.
    /// </summary>
    private static int Int(Group g) => g.Success && int.TryParse(g.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;

    private static void Fire()
    {
        if (Changed == null) return;
        // A throwing handler is logged and does not break chat parsing.
        try { Changed(); }
        catch (Exception e) { LogUtils.LogError($"UrielEvents handler threw: {e}"); }
    }
}
