using Garrivo.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Garrivo.Services.Nyar
{
    /// <summary>The single shared link to .nyar, for every Nyar feature.</summary>
    internal static class NyarClient
    {
        public const string API_VERSION = ".nyar api version";

        /// <summary>Quiet stretch between ordinary messages.</summary>
        const float SEND_GAP = 0.25f;
        /// <summary>Stretch before an admin twin is sent.</summary>
        const float TWIN_GAP = 0.3f;
        /// <summary>A command is spoken for until its terminator arrives; past this we move on instead of stalling.</summary>
        const float REPLY_TIMEOUT = 5f;

        /// <summary>The command awaiting its terminator — at most one.</summary>
        static string _inFlight;
        static float _inFlightAt;
        static float _lastSendAt;
        static readonly NyarQuarantine _quarantine = new();
        static readonly LinkedList<string> _queue = new();

        /// <summary>Whether admin twins are being withheld because one went unanswered.</summary>
        public static bool Quarantined => _quarantine.On(UnityEngine.Time.realtimeSinceStartup);
        public static int  QuarantineSecondsLeft => _quarantine.SecondsLeft(UnityEngine.Time.realtimeSinceStartup);

        /// <summary>Stop sending twins for a while. Something was in flight and its terminator never came back.</summary>
        public static void StartQuarantine()
        {
            _quarantine.Start(UnityEngine.Time.realtimeSinceStartup);
            NyarDiag.Log($"quarantine: no admin twin for {10d:0}s (a sent command went unanswered)");
        }

        public static string InFlight => _inFlight;

        /// <summary>Whether <paramref name="cmd"/> is an admin twin (event, template, pillar or purge through `.nyar api`).</summary>
        public static bool IsTwin(string cmd)
        {
            if (string.IsNullOrEmpty(cmd) || !cmd.StartsWith(".nyar api ", StringComparison.Ordinal)) return false;
            // 10 is the length of ".nyar api ", so rest is the verb and its arguments.
            string rest = cmd.Substring(10);
            return rest.StartsWith("event ", StringComparison.Ordinal)
                || rest.StartsWith("template ", StringComparison.Ordinal)
                || rest.StartsWith("pillar ", StringComparison.Ordinal)
                || rest == "purge"
                || rest.StartsWith("purge ", StringComparison.Ordinal);
        }

        /// <summary>Whether a reply kind belongs to an admin twin.</summary>
        public static bool IsTwinReply(string cmd)
            => cmd == "event" || cmd == "template" || cmd == "pillar" || cmd == "purge";

        public static void Send(string cmd)
        {
            if (string.IsNullOrEmpty(cmd)) return;
            // An identical message already queued sends once, not twice.
            if (_queue.Contains(cmd)) return;
            _queue.AddLast(cmd);
        }

        /// <summary>Bump every queued copy of <paramref name="cmd"/> to the front, or queue it there. For commands that must precede what is already queued.</summary>
        public static void SendNext(string cmd)
        {
            if (string.IsNullOrEmpty(cmd)) return;
            // LinkedList.Remove drops only the first match, which is the only copy since Send
            // never queues a duplicate.
            _queue.Remove(cmd);
            _queue.AddFirst(cmd);
        }

        /// <summary>Free the in-flight slot and return the command that held it.</summary>
        public static string Complete()
        {
            string done = _inFlight;
            _inFlight = null;
            return done;
        }

        /// <summary>Free the in-flight slot only if the version probe holds it.</summary>
        public static void CompleteVersion()
        {
            // A probe reply may arrive while another command holds the slot; that command must
            // keep it.
            if (_inFlight == API_VERSION) _inFlight = null;
        }

        /// <summary>Let a command that went unanswered go, then send the next queued message once its gap has passed. Twins wait while quarantined; anything behind them may go first.</summary>
        public static void Pump(Action<string> onSend, Action<string> onTimeout)
        {
            float now = UnityEngine.Time.realtimeSinceStartup;
            if (_inFlight != null)
            {
                // Under five seconds nothing new goes out, so at most one command is ever awaiting
                // its terminator.
                if (now - _inFlightAt < REPLY_TIMEOUT) return;
                NyarDiag.Log($"no terminator for `{_inFlight}` after {REPLY_TIMEOUT}s — moving on");
                string lost = _inFlight;
                _inFlight = null;
                // Only an unanswered twin starts quarantine; a lost read or console command just
                // frees the slot.
                if (IsTwin(lost)) StartQuarantine();
                onTimeout?.Invoke(lost);
            }
            if (_queue.Count == 0) return;

            // Quarantine is read once per pump, so one call never mixes held and released twins.
            bool holdTwins = _quarantine.On(now);
            LinkedListNode<string> node = _queue.First;
            while (node != null && holdTwins && IsTwin(node.Value)) node = node.Next;
            if (node == null) return;

            string cmd = node.Value;
            // The gap is measured from the last send of any kind, and a twin needs 0.3s against
            // 0.25s for others.
            if (now - _lastSendAt < (IsTwin(cmd) ? TWIN_GAP : SEND_GAP)) return;
            _queue.Remove(node);
            _inFlight = cmd;
            // Both clocks share one timestamp, so the timeout and the gap start together.
            _inFlightAt = _lastSendAt = now;
            onSend?.Invoke(cmd);
            // The queue is always read as silent; typed player actions go through SendUser and
            // bypass it.
            DiagLogOut(cmd, silent: true);
            MessageService.EnqueueMessageSilent(cmd);
        }

        /// <summary>Drop everything queued that starts with <paramref name="prefix"/> — a probe that outlived its panel must not linger and recreate it when it runs.</summary>
        public static void DropQueued(string prefix)
        {
            for (LinkedListNode<string> n = _queue.First; n != null;)
            {
                // Next is captured first because removing n detaches it from the list.
                LinkedListNode<string> next = n.Next;
                if (n.Value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) _queue.Remove(n);
                n = next;
            }
        }

        /// <summary>Forget everything still waiting and free the single in-flight slot.</summary>
        /// <remarks>A level change destroys the chat drawer: anything still queued can no longer reach the server the player sees, and the command holding the slot will never be answered, which would leave every later admin twin waiting out its five-second timeout.</remarks>
        public static void ResetQueue()
        {
            _queue.Clear();
            _inFlight = null;
            // Zeroing the last send lets the first message after a level change go on the next
            // pump.
            _inFlightAt = _lastSendAt = 0f;
            // A quarantine from the old level would otherwise keep holding twins on the new one.
            _quarantine.Clear();
        }

        /// <summary>Remove one queued message by its exact text, if it has not gone yet.</summary>
        public static bool DropExact(string cmd) => _queue.Remove(cmd);

        /// <summary>The text of an event `set` command, as a twin where Nyar supports them and as the console form otherwise.</summary>
        public static string EventSetCommand(string id, string field, string value)
            => NyarState.SupportsTwins
                ? $".nyar api event set {Tok(id)} {Tok(field)} {Quote(value)}"
                : $".nyar event set {Tok(id)} {Tok(field)} {Quote(value)}";

        public static void DebugHere(int radius)
        {
            NyarCapture.BeginUnits(radius);
            // A radius of zero or less sends the bare form and lets the server pick its default.
            SendUser(radius > 0 ? ".nyar debug here " + Num(radius) : ".nyar debug here");
        }

        // ---- player commands ----

        public static void StatsHide() => SendUser(".nyar stats hide");
        public static void StatsShow() => SendUser(".nyar stats show");

        /// <summary>A leaderboard card: .nyar top  <stat>  <window>  share</summary>
        public static void Share(string stat, string window) => SendUser($".nyar top {Tok(stat)} {Tok(window)} share");

        // Admin (event, template, pillar and purge) commands are sent as structured `.nyar api` twins where Nyar supports them; otherwise they go out as their console forms.

        /// <summary>Sent as the player's own chat message.</summary>
        public static void SendUser(string cmd)
        {
            DiagLogOut(cmd, silent: false);
            // Player commands skip the queue and the in-flight slot entirely, so they are never
            // paced or matched.
            MessageService.EnqueueMessage(cmd);
        }
        static void Admin(string rest)
        {
            // Twins are queued and paced; the legacy form goes straight out as a typed message.
            if (NyarState.SupportsTwins) Send(".nyar api " + rest);
            else SendUser(".nyar " + rest); // legacy Nyar: the twin verb does not exist there
        }

        public static void EventStart(string id)   => Admin("event start " + Tok(id));
        public static void EventStop(string id)    => Admin("event stop " + Tok(id));
        public static void EventEnable(string id)  => Admin("event enable " + Tok(id));
        public static void EventDisable(string id) => Admin("event disable " + Tok(id));
        public static void EventUnstick(string id) => Admin("event unstick " + Tok(id));

        // `set` mutates one field on a stored event. The value is quoted when it holds spaces.
        public static void EventSet(string id, string field, string value)
            => Admin($"event set {Tok(id)} {Tok(field)} {Quote(value)}");

        internal static void SendTwin(string cmd) => Send(cmd);

        /// <summary>`set` with `here` anchors the event to where the player stands.</summary>
        public static void EventSetLocationHere(string id) => Admin("event set " + Tok(id) + " location here");

        public static void EventReload() => Admin("event reload");

        public static void EventNew(string id, string pillar) => Admin($"event new {Tok(id)} {Tok(pillar)}");
        public static void EventCopy(string id, string newId) => Admin($"event copy {Tok(id)} {Tok(newId)}");

        public static void EventDelete(string id)
        {
            if (NyarState.SupportsTwins)
            {
                // A twin delete is queued alone; its confirm comes later through
                // EventDeleteConfirm at the queue front.
                Send(".nyar api event delete " + Tok(id)); // twin was already one message
                return;
            }
            // Legacy Nyar: the delete and its confirm go out as two typed messages.
            SendUser(".nyar event delete " + Tok(id));
            SendUser(".nyar event delete " + Tok(id) + " confirm");
        }

        /// <summary>Send the confirm that follows a delete, ahead of anything queued between the two.</summary>
        internal static void EventDeleteConfirm(string id)
            => SendNext(".nyar api event delete " + Tok(id) + " confirm");

        public static void TemplateUse(string tpl, string asId)
            => Admin(string.IsNullOrWhiteSpace(asId) ? "template use " + Tok(tpl) : $"template use {Tok(tpl)} as {Tok(asId)}");

        public static void PillarSet(string pillar, bool on) => Admin($"pillar {Tok(pillar)} {(on ? "on" : "off")}");

        public static void Purge()
        {
            if (NyarState.SupportsTwins)
            {
                // The twin purge waits in the queue; PurgeConfirm follows ahead of anything queued
                // after it.
                Send(".nyar api purge");
                return;
            }
            // Two typed messages, as above.
            SendUser(".nyar purge");
            SendUser(".nyar purge confirm");
        }

        /// <summary>Send the confirm that follows a purge, ahead of anything queued between the two.</summary>
        internal static void PurgeConfirm() => SendNext(".nyar api purge confirm");

        /// <summary>
        /// Capture is armed before sending so the reply lines have a target when they arrive.
        /// </summary>
        public static void EventInfo(string id) { NyarCapture.BeginInfo(Tok(id)); SendUser(".nyar event info " + Tok(id)); }

        public static void EventSetGoalHere(string id) => Admin("event set " + Tok(id) + " action.goal here");

        /// <summary>
        /// Args go through untokenised, so spaces in them reach the server as separate arguments;
        /// null throws here.
        /// </summary>
        public static void Spawn(string args) => SendUser(".nyar spawn " + args.Trim());

        /// <summary>
        /// Double quotes become single quotes so the text cannot end the quoted argument early.
        /// Null sends an empty announcement.
        /// </summary>
        public static void Announce(string text) => SendUser(".nyar announce \"" + (text ?? "").Replace('"', '\'').Trim() + "\"");

        public static void ZoneAdd(string name, int radius) => SendUser($".nyar zone add {Tok(name)} {Num(radius)}");
        public static void ZoneRemove(string name)          => SendUser(".nyar zone remove " + Tok(name));

        // Two typed messages, like delete and purge.
        public static void StatsReset(string target)         => SendUser(".nyar stats reset " + Tok(target));
        /// <summary>
        /// The confirm is a separate call; nothing here sends it after StatsReset.
        /// </summary>
        public static void StatsResetConfirm(string target)  => SendUser(".nyar stats reset " + Tok(target) + " confirm");

        // ---- helpers ----

        public static readonly string[] Stats      = { "kills", "events", "waves", "defences", "bossadds", "deaths" };
        public static readonly string[] Windows    = { "today", "week", "all" };
        public static readonly string[] PillarIds  = { "empowerment", "spawns", "boss", "zones", "sieges" };

        /// <summary>A one-word console token: spaces and quotes inside it are replaced, so one id or stat always reaches the right place.</summary>
        internal static string Tok(string s) => (s ?? "").Trim().Replace('"', ' ').Trim().Replace(' ', '_');

        static string Num(int n) => n.ToString(CultureInfo.InvariantCulture);

        /// <summary>Quote for commands whose value may be a single word or a sentence.</summary>
        static string Quote(string s)
        {
            string v = (s ?? "").Replace('"', '\'').Trim();
            // Example: "fast" stays bare, while "very fast" is sent as "\"very fast\"".
            return v.IndexOf(' ') < 0 ? v : "\"" + v + "\"";
        }

        internal static void DiagLogOut(string cmd, bool silent)
        {
            if (!NyarDiag.Enabled) return;
            LogUtils.LogInfo("[Nyar][diag] >> " + (silent ? "(read)  " : "(action)") + cmd);
        }

        // Turns this client's subscription to Nyar's events push on or off.
        public static void Subscribe(bool on) => Send(".nyar api sub " + (on ? "on" : "off"));

        // The silent probe asks for the version straight away, outside the queue.
        public static void SendProbe() { DiagLogOut(API_VERSION, silent: true); MessageService.EnqueueMessageSilent(API_VERSION); }
        public static void RequestStatus()     => Send(".nyar api status");
        public static void RequestMe()         => Send(".nyar api me");
        /// <summary>`api top <stat> <window>` — one page of a stat board.</summary>
        public static void RequestTop(string stat, string window, int page = 1)
            => Send($".nyar api top {Tok(stat)} {Tok(window)} {Num(page)}");
        public static void RequestEvents(int page = 1) => Send($".nyar api events {Num(page)}");
        public static void RequestZones(int page = 1)  => Send($".nyar api zones {Num(page)}");
        public static void RequestRegions(int page = 1) => Send($".nyar api regions {Num(page)}");
        public static void RequestTemplates(string pillar, int page = 1)
            => Send(string.IsNullOrEmpty(pillar) ? ".nyar api templates " + Num(page) : ".nyar api templates " + Tok(pillar) + " " + Num(page));
        public static void RequestPillars()    => Send(".nyar api pillar list");
        public static void RequestKillswitch() => Send(".nyar api killswitch");
        /// <summary>The version probe, so a panel that lists a newer command can re-ask when the answer is from an older Nyar.</summary>
        public static void RequestVersion() => Send(API_VERSION);
    }
}
