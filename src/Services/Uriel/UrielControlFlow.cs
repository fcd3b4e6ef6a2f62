using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Garrivo.Services.Uriel
{
    // What the server's reply to an armed action means. One kind per reply shape
    // in the real serverlog, so the panel can tell "removed, nothing left" apart
    // from "removed, some left" instead of printing a throwaway toast.
    public readonly struct UrielControlReply
    {
        /// <summary>
        /// Null only for a NotReady reply, which names no action; every other kind carries one, and
        /// OnLine relies on that when it reads Action.Value.
        /// </summary>
        public readonly UrielAction? Action;
        public readonly UrielReplyKind Kind;
        // The domain a Failure line names; "" for every other kind.
        public readonly string Domain;
        public UrielControlReply(UrielAction? action, UrielReplyKind kind, string domain = "")
        { Action = action; Kind = kind; Domain = domain ?? ""; }
    }

    // Arm -> confirm state machine for the panel's destructive actions
    //   (.uriel unit purge / purgeall / killswitch). Pure logic: no Unity, no
    //   FastChat, and time is passed in. panel_redesign.md sections 4.2/4.3/4.9.
    //
    // ONE action is active at a time and it owns a replybuf gather window: Send
    // arms it, a confirm opens ConfirmPending, and McTransport.Send flushes the
    // confirm first and then calls UrielFeatureState.Flow.ConfirmSent - which
    // becomes the next serial consumer. Every line arriving into that window
    // belongs to that confirm, classified by its exact text.
    //
    // After the kill switch's "Kill switch done" line its slot keeps gathering
    // for GatherWindow to collect the per-domain Failure lines that accompany it.
    public sealed class UrielControlFlow
    {
        // Command::reply sees no output for this long -> the push was dropped
        // (expired arm, replybuf held by someone else, connection timeout).
        public const double ReplyWait = 10.0;
        // Client-side mirror of the server's 30 s arm window. Server-side expiry
        // only surfaces on the next command, so without this the UI would keep
        // offering a confirm that can no longer work.
        public const double ArmWindow = 25.0;
        /// <summary>
        /// How long a pressed confirm may sit in ConfirmPending before Tick falls back. For an
        /// armed action it is further capped by the arm deadline.
        /// </summary>
        public const double PressWindow = 3.0;
        // ENGINE FOLD, not latency: Command.Fail flushes its message also through
        // ChatCommandSystem.SendSystemReplyToEntity - separate chunks, so an empty
        // `reply` means NOTHING about whether a failure is coming.
        public const double GatherWindow = 3.0;
        // Bound on unsolerved lines kept for the panel's status caption.
        public const int MaxUnsolicited = 4;

        /// <summary>
        /// One slot per enum value, filled in the constructor, so lookups by action never miss.
        /// </summary>
        private readonly Dictionary<UrielAction, Slot> _slots = new Dictionary<UrielAction, Slot>();
        private readonly List<string> _unsolicited = new List<string>();

        public UrielControlFlow()
        {
            // Every enum value gets a slot up front; the accessors below index the dictionary with
            // no existence check.
            foreach (UrielAction a in (UrielAction[])Enum.GetValues(typeof(UrielAction)))
                _slots[a] = new Slot();
        }

        public UrielStep Step(UrielAction a) => _slots[a].Step;
        public IReadOnlyList<string> Lines(UrielAction a) => _slots[a].Lines;
        public IReadOnlyList<string> FailedDomains(UrielAction a) => _slots[a].Failed;
        public IReadOnlyList<string> Unsolicited => _unsolicited;
        /// <summary>
        /// GatherUntil is -1 when no window is open, so any real clock value compares as past it.
        /// </summary>
        public bool Gathering(UrielAction a, double now) => _slots[a].GatherUntil > now;

        /// <summary>
        /// StopEvents is a single command with no arm step: Press on it goes straight to
        /// ConfirmPending.
        /// </summary>
        public static bool HasArm(UrielAction a)
            => a != UrielAction.StopEvents;

        public static string Command(UrielAction a, bool confirm) => a switch
        {
            UrielAction.StopEvents => ".uriel event stopall",
            UrielAction.PurgeUnits => confirm ? ".uriel unit purge confirm" : ".uriel unit purge",
            UrielAction.PurgeObjects => confirm ? ".uriel purgeall confirm" : ".uriel purgeall",
            UrielAction.KillSwitch => confirm ? ".uriel killswitch confirm" : ".uriel killswitch",
            _ => "",
        };

        // Seconds left on the client-side arm window, 0 once unarmed.
        public double ArmSecondsLeft(UrielAction a, double now)
        {
            Slot s = _slots[a];
            bool armed = s.Step == UrielStep.Armed || s.Step == UrielStep.ConfirmPending;
            // Example: ArmSent at 100 gives ArmUntil 125; at now 118 this returns 7, and at 125 or
            // later it returns 0.
            return armed && s.ArmUntil > now ? s.ArmUntil - now : 0.0;
        }

        public bool CanConfirm(UrielAction a)
        {
            UrielStep st = _slots[a].Step;
            // Unarmed actions may be pressed again from any step except while their command is in
            // flight.
            return HasArm(a) ? st == UrielStep.Armed || st == UrielStep.ConfirmPending
                             : st != UrielStep.ConfirmSent;
        }

        public bool CanArm(UrielAction a)
            => HasArm(a) ? _slots[a].Step != UrielStep.ArmSent && _slots[a].Step != UrielStep.ConfirmSent : false;

        // True iff ANY action is in flight or still gathering. UrielClient flushes
        // its queue only while this returns false, so a second command can never
        // go out while a reply window is open.
        public bool AnyActive
        {
            get
            {
                // Relies on the enum ordering ArmSent..ConfirmSent as the in-flight range;
                // reordering UrielStep changes this test. An open gather window counts too, even
                // after the step is Done.
                foreach (Slot s in _slots.Values)
                    if (s.Step >= UrielStep.ArmSent && s.Step <= UrielStep.ConfirmSent
                        || s.GatherUntil >= 0) return true;
                return false;
            }
        }

        public void ArmSent(UrielAction a, double now)
        {
            // StopEvents never takes the arm path, so its slot is left untouched.
            if (!HasArm(a)) return;
            // Resets lines, failures and every deadline so an earlier outcome cannot leak into
            // this arm.
            Slot s = Fresh(a);
            s.Step = UrielStep.ArmSent;
            s.SentAt = now;
            s.ArmUntil = now + ArmWindow;
        }

        // Returns true iff the confirm should be sent right now. A second Press
        // while one is already pending does NOT re-send - that is the double-queue
        // the section 4.3 rule exists to prevent.
        public bool Press(UrielAction a, double now)
        {
            Slot s = _slots[a];
            if (!CanConfirm(a)) return false;
            // The client-side arm window has lapsed, so the server would answer "Not armed";
            // nothing is sent.
            if (HasArm(a) && now >= s.ArmUntil) return false;
            // Only the first press sends; a second press inside the press window sends nothing.
            if (s.Step == UrielStep.ConfirmPending && now <= s.PressUntil) return false;
            // BeforePress is what Tick restores if the confirm never leaves. A repeat press on an
            // unarmed action keeps the first saved step, so it cannot save ConfirmPending itself.
            s.BeforePress = HasArm(a) ? UrielStep.Armed
                          : s.Step == UrielStep.ConfirmPending ? s.BeforePress : s.Step;
            s.Step = UrielStep.ConfirmPending;
            // Example: armed until 125, pressed at 123, so the press window ends at 125 rather
            // than 126.
            s.PressUntil = HasArm(a) ? Math.Min(now + PressWindow, s.ArmUntil) : now + PressWindow;
            return true;
        }

        public void ConfirmSent(UrielAction a, double now)
        {
            Slot s = _slots[a];
            // The confirm's gather window starts empty. ArmUntil is kept so ArmSecondsLeft stays
            // meaningful.
            s.Lines.Clear();
            s.Failed.Clear();
            s.GatherUntil = -1;
            s.PressUntil = -1;
            s.Step = UrielStep.ConfirmSent;
            s.SentAt = now;
        }

        // Only one action is ever in flight, so a chat line can belong to at most
        // one window. Returns true if the line was attributed to an action.
        public bool OnLine(string line, double now)
        {
            UrielControlReply? r = ClassifyReply(line);
            if (r == null) return false;
            UrielControlReply reply = r.Value;

            // An out-of-flow verdict - the kill switch's own "not initialized":
            // it replies at once instead of banking for the next reset/world_load.
            if (reply.Kind == UrielReplyKind.NotReady)
            {
                // Counts candidates because the line names no action; with zero or two waiting
                // slots the owner is ambiguous and the line is not claimed.
                Slot hit = null; int n = 0;
                foreach (UrielAction a in new[] { UrielAction.KillSwitch, UrielAction.PurgeObjects })
                    if (Waiting(_slots[a], now)) { hit = _slots[a]; n++; }
                if (n != 1) return false;
                hit.Step = UrielStep.Refused; hit.Lines.Clear(); hit.Lines.Add(line);
                return true;
            }
            UrielAction act = reply.Action.Value;
            Slot s = _slots[act];

            switch (reply.Kind)
            {
                case UrielReplyKind.Arm:
                    // The arm reply counts only while the arm is awaited and within ReplyWait;
                    // anything later falls to the unsolicited list.
                    if (s.Step == UrielStep.ArmSent && now - s.SentAt < ReplyWait)
                    {
                        s.Lines.Clear(); s.Lines.Add(line);
                        // An arm reply that lands after the client-side window is already
                        // unusable, so it shows as Expired straight away.
                        s.Step = now >= s.ArmUntil ? UrielStep.Expired : UrielStep.Armed;
                        return true;
                    }
                    break;
                case UrielReplyKind.Done:
                    if (s.Step == UrielStep.ConfirmSent && now - s.SentAt < ReplyWait)
                    {
                        s.Lines.Clear(); s.Lines.Add(line);
                        s.Step = UrielStep.Done;
                        // Only the kill switch opens a gather window, because only it is followed
                        // by per-domain Failure and Note lines.
                        if (act == UrielAction.KillSwitch) s.GatherUntil = now + GatherWindow;
                        return true;
                    }
                    break;
                case UrielReplyKind.NotArmed:
                    // "Not armed. Run '.uriel <cmd> confirm'." No trace of why:
                    // an expired window and the push bug look identical here.
                    if (s.Step == UrielStep.ConfirmSent && now - s.SentAt < ReplyWait)
                    {
                        s.Lines.Clear(); s.Lines.Add(line);
                        s.Step = UrielStep.Expired;
                        return true;
                    }
                    break;
                case UrielReplyKind.Failure:
                case UrielReplyKind.Note:
                    // Failure and Note lines are classified as KillSwitch, so this only ever tests
                    // the kill switch slot.
                    if (s.GatherUntil > now)
                    {
                        s.Lines.Add(line);
                        if (reply.Kind == UrielReplyKind.Failure)
                        {
                            s.Step = UrielStep.Partial;
                            // Duplicate Failure lines for one domain are listed once.
                            if (!s.Failed.Contains(reply.Domain)) s.Failed.Add(reply.Domain);
                        }
                        return true;
                    }
                    break;
            }
            // Addressed at us but matching nothing we are waiting for: late,
            // duplicated, or belonging to an action that has already moved on.
            if (_unsolicited.Count >= MaxUnsolicited) _unsolicited.RemoveAt(0);
            _unsolicited.Add(line);
            // Anything ClassifyReply matched is ours, even if unexpected, so true keeps it away
            // from other handlers.
            return true; // never fall through to the local "unknown command" path
        }

        // Expires every window at `now`. Returns the actions whose observable
        // state changed, so the caller raises the event exactly when it should.
        public List<UrielAction> Tick(double now)
        {
            var changed = new List<UrielAction>();
            foreach (KeyValuePair<UrielAction, Slot> kv in _slots)
            {
                Slot s = kv.Value;
                UrielStep before = s.Step;
                switch (s.Step)
                {
                    case UrielStep.ArmSent:
                        // ArmSent and ConfirmSent both time out the same way, 10 s after SentAt.
                        if (now - s.SentAt >= ReplyWait) { s.Step = UrielStep.NoReply; s.Lines.Clear(); }
                        break;
                    case UrielStep.ConfirmSent:
                        if (now - s.SentAt >= ReplyWait) { s.Step = UrielStep.NoReply; s.Lines.Clear(); }
                        break;
                    case UrielStep.Armed:
                        // Once an arm has expired, Press and CanArm change meaning, so the step
                        // must move even if no reply ever comes.
                        if (now >= s.ArmUntil) s.Step = UrielStep.Expired;
                        break;
                    case UrielStep.ConfirmPending:
                        // The confirm never actually left (Send ran no flush step):
                        // fall back rather than strand the panel on a dead button.
                        if (now > s.PressUntil || HasArm(kv.Key) && now >= s.ArmUntil)
                            s.Step = HasArm(kv.Key) ? (now >= s.ArmUntil ? UrielStep.Expired : UrielStep.Armed)
                                                    : s.BeforePress;
                        break;
                }
                bool closed = false;
                // A gather window closing changes Gathering and AnyActive without changing Step,
                // so it is reported separately.
                if (s.GatherUntil >= 0 && now >= s.GatherUntil) { s.GatherUntil = -1; closed = true; }
                if (s.Step != before || closed) changed.Add(kv.Key);
            }
            return changed;
        }

        public void Reset()
        {
            foreach (UrielAction a in (UrielAction[])Enum.GetValues(typeof(UrielAction))) Fresh(a);
            _unsolicited.Clear();
        }

        private Slot Fresh(UrielAction a)
        {
            Slot s = _slots[a];
            // Deadlines use -1 for "none"; every comparison against now treats a negative value as
            // already past.
            s.Step = UrielStep.Idle; s.SentAt = 0; s.ArmUntil = s.PressUntil = s.GatherUntil = -1;
            s.Lines.Clear(); s.Failed.Clear();
            return s;
        }

        private static bool Waiting(Slot s, double now)
            => (s.Step == UrielStep.ArmSent || s.Step == UrielStep.ConfirmSent) && now - s.SentAt < ReplyWait;

        // ---------- exact reply classification ----------
        // Shapes recorded from the real binary's own `.help`. Exact, because the
        // same words also arrive on the global broadcast strata (SpawnUnit),
        // where a fragment like "EffectAdd" appears inside log text.
        // Reply-only for the three simple verbs: a loose line cannot arrive fresh.
        private static readonly Regex KillDoneRx = new Regex(@"^Kill switch done: \d+ event\(s\) stopped, \d+ unit\(s\) being removed, \d+ object\(s\) removed, \d+ container\(s\) made private\.$", RegexOptions.Compiled);
        /// <summary>
        /// Singleline lets the parenthesised reason span newlines. Group 1 is the domain name that
        /// ends up in Failed.
        /// </summary>
        private static readonly Regex FailureRx = new Regex(@"^(Events|Units|Objects|Storage): failed \(.*\)\.$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex UnresolvedRx = new Regex(@"^\d+ spawned object\(s\) couldn't be found right now and are still tracked; run it again once their area is loaded\.$", RegexOptions.Compiled);
        private static readonly Regex DoorsRx = new Regex(@"^\d+ event door\(s\) weren't found yet; Uriel keeps trying to put them back\.$", RegexOptions.Compiled);

        private static readonly Regex PurgeAllArmRx = new Regex(@"^This removes every Uriel-spawned object on the server \(\d+ tracked\)\. Run '\.uriel purgeall confirm' within 30 s\.$", RegexOptions.Compiled);
        private static readonly Regex PurgeAllDoneRx = new Regex(@"^Removed \d+ Uriel-spawned object\(s\) server-wide\.( \d+ couldn't be found right now and are still tracked; run it again once their area is loaded\.)?$", RegexOptions.Compiled);
        private static readonly Regex UnitArmRx = new Regex(@"^This removes every Uriel unit on the server \(\d+ tracked, \d+ pending\)\. Run '\.uriel unit purge confirm' within 30 s\.$", RegexOptions.Compiled);
        private static readonly Regex UnitDoneRx = new Regex(@"^Purging \d+ unit\(s\); cancelled \d+ pending spawn\(s\)\.$", RegexOptions.Compiled);
        /// <summary>
        /// Both the "none running" and "stopped N" shapes count as Done for StopEvents.
        /// </summary>
        private static readonly Regex StopAllRx = new Regex(@"^(?:No castle event is running\.|Stopped \d+ castle event\(s\)\.( \d+ door\(s\) weren't found yet; Uriel keeps trying to put them back\.)?)$", RegexOptions.Compiled);

        public static UrielControlReply? ClassifyReply(string line)
        {
            // Order matters: each exact shape is tested before the looser Failure and note
            // patterns, and the first match wins.
            if (string.IsNullOrEmpty(line)) return null;
            // The kill switch only ARMS on its first command.
            if (line.StartsWith("This removes everything Uriel put in the world: ", StringComparison.Ordinal)
                && line.EndsWith("To keep it off afterwards, set [General] Enabled = false in the config.",
                                 StringComparison.Ordinal))
                return new UrielControlReply(UrielAction.KillSwitch, UrielReplyKind.Arm);
            if (KillDoneRx.IsMatch(line)) return new UrielControlReply(UrielAction.KillSwitch, UrielReplyKind.Done);
            // The binary's own `not armed` strings - see the NotArmed note above.
            if (line == "Not armed. Run '.uriel killswitch' first.")
                return new UrielControlReply(UrielAction.KillSwitch, UrielReplyKind.NotArmed);
            Match f = FailureRx.Match(line);
            if (f.Success) return new UrielControlReply(UrielAction.KillSwitch, UrielReplyKind.Failure, f.Groups[1].Value);
            if (UnresolvedRx.IsMatch(line) || DoorsRx.IsMatch(line)) return new UrielControlReply(UrielAction.KillSwitch, UrielReplyKind.Note);
            if (PurgeAllArmRx.IsMatch(line)) return new UrielControlReply(UrielAction.PurgeObjects, UrielReplyKind.Arm);
            if (PurgeAllDoneRx.IsMatch(line)) return new UrielControlReply(UrielAction.PurgeObjects, UrielReplyKind.Done);
            if (line == "Not armed. Run '.uriel purgeall' first.") return new UrielControlReply(UrielAction.PurgeObjects, UrielReplyKind.NotArmed);
            if (UnitArmRx.IsMatch(line)) return new UrielControlReply(UrielAction.PurgeUnits, UrielReplyKind.Arm);
            if (UnitDoneRx.IsMatch(line)) return new UrielControlReply(UrielAction.PurgeUnits, UrielReplyKind.Done);
            if (line == "Not armed. Run '.uriel unit purge' first.") return new UrielControlReply(UrielAction.PurgeUnits, UrielReplyKind.NotArmed);
            if (StopAllRx.IsMatch(line)) return new UrielControlReply(UrielAction.StopEvents, UrielReplyKind.Done);
            // Carries no action; OnLine decides the owner from which slot is waiting.
            if (line == "Uriel is not yet initialized.")
                return new UrielControlReply(null, UrielReplyKind.NotReady);
            return null;
        }

        private sealed class Slot
        {
            public UrielStep Step;
            public double SentAt;
            public double ArmUntil = -1;
            public double PressUntil = -1;
            public double GatherUntil = -1;
            public UrielStep BeforePress;
            public readonly List<string> Lines = new List<string>();
            public readonly List<string> Failed = new List<string>();
        }
    }
}
