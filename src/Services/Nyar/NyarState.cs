/*
 * Holds the client's cached view of a server-side Nyar plugin as static state: capability gates
 * derived from the reported API version, server toggles, killswitch timing, active events, wave
 * warnings, personal stats, leaderboard pages, admin-only definitions, zones, templates and
 * pillars. Each internal setter replaces a whole slice, marks it loaded and raises the matching
 * event through Fire, so listeners read the new values from the properties rather than from event
 * arguments. SetVersion is the only place that turns Present on, and it drops admin-only caches
 * when the admin bit is lost. Reset wipes everything back to defaults without raising any event.
 * Timed state is stored as absolute realtimeSinceStartup deadlines and turned into seconds when
 * read.
 */
using System;
using System.Collections.Generic;
using Garrivo.Utils;

namespace Garrivo.Services.Nyar
{
    internal static class NyarState
    {
        /// <summary>
        /// Once a version line reports ready this stays true even if a later line says not ready;
        /// only Reset clears it.
        /// </summary>
        public static bool Present { get; private set; }
        public static int ApiVersion { get; private set; }
        public static string PluginVersion { get; private set; } = "";

        /// <summary>
        /// Each gate compares ApiVersion against a threshold. For example, api 5 enables reads,
        /// twins and regions but not unstick, which needs 8. After Reset, api 0 turns every gate
        /// off.
        /// </summary>
        public static bool SupportsReads
        {
            get { return ApiVersion >= 2; }
        }

        public static bool SupportsTwins
        {
            get { return ApiVersion >= 4; }
        }

        public static bool SupportsRegions
        {
            get { return ApiVersion >= 5; }
        }

        public static bool SupportsUnstick
        {
            get { return ApiVersion >= 8; }
        }

        // Zone reads are never offered. Keep it explicit so the command
        // maps never drift toward a get that cannot answer.
        public static bool SupportsZoneReads
        {
            get { return false; }
        }

        public static bool Ready { get; private set; }
        public static bool ServerAdmin { get; private set; }

        public static bool Enabled { get; private set; }
        public static bool Killswitch { get; private set; }
        public static bool Empower { get; private set; }
        public static bool Waves { get; private set; }
        public static bool Boss { get; private set; }
        public static bool Zones { get; private set; }
        public static bool Sieges { get; private set; }
        public static bool StatsOn { get; private set; }

        public static bool AnnWarn { get; private set; }
        public static bool AnnBanner { get; private set; }
        public static bool AnnDaily { get; private set; }
        public static bool AnnLogin { get; private set; }
        public static bool AnnShare { get; private set; }

        public static bool Subscribed { get; private set; }

        /// <summary>
        /// Absolute deadline in realtimeSinceStartup seconds. A value of 0 means no countdown, so a
        /// killswitch that is on with 0 here stays on until the server reports otherwise.
        /// </summary>
        static float _killswitchUntil;

        public static int KillswitchEvents { get; private set; }
        public static int KillswitchUnits { get; private set; }
        public static bool RegionsLoaded { get; private set; }
        public static bool TemplatesLoaded { get; private set; }
        public static bool PillarsLoaded { get; private set; }

        public static event Action PresenceChanged;
        public static event Action StatusChanged;
        public static event Action MeChanged;
        public static event Action TopChanged;
        public static event Action DefsChanged;
        public static event Action ZonesChanged;
        public static event Action ErrorChanged;
        public static event Action RegionsChanged;
        public static event Action TemplatesChanged;
        public static event Action PillarsChanged;

        public static string LastResult { get; private set; } = "";
        public static bool LastResultOk { get; private set; }
        public static event Action ResultChanged;

        internal static void SetVersion(NyarLine l)
        {
            // This check must run before ServerAdmin is overwritten below, because it compares the
            // previously cached bit with the new line. A line with no admin field counts as false,
            // so it also drops the caches.
            if (ServerAdmin && !l.GetBool("admin", false)) DropAdminCaches();

            ApiVersion = l.GetInt("api", 0);
            PluginVersion = l.Get("plugin", "");
            Ready = l.GetBool("ready", false);
            ServerAdmin = l.GetBool("admin", false);

            Enabled = l.GetBool("enabled", false);
            Killswitch = l.GetBool("killswitch", false);
            Empower = l.GetBool("empower", false);
            Waves = l.GetBool("waves", false);
            Boss = l.GetBool("boss", false);
            Zones = l.GetBool("zones", false);
            Sieges = l.GetBool("sieges", false);
            StatsOn = l.GetBool("stats", false);

            AnnWarn = l.GetBool("annwarn", false);
            AnnBanner = l.GetBool("annbanner", false);
            AnnDaily = l.GetBool("anndaily", false);
            AnnLogin = l.GetBool("annlogin", false);
            AnnShare = l.GetBool("annshare", false);

            // A line reporting the killswitch off cancels any local countdown. A line reporting it
            // on keeps the existing deadline, because this line carries no seconds.
            if (!Killswitch) _killswitchUntil = 0f;
            if (Ready) Present = true;
            Fire(PresenceChanged);
        }

        internal static void SetSubscribed(bool on)
        {
            Subscribed = on;
            Fire(PresenceChanged);
        }

        internal static void ExpireKillswitch()
        {
            // Does nothing unless a timed killswitch has passed its deadline. Because the deadline
            // is zeroed afterwards, repeated calls fire PresenceChanged at most once per deadline.
            if (!Killswitch || _killswitchUntil <= 0f) return;
            if (UnityEngine.Time.realtimeSinceStartup < _killswitchUntil) return;
            Killswitch = false;
            _killswitchUntil = 0f;
            Fire(PresenceChanged);
        }

        public static int KillswitchSecondsLeft
        {
            get
            {
                // This reads only the deadline, not the Killswitch flag. The cast truncates, so a
                // deadline of 100.7 at time 90.2 gives 10.
                if (_killswitchUntil <= 0f) return 0;
                return Math.Max(0, (int)(_killswitchUntil - UnityEngine.Time.realtimeSinceStartup));
            }
        }

        internal static void SetKillswitchSeconds(int secs)
        {
            // Non-positive values are ignored. This method can therefore start or replace a
            // countdown but never turns the killswitch off.
            if (secs <= 0) return;
            Killswitch = true;
            _killswitchUntil = UnityEngine.Time.realtimeSinceStartup + secs;
            Fire(PresenceChanged);
        }

        internal static void SetKillswitchRead(bool on, int secs, int events, int units)
        {
            KillswitchEvents = events;
            KillswitchUnits = units;
            Killswitch = on;
            // Unlike SetKillswitchSeconds, this overwrites everything. For example, on with secs
            // 30 at time 12.5 gives a deadline of 42.5. On with secs 0 leaves the killswitch on
            // with no countdown, and off always clears the deadline.
            _killswitchUntil = on && secs > 0 ? UnityEngine.Time.realtimeSinceStartup + secs : 0f;
            Fire(PresenceChanged);
        }

        public static IReadOnlyList<NyarRegion> RegionList { get; private set; } =
            Array.Empty<NyarRegion>();

        internal static void SetRegions(IReadOnlyList<NyarRegion> rows)
        {
            // Null becomes an empty array so readers can always enumerate. The Loaded flag
            // separates a list that was fetched and came back empty from one that was never
            // fetched.
            RegionList = rows ?? Array.Empty<NyarRegion>();
            RegionsLoaded = true;
            Fire(RegionsChanged);
        }

        public static IReadOnlyList<NyarTemplate> Templates { get; private set; } =
            Array.Empty<NyarTemplate>();

        public static string TemplatesPillar { get; private set; } = "";

        internal static void SetTemplates(string pillar, IReadOnlyList<NyarTemplate> rows)
        {
            // Records which pillar the template list was fetched for, so readers can tell whether
            // the current list matches their filter.
            TemplatesPillar = pillar ?? "";
            Templates = rows ?? Array.Empty<NyarTemplate>();
            TemplatesLoaded = true;
            Fire(TemplatesChanged);
        }

        public static IReadOnlyList<NyarPillar> Pillars { get; private set; } =
            Array.Empty<NyarPillar>();

        internal static void SetPillars(IReadOnlyList<NyarPillar> rows)
        {
            Pillars = rows ?? Array.Empty<NyarPillar>();
            PillarsLoaded = true;
            Fire(PillarsChanged);
        }

        internal static void SetResult(bool ok, string message)
        {
            LastResultOk = ok;
            LastResult = message ?? "";
            Fire(ResultChanged);
        }

        public static IReadOnlyList<NyarEvent> ActiveEvents { get; private set; } =
            Array.Empty<NyarEvent>();
        public static bool StatusLoaded { get; private set; }

        /// <summary>
        /// Keyed by event id, ignoring case. Expired entries stay in the map until ClearWaveWarn or
        /// Reset removes them; TryGetWaveWarn simply stops reporting them.
        /// </summary>
        static readonly Dictionary<string, (string Wave, float Until)> _waveWarn =
            new Dictionary<string, (string, float)>(StringComparer.OrdinalIgnoreCase);

        public static bool TryGetWaveWarn(string id, out string wave, out int secondsLeft)
        {
            wave = ""; secondsLeft = 0;
            if (string.IsNullOrEmpty(id) || !_waveWarn.TryGetValue(id, out var w)) return false;
            // The cast truncates toward zero, so an entry still reports true for up to a second
            // past its deadline. For example, Until 50.0 at time 50.6 gives (int)-0.6 = 0, which
            // passes the check below.
            secondsLeft = (int)(w.Until - UnityEngine.Time.realtimeSinceStartup);
            if (secondsLeft < 0) return false;
            wave = w.Wave;
            return true;
        }

        public static IReadOnlyList<NyarMeRow> Me { get; private set; } =
            Array.Empty<NyarMeRow>();
        public static bool MeLoaded { get; private set; }

        public static IReadOnlyList<NyarTopRow> Top { get; private set; } =
            Array.Empty<NyarTopRow>();
        public static string TopStat { get; private set; } = "";
        public static string TopWindow { get; private set; } = "";
        /// <summary>
        /// Both default to 1 and SetTop clamps them to at least 1, so a page of pages is always
        /// displayable; TopCount is not clamped.
        /// </summary>
        public static int TopPage { get; private set; } = 1;
        public static int TopPages { get; private set; } = 1;
        public static int TopCount { get; private set; }
        public static bool TopLoaded { get; private set; }

        public static IReadOnlyList<NyarDef> Defs { get; private set; } =
            Array.Empty<NyarDef>();
        public static bool DefsLoaded { get; private set; }

        public static IReadOnlyList<NyarZone> ZoneList { get; private set; } =
            Array.Empty<NyarZone>();
        public static bool ZonesLoaded { get; private set; }

        public static string LastError { get; private set; } = "";
        public static string LastErrorCmd { get; private set; } = "";

        // The admin bit went away: everything only an admin could read goes too.
        static void DropAdminCaches()
        {
            // Clears definitions, zones, templates, pillars, killswitch counts and the last result
            // message. RegionList, status, wave warnings, stats, the leaderboard and LastResultOk
            // are kept.
            Defs = Array.Empty<NyarDef>();
            DefsLoaded = false;
            ZoneList = Array.Empty<NyarZone>();
            ZonesLoaded = false;
            Templates = Array.Empty<NyarTemplate>();
            TemplatesPillar = "";
            TemplatesLoaded = false;
            Pillars = Array.Empty<NyarPillar>();
            PillarsLoaded = false;
            KillswitchUnits = KillswitchEvents = 0;
            LastResult = "";
            // Unlike Reset, this fires each affected event so panels showing admin data empty
            // themselves at once.
            Fire(DefsChanged);
            Fire(ZonesChanged);
            Fire(TemplatesChanged);
            Fire(PillarsChanged);
            Fire(ResultChanged);
        }

        internal static void SetStatus(IReadOnlyList<NyarEvent> rows)
        {
            ActiveEvents = rows ?? Array.Empty<NyarEvent>();
            StatusLoaded = true;
            Fire(StatusChanged);
        }

        internal static void SetWaveWarn(string id, string wave, int secs)
        {
            if (string.IsNullOrEmpty(id)) return;
            // A negative secs value is clamped so the deadline is now, and the warning is still
            // briefly reported with 0 seconds left. A second warning for the same id replaces the
            // first.
            _waveWarn[id] = (wave ?? "", UnityEngine.Time.realtimeSinceStartup + Math.Max(0, secs));
            Fire(StatusChanged);
        }

        internal static void ClearWaveWarn(string id)
        {
            // No event fires here, unlike SetWaveWarn; listeners see the removal on their next
            // read.
            if (!string.IsNullOrEmpty(id)) _waveWarn.Remove(id);
        }

        internal static void SetMe(IReadOnlyList<NyarMeRow> rows)
        {
            Me = rows ?? Array.Empty<NyarMeRow>();
            MeLoaded = true;
            Fire(MeChanged);
        }

        internal static void SetTop(string stat, string window, int page, int pages, int count,
                                    IReadOnlyList<NyarTopRow> rows)
        {
            TopStat = stat ?? "";
            TopWindow = window ?? "";
            // The page and page count are clamped to at least 1, so a zero or negative value from
            // the server still gives a valid "page 1 of 1".
            TopPage = Math.Max(1, page);
            TopPages = Math.Max(1, pages);
            TopCount = count;
            Top = rows ?? Array.Empty<NyarTopRow>();
            TopLoaded = true;
            Fire(TopChanged);
        }

        internal static void SetDefs(IReadOnlyList<NyarDef> rows)
        {
            Defs = rows ?? Array.Empty<NyarDef>();
            DefsLoaded = true;
            Fire(DefsChanged);
        }

        internal static void SetZones(IReadOnlyList<NyarZone> rows)
        {
            ZoneList = rows ?? Array.Empty<NyarZone>();
            ZonesLoaded = true;
            Fire(ZonesChanged);
        }

        // The server rejected a command.
        internal static void SetError(string cmd, string message)
        {
            LastErrorCmd = cmd ?? "";
            LastError = message ?? "";
            Fire(ErrorChanged);
        }

        internal static void ClearError()
        {
            // Fires only when a message was showing, so repeated calls raise ErrorChanged at most
            // once.
            if (LastError.Length == 0) return;
            LastError = "";
            LastErrorCmd = "";
            Fire(ErrorChanged);
        }

        // The server we were talking to went away: no plugin presence, no
        // feed, and the server-side toggles we cached are ours to throw away.
        internal static void Reset()
        {
            // No change event is raised anywhere in Reset, so listeners learn of the wipe only
            // when they next read or when a later setter fires.
            Present = false;
            ApiVersion = 0;
            PluginVersion = "";
            Ready = false;
            ServerAdmin = false;

            // The chained assignments set every toggle in the line to false.
            Enabled = Killswitch = Empower = Waves = Boss = Zones = Sieges = StatsOn = false;
            AnnWarn = AnnBanner = AnnDaily = AnnLogin = AnnShare = false;
            Subscribed = false;
            _killswitchUntil = 0f;

            ActiveEvents = Array.Empty<NyarEvent>();
            StatusLoaded = false;
            _waveWarn.Clear();

            Me = Array.Empty<NyarMeRow>();
            MeLoaded = false;

            Top = Array.Empty<NyarTopRow>();
            TopWindow = TopStat = "";
            TopPages = TopPage = 1;
            TopCount = 0;
            TopLoaded = false;

            Defs = Array.Empty<NyarDef>();
            DefsLoaded = false;

            ZoneList = Array.Empty<NyarZone>();
            ZonesLoaded = false;

            RegionList = Array.Empty<NyarRegion>();
            RegionsLoaded = false;
            Templates = Array.Empty<NyarTemplate>();
            TemplatesPillar = "";
            TemplatesLoaded = false;
            Pillars = Array.Empty<NyarPillar>();
            PillarsLoaded = false;

            KillswitchUnits = KillswitchEvents = 0;

            LastError = LastErrorCmd = "";
            LastResult = "";
            LastResultOk = false;
        }

        static void Fire(Action evt)
        {
            // An event with no subscribers is null and is skipped.
            if (evt == null) return;
            try
            {
                // Invoking a multicast delegate directly stops at the first handler that throws.
                // That exception is logged and swallowed here, so the remaining handlers for that
                // event are not called.
                evt();
            }
            catch (Exception e)
            {
                LogUtils.LogError($"NyarState event handler threw: {e}");
            }
        }

        // Empty csv markers arrive as "-", never as a missing field.
        internal static string[] SplitList(string v)
        {
            // Both empty and "-" yield an empty array. RemoveEmptyEntries turns "a,,b" into
            // ["a","b"], but entries are not trimmed, so "a, b" keeps " b".
            if (string.IsNullOrEmpty(v) || v == "-") return Array.Empty<string>();
            return v.Split(',', StringSplitOptions.RemoveEmptyEntries);
        }

        // Display name for an event id, whatever else the panel holds. Ids
        // are matched loosely. An unknown id falls back to its own text, and
        // an empty one says something generic rather than nothing.
        public static string NameOf(string id)
        {
            // Lookup order is active events first, then definitions. A match with an empty name is
            // skipped and the search goes on.
            if (string.IsNullOrEmpty(id) || id == "-") return "An event";
            foreach (var e in ActiveEvents)
                if (string.Equals(e.Id, id, StringComparison.OrdinalIgnoreCase) && e.Name.Length > 0)
                    return e.Name;
            foreach (var d in Defs)
                if (string.Equals(d.Id, id, StringComparison.OrdinalIgnoreCase) && d.Name.Length > 0)
                    return d.Name;
            // An id is meant to be read: "undead horde" over "undead_horde".
            return id.Replace('_', ' ').Replace('-', ' ');
        }

        // Only ids the plugin publishes in its status count as known.
        public static bool IsKnownEvent(string id)
        {
            // Definitions are not consulted, so a defined but inactive id returns false. Before
            // status loads, or after Reset, every id is unknown.
            foreach (var e in ActiveEvents)
                if (string.Equals(e.Id, id, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }
    }
}
