using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Garrivo.Services.Bloodcraft;

/// <summary>
/// One player's reset, walked one command at a time.
///
/// **Pure.** No messages, no timers, no game calls. The runner feeds it `Tick` and `HandleLine`, which
/// makes every outcome reachable from a plain list of lines and keeps the dangerous logic out of the
/// game.
///
/// **Why so conservative:** a reply can vanish (the server's logger is off by default) and a command can
/// run and still say nothing, so silence never means failure. When there's no reply the run *stops and
/// asks* rather than guessing. A second command is never sent while one is in flight.
/// </summary>
internal sealed class BcResetRun
{
    /// <summary>Space between commands. The server drops the *second* of two sent together.</summary>
    public const double MinGap = 0.25;

    /// <summary>
    /// How long to wait before the next command. Prestige — Blood, Shadow, Exo — is the only command the
    /// server parks, for about two seconds, so it needs longer than the rest, which answer straight
    /// away.
    /// </summary>
    public const double PrestigeWait = 6.0;
    public const double OtherWait = 4.0;

    /// <summary>After a run ends, the ledger stays open this long for late replies.</summary>
    public const double SealAfter = 30.0;

    public readonly string Player;
    public readonly List<BcResetStep> Steps;

    public BcRunState State { get; private set; } = BcRunState.Running;
    public BcPause Pause { get; private set; } = BcPause.None;

    /// <summary>The line that stopped a pause — a denial's reason, or the spelling the server disagreed with.</summary>
    public string? PauseLine { get; private set; }

    public bool Sealed { get; private set; }

    /// <summary>Why the run ended badly, in a sentence. Null for a normal finish.</summary>
    public string? EndReason { get; private set; }

    /// <summary>Ordinary server lines that arrived while we were waiting, preserved for diagnostics.</summary>
    public readonly List<string> PossiblyRelated = new();

    /// <summary>Replies that arrived after the run ended. They back a manual Retry.</summary>
    public readonly List<string> LateNotes = new();

    public int Current { get; private set; } = -1;
    public bool RetryAllowed { get; private set; } = true;

    private double _sentAt = double.NegativeInfinity;
    private double _lastSendAt = double.NegativeInfinity;
    private double _endedAt;
    private readonly HashSet<BcSystem> _off = new();
    private bool _exoOff;

    public BcResetRun(string player, List<BcResetStep> steps)
    {
        if (steps == null || steps.Count == 0) throw new ArgumentException("an empty plan can't run", nameof(steps));
        Player = player;
        Steps = steps;
    }

    public bool Active => State is BcRunState.Running or BcRunState.WaitingReply or BcRunState.Paused;
    public bool Ended => State is BcRunState.Finished or BcRunState.Stopped;

    /// <summary>
    /// Casting to uint turns the starting -1 into a huge value, so one comparison rejects both
    /// "nothing sent yet" and any index past the end.
    /// </summary>
    public BcResetStep? CurrentStep => (uint)Current < (uint)Steps.Count ? Steps[Current] : null;

    /// <summary>
    /// Pending and Sent are the only unresolved states; every other state counts as done.
    /// </summary>
    public int Done => Steps.Count(s => s.State is not BcStepState.Pending and not BcStepState.Sent);

    /// <summary>
    /// Advance the run. Call this every frame. Returns the command to send, or null.
    ///
    /// Sets `State` to `WaitingReply` **when** it returns a command, because the runner sends it
    /// *before* `State` can be checked — a fast reply must find us already waiting.
    /// </summary>
    public string? Tick(double now)
    {
        if (Ended)
        {
            // Sealing needs Tick to keep being called after the end; once sealed, HandleLine
            // ignores every line.
            if (!Sealed && now - _endedAt >= SealAfter) Sealed = true;
            return null;
        }
        // A pause has no timeout. Only RetryStep, Skip, Continue, Stop or a matching reply moves
        // it on.
        if (State == BcRunState.Paused) return null;

        if (State == BcRunState.WaitingReply)
        {
            BcResetStep cur = CurrentStep!;
            if (now - _sentAt < Wait(cur)) return null;

            if (cur.System == BcSystem.Prestige)
            {
                // Silence is the common case here, so it's read as nothing to reset.
                cur.State = BcStepState.AssumedEmpty;
                cur.Note  = "No reply: assumed nothing to reset.";
                // There is no return here, so the run falls through and may send the next command
                // in this same call, since the prestige wait already exceeds MinGap.
                State = BcRunState.Running;
            }
            else
            {
                // PossiblyRelated is emptied so it only gathers lines seen during this pause.
                Pause = BcPause.NoReply;
                PossiblyRelated.Clear();
                State = BcRunState.Paused;
                return null;
            }
        }

        // This is the first Pending step, so a step put back by RetryStep is sent again before
        // anything after it.
        int next = Steps.FindIndex(s => s.State == BcStepState.Pending);
        if (next < 0)
        {
            End(BcRunState.Finished, now, null);
            return null;
        }

        // Checked after the finish test, so ending the run is never held back by the gap.
        if (now - _lastSendAt < MinGap) return null; // spacing always beats an answer

        BcResetStep step = Steps[next];
        // Skipping leaves Current on the last sent step, and only one step is skipped per call.
        if (IsOff(step))
        {
            // No message and no pause. A skipped command is resolved, not unknown.
            step.State = BcStepState.SystemOff;
            step.Note  = "Skipped: the system is off on this server.";
            return null;
        }

        Current = next;
        step.State = BcStepState.Sent;
        _sentAt = _lastSendAt = now;
        State = BcRunState.WaitingReply;
        return step.Command;
    }

    private static double Wait(BcResetStep s) => s.System == BcSystem.Prestige ? PrestigeWait : OtherWait;

    private bool IsOff(BcResetStep s) => _off.Contains(s.System) || (_exoOff && s.System == BcSystem.Prestige && s.Type == "Exo");

    /// <summary>
    /// One inbound line from the player's chat. True **only** when it consumed a reply the player asked
    /// for — the caller swallows exactly that, so everything else flows through untouched.
    /// </summary>
    public bool HandleLine(string? line, double now)
    {
        if (Sealed) return false;

        BcReply r = BcResetReplies.Classify(Steps, Player, line);
        switch (r.Kind)
        {
            case BcReplyKind.Ok:
                return OnOk(Steps[r.StepIndex], line!, now);

            case BcReplyKind.SystemOff:
                return OnSystemOff(r, line!, now);

            case BcReplyKind.PlayerNotFound or BcReplyKind.Denied:
                // A denial needs no correlation — Bloodcraft checks permissions before it reads the
                // command — so it stops the run wherever it's found.
                // A paused run is never moved on from by a late reply, so the player chooses.
                if (!Active || (State == BcRunState.Paused && Pause != BcPause.NoReply)) return false;
                Pause = r.Kind is BcReplyKind.Denied ? BcPause.Denied : BcPause.PlayerNotFound;
                PauseLine = BcResetReplies.Strip(line!);
                State = BcRunState.Paused;
                return false;

            case BcReplyKind.Invalid or BcReplyKind.PreconditionNotMet:
                BcResetStep? cur = CurrentStep;
                // An unnamed failure is charged to the step in flight; a named one only when its
                // system matches.
                if (State == BcRunState.WaitingReply && cur != null
                    && (!r.Named || cur.System == r.System))
                {
                    // A visible failure, and it ended *this* step — so the run moves past it instead of
                    // parking on it. An Invalid means a lexicon line disagrees with the server, and
                    // retrying that spelling would invalidate forever.
                    if (r.Kind == BcReplyKind.PreconditionNotMet && cur.System != BcSystem.Familiar) return false;
                    cur.State = r.Kind == BcReplyKind.PreconditionNotMet ? BcStepState.NotMet : BcStepState.Failed;
                    cur.Note  = r.Kind == BcReplyKind.PreconditionNotMet ? "Not met: the player is offline or has no familiar out." : BcResetReplies.Strip(line!);
                    State = BcRunState.Running;
                    return true;
                }
                // Otherwise it's either another step's failure, or — while paused for no-reply — a
                // failure that might be a delayed form of the very step in doubt.
                if (State == BcRunState.Paused && Pause == BcPause.NoReply) PossiblyRelated.Add(BcResetReplies.Strip(line!));
                return false;

            default:
                return false;
        }
    }

    private bool OnOk(BcResetStep step, string line, double now)
    {
        // A duplicate OK is swallowed without touching state.
        if (step.State == BcStepState.Ok) return true; // already said — don't let it resume a pause
        if (step.State == BcStepState.Pending) return false; // not one we sent yet

        // Only the step actually in flight can move the run on; an OK for any other sent step just
        // records itself.
        bool inDoubt = step.Index == Current && step.State == BcStepState.Sent;
        step.State = BcStepState.Ok;
        step.Note  = null;

        // This path also turns an Unknown, AssumedEmpty, Failed or SystemOff step into Ok, flagged
        // Late.
        if (!inDoubt || Ended)
        {
            // It worked — so the reset happened. Recording it is the whole point: a run that stopped
            // on "No reply" and then got OK must show that something really was reset.
            step.Late = true;
            if (Ended) LateNotes.Add("late confirmation: " + step.Command);
            return true;
        }

        // Only waiting or a no-reply pause resumes here. A denial or missing-player pause stays,
        // with the step now Ok, until Continue.
        if (State == BcRunState.WaitingReply)
        {
            State = BcRunState.Running; // the pause that wasn't (a slow prestige)
        }
        else if (State == BcRunState.Paused && Pause == BcPause.NoReply)
        {
            Pause = BcPause.None;
            PossiblyRelated.Clear();
            State = BcRunState.Running;
        }
        return true;
    }

    private bool OnSystemOff(BcReply r, string line, double now)
    {
        BcResetStep? cur = CurrentStep;
        string text = BcResetReplies.Strip(line);
        bool noted = false;

        // Every step of the reply's family that is still waiting on an answer. "Not found or system off"
        // really does mean *either* — and it doesn't say which — so a prestige back-stop can't stay
        // Pending while its log-reset line is recorded as skipped.
        foreach (BcResetStep s in Steps)
        {
            if (s.System != r.System) continue;
            if (r.ExoOnly && s.Type is not "Exo") continue;
            // Ok, Failed and NotMet results are kept; only unresolved or assumed steps are
            // overwritten.
            if (s.State is not (BcStepState.Pending or BcStepState.Sent or BcStepState.Unknown or BcStepState.AssumedEmpty)) continue;
            // After the run has ended, steps never sent stay Pending, so the summary still reports
            // them as not sent.
            if (Ended && s.State is BcStepState.Pending) continue;

            s.State = BcStepState.SystemOff;
            s.Note  = text;
            if (Ended) LateNotes.Add("late reply: " + s.Command + " — " + text);
            noted = true;
        }
        // When no step matched, the line passes through and the system isn't recorded as off.
        if (!noted) return false;

        // Recorded for IsOff, so Tick skips any step of this system that later becomes Pending
        // again.
        if (r.ExoOnly) _exoOff = true; else _off.Add(r.System);

        // The run resumes only if the step in flight was itself marked off.
        if (cur != null && cur.State == BcStepState.SystemOff && Active)
        {
            if (State == BcRunState.WaitingReply) State = BcRunState.Running;
            else if (State == BcRunState.Paused && Pause == BcPause.NoReply)
            {
                Pause = BcPause.None;
                State = BcRunState.Running;
            }
        }
        return true;
    }

    /// <summary>Retry the step a no-reply pause was on. Re-rolls refuse unless confirmed.</summary>
    public bool RetryStep(double now, bool confirmReroll = false)
    {
        if (State != BcRunState.Paused || Pause != BcPause.NoReply) return false;
        BcResetStep? cur = CurrentStep;
        if (cur == null) return false;
        // A step that isn't idempotent is resent only with explicit confirmation.
        if (!cur.Idempotent && !confirmReroll) return false;

        // Every earlier step is already resolved, so Tick picks this one next, still subject to
        // MinGap.
        cur.State = BcStepState.Pending;
        Pause = BcPause.None;
        PossiblyRelated.Clear();
        State = BcRunState.Running;
        return true;
    }

    /// <summary>Give up on the step a no-reply pause was on and move on. It stays Unknown.</summary>
    public bool Skip(double now)
    {
        if (State != BcRunState.Paused || Pause != BcPause.NoReply) return false;
        // A no-reply pause is entered only from WaitingReply, which always has a current step.
        BcResetStep cur = CurrentStep!;
        cur.State = BcStepState.Unknown;
        cur.Note  = "No reply.";
        Pause = BcPause.None;
        PossiblyRelated.Clear();
        State = BcRunState.Running;
        return true;
    }

    /// <summary>Continue past a denial or a player-not-found. Re-sends the same command.</summary>
    public bool Continue(double now)
    {
        // && binds tighter than ||, so this reads: not paused, or paused for something other than
        // a denial or a missing player.
        if (State != BcRunState.Paused || Pause != BcPause.PlayerNotFound && Pause != BcPause.Denied) return false;
        Pause = BcPause.None;
        PauseLine = null;

        // The current step is still Sent, so waiting on it again starts afresh.
        BcResetStep? cur = CurrentStep;
        // Only the reply clock restarts; nothing is sent from here. If an OK resolved the step
        // during the pause, the run goes straight on to the next Pending step.
        if (cur != null && cur.State == BcStepState.Sent) { _sentAt = now; State = BcRunState.WaitingReply; }
        else State = BcRunState.Running;
        return true;
    }

    public void Stop(double now, string reason)
    {
        if (Ended) return;
        BcResetStep? cur = CurrentStep;
        if (cur != null && cur.State == BcStepState.Sent)
        {
            cur.State = BcStepState.Unknown; // it was sent and we stopped — it may or may not have run
            cur.Note  = "Stopped while waiting: it may or may not have run.";
        }
        End(BcRunState.Stopped, now, reason);
    }

    /// <summary>Our own send didn't deliver.</summary>
    public void SendFailed(double now)
    {
        if (Ended) return;
        BcResetStep? cur = CurrentStep;
        if (cur != null && cur.State == BcStepState.Sent)
        {
            // We know it wasn't delivered, unlike an ordinary Stop — so say that, not "may or may not have run".
            cur.State = BcStepState.Failed;
            cur.Note  = "Couldn't be sent (see the BepInEx log).";
        }
        End(BcRunState.Stopped, now, "Stopped: a command couldn't be sent.");
    }

    /// <summary>
    /// We're leaving the world. The run stops and the ledger seals at once.
    /// </summary>
    public void Detach(double now, string reason)
    {
        Stop(now, reason);
        Sealed = true;          // nothing new will be sent into the old world
        RetryAllowed = false;   // a retry against another world would be a stale instruction
    }

    private void End(BcRunState state, double now, string? reason)
    {
        State = state;
        Pause = BcPause.None;
        // This starts the SealAfter window that Tick measures from.
        _endedAt = now;
        EndReason = reason;
    }

    // --- Reading the result ---

    public int Count(BcStepState s) => Steps.Count(x => x.State == s);

    public string Summary()
    {
        var sb = new StringBuilder();
        sb.Append(Ended ? (State == BcRunState.Stopped ? "Stopped" : "Finished") : "Resetting").Append(' ').Append(Player).Append(": ");

        // The reset count always appears, even at zero; the other parts only when non-zero.
        var parts = new List<string> { $"{Count(BcStepState.Ok)} reset" };
        void Part(int n, string text) { if (n > 0) parts.Add($"{n} {text}"); }

        Part(Count(BcStepState.AssumedEmpty), "assumed nothing to reset");
        // Each system is named once, however many of its steps were skipped.
        List<BcSystem> off = Steps.Where(x => x.State == BcStepState.SystemOff).Select(x => x.System).Distinct().ToList();
        if (off.Count > 0) parts.Add($"{Count(BcStepState.SystemOff)} skipped, system off ({string.Join(", ", off.Select(BcResetPlan.Label))})");
        Part(Count(BcStepState.Failed), "failed");
        Part(Count(BcStepState.Unknown), "unknown");
        Part(Count(BcStepState.NotMet), "not met");
        // Finished requires no Pending steps, so "not sent" only shows for a stopped or
        // still-running run.
        Part(Count(BcStepState.Pending), "not sent");

        sb.Append(string.Join(", ", parts)).Append('.');
        if (!string.IsNullOrEmpty(EndReason)) sb.Append(' ').Append(EndReason);
        return sb.ToString();
    }

    /// <summary>
    /// The steps worth running again. **Unknown is not failed** — it's the uncertain ones (a re-roll
    /// after "No reply") that the window must not retry confidently.
    /// </summary>
    public List<BcResetStep> RetryList(bool includeReroll)
    {
        var list = new List<BcResetStep>();
        // After Detach this is always empty, so the runner reports nothing to retry.
        if (!RetryAllowed) return list;
        foreach (BcResetStep s in Steps)
        {
            // NotMet, AssumedEmpty and SystemOff are final and never retried.
            if (s.State is not (BcStepState.Failed or BcStepState.Unknown)) continue;
            if (!s.Idempotent && !includeReroll) continue;
            BcResetStep copy = s.Clone();
            copy.Index = list.Count; // re-indexed so the list reads 1..n on its own
            list.Add(copy);
        }
        return list;
    }

    /// <summary>True while the list still holds something a manual Retry would refuse to resend blindly.</summary>
    public bool HasUnknownReroll => RetryAllowed && Steps.Any(s => !s.Idempotent && s.State is BcStepState.Unknown or BcStepState.Failed);
}
