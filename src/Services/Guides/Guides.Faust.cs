/*
 * Builds the in-app help guide for the Faust server mod and appends it to the caller's list.
 * AddFaust creates one GuideBuilder and fills it section by section through lambdas that receive
 * section, detail, command and table builders. It then calls DefaultsNote and Build and adds the
 * result. Nothing is read or computed: every line is fixed text. The guide's facts about defaults,
 * gate order, refusal codes and command syntax must therefore be kept in step with the server mod
 * by hand. Several facts repeat across sections, such as the thirteen feature keys, default
 * numbers and the version string, and each copy needs the same edit.
 */
using System.Collections.Generic;
using static Garrivo.Services.Guides.CommandRef;

namespace Garrivo.Services.Guides;

internal static partial class Guides
{
    /// <summary>
    /// Adds exactly one guide to list and returns nothing. list is only touched in the final Add,
    /// so a null list fails only after the whole guide has been built.
    /// </summary>
    private static void AddFaust(List<Guide> list)
    {
        // The arguments, in order, are a lowercase key, a display title, a one-line summary, the
        // mod version the text describes, a GuideKind, and a one-element array repeating the key.
        // The version text is repeated in the Delivery paragraph and in the Delivery settings row,
        // so a version bump means editing all three places.
        var guide = new GuideBuilder(
            "faust",
            "Faust guide",
            "Server intel on castles, plots, players, bosses and activity, "
            + "gated feature by feature by the admin.",
            "Faust 0.16.5",
            GuideKind.FullMod,
            new[] { "faust" });

        // Only this section and the quickstart pass open: true; every later section passes open:
        // false. Each section takes an id string and a lambda that fills it through the section
        // builder s.
        guide.Section("what", open: true, s =>
        {
            // Four bullets frame the rest of the guide: what the mod answers, the split between
            // the server mod and the client UI, the admin-only default, and the admin tooling. The
            // admin-only claim here must agree with the default Access row in the config section.
            s.Bullets(
                "<b>Faust, Lord of Investigation</b> answers questions the "
                + "game client cannot: who owns a castle, which plots are "
                + "free, when a player was last online, where the "
                + "V Bloods are, who kills the most, and how busy the "
                + "server is.",
                "It is a <b>server-side</b> mod. Garrivo is the UI: the "
                + "<b>Faust</b> tab group sends Faust's queries and draws "
                + "the answers as tables, charts and maps.",
                "It is an admin oversight tool first. <b>Every feature "
                + "starts admin-only.</b> The server's admin decides, "
                + "feature by feature, what players may use and whether it "
                + "costs an item, has a cooldown, or needs an unlock.",
                "Admins also get runtime blocks and schedules, a live config "
                + "editor, player unlock grants and data management, all "
                + "from the <b>Admin:</b> tabs.");
        });

        // The quickstart is an ordered Steps list. It walks from detection to a first lookup, so
        // reordering the steps would tell a player to use a tab before the group is unlocked.
        guide.Section("quickstart", open: true, s =>
        {
            // The tab names quoted in these steps (Player Info, Castle Info, Open Plots, Server
            // Stats, Clans, Boss Status, Leaderboards) match the row names in the tabs section. A
            // renamed tab row needs the same rename here. The last step points readers to the
            // troubleshooting section by its title.
            s.Steps(
                "Join a server that runs Faust. The <b>Faust</b> tab group "
                + "unlocks once Garrivo's handshake gets a reply. If it stays "
                + "grey, press <b>Re-check now</b> in the Faust rail.",
                "Open any Faust tab and read the grey line under its intro. "
                + "It says <b>admin-only</b> or <b>open to players</b>, plus "
                + "any cost and cooldown. <b>(unavailable on this server)</b> "
                + "means the admin turned that feature off.",
                "Open <b>Player Info</b>, pick yourself in <b>Online player</b> "
                + "and press <b>Look up</b>. Your own play history is always "
                + "allowed, even when the feature is admin-only.",
                "If the admin opened castle features to players, open "
                + "<b>Castle Info</b> and press <b>Here</b> to see who owns "
                + "the territory you stand in. Try <b>Open Plots</b> → "
                + "<b>Find open plots</b> to find a free building spot.",
                "Explore the other tabs the grey line marks as open: "
                + "<b>Server Stats</b>, <b>Clans</b>, <b>Boss Status</b>, "
                + "<b>Leaderboards</b>.",
                "If a query is refused, the tab's result line says why "
                + "(admin-only, cost, cooldown, blocked, locked). See "
                + "<b>Troubleshooting</b>.");
            // This charging rule is stated three times: here, in the costs detail and in the cost
            // refusal bullet under troubleshooting. All three must change together if the charging
            // behaviour changes.
            s.Callout(CalloutKind.Note,
                "Some queries cost an item, the \"Faustian toll\". You are "
                + "only charged when the query returns a real answer, never "
                + "for an empty or not-found result.");
        });

        // Collapsed reference section made of nested Detail blocks, each with a title and its own
        // builder d. Later sections refer back to some of these titles by name.
        guide.Section("concepts", open: false, s =>
        {
            // The title spells out thirteen, and 13 appears again in the paragraph below and in
            // the admin defaults callout. The bullet list under it has exactly thirteen entries,
            // one per feature key, so adding or removing a feature means updating the count in
            // each place.
            s.Detail("The thirteen features and what each reveals", d =>
            {
                // The section-name pattern shown here is the same one used as the title of the
                // per-feature config detail near the end. Both describe the one cfg block each
                // feature gets.
                d.P("Faust gates 13 features. Each has a lowercase key used "
                    + "in admin commands and in the cfg section name ("
                    + C("[Faust.<key>]") + ").");
                // Each bullet follows the same shape: the lowercase key in bold, what it returns,
                // then "Tab:" and the tab name. heatmap and playerpositions both point at the
                // Player Positions tab. stats points at three tabs because it also gates the
                // oversight reports.
                d.Bullets(
                    "<b>castleinfo</b>: one territory: owner, clan, region, "
                    + "size, heart level, floors, decay state and time left, "
                    + "owner online and last online, total item count. Tab: "
                    + "Castle Info.",
                    "<b>plotavailability</b>: free territories without a "
                    + "heart, largest first, with region and map position. "
                    + "Tab: Open Plots.",
                    "<b>allcastles</b>: every territory on the map, claimed "
                    + "and open, in one table. Tab: All Plots.",
                    "<b>decaywatch</b>: claimed castles ordered by soonest "
                    + "decay. Sealed castles never decay and sort last. "
                    + "Tab: Decay Watch.",
                    "<b>castleresources</b>: the summed contents of every "
                    + "container in a castle, plus its prisoners (name, "
                    + "blood type, quality). Raid intel. Tab: Castle "
                    + "Resources.",
                    "<b>playerinfo</b>: a player's online state, last online, "
                    + "first seen, sessions, total playtime, logins per week, "
                    + "busiest hour and days idle. Your own info skips the "
                    + "access level and the unlock check (a cost, cooldown "
                    + "or block still applies). Tab: Player Info.",
                    "<b>playerpositions</b>: coordinates, territory and "
                    + "region of every online player. Tab: Player Positions.",
                    "<b>heatmap</b>: a density grid of where players spend "
                    + "time, server-wide or for one player. Needs collection "
                    + "turned on (" + C("[Faust.Heatmap] Enabled") + "). "
                    + "Tab: Player Positions.",
                    "<b>stats</b>: server statistics and charts (playtime, "
                    + "population, activity by hour and day, retention, "
                    + "regions, rosters). It also gates the admin oversight "
                    + "reports. Tabs: Server Stats, Player Info charts, "
                    + "Admin: Oversight.",
                    "<b>clans</b>: clanned versus solo players and each "
                    + "clan's roster: members, who is online, castles held, "
                    + "leader. Tab: Clans.",
                    "<b>bosses</b>: every V Blood: live in the world "
                    + "(position, region, HP, level), not spawned, or "
                    + "defeated. Tab: Boss Status.",
                    "<b>kills</b>: top killers (with their PvP kill count) "
                    + "and the most-defeated V Bloods, for today, this week "
                    + "or all time. Tab: Leaderboards.",
                    "<b>worldscan</b>: NPC units (blood type and quality, HP) "
                    + "and resource nodes across the whole map, filtered. "
                    + "Only whitelisted prefabs, and never V Bloods. "
                    + "Tab: World Map.");
            });
            // The three level names must match the values accepted by the access setting in the
            // set-names list and by the Access row in the per-feature config table.
            s.Detail("Access level: Off, AdminOnly, Players", d =>
            {
                // The refusal codes named here (disabled, noaccess) are the same codes the gate
                // steps and the troubleshooting titles use.
                d.Bullets(
                    "<b>Off</b>: the feature is switched off for everyone, "
                    + "admins included. Queries reply "
                    + C("code=disabled") + ".",
                    "<b>AdminOnly</b> (the default for all 13): only admins "
                    + "get answers. Players get " + C("code=noaccess")
                    + ".",
                    "<b>Players</b>: anyone may query it, subject to the "
                    + "other gates below.");
                // The access value is spelled Players in the command, but the matching button in
                // Garrivo is labelled Admins for AdminOnly. The button text and the enum value
                // differ.
                d.P("Change it with " + C(".faust admin set <feature> access=Players")
                    + " or the <b>Admin: Control</b> → <b>Adjust settings</b> "
                    + "buttons <b>Off</b> / <b>Admins</b> / <b>Players</b>. "
                    + "It applies at once.");
            });
            // Documents the order in which the gate checks a query. The first failing check
            // decides the reply code, so the order of the steps below carries meaning and is more
            // than layout.
            s.Detail("The gate: the order Faust checks things", d =>
            {
                d.P("Every query passes one gate before Faust gathers "
                    + "anything. The first check that fails refuses the "
                    + "query with a code:");
                // Ten ordered steps, one per check group, each naming its refusal code. Worked
                // trace: a player queries an AdminOnly feature that an admin has also blocked. The
                // block at step 2 fails before access at step 6, so the reply is blocked, not
                // noaccess. The code disabled appears twice, once for the master switch in step 1
                // and once for an Off feature in step 3.
                d.Steps(
                    "Faust ready (" + C("notready") + ") and the master "
                    + "switch " + C("[Faust] Enabled") + " ("
                    + C("disabled") + ").",
                    "An admin block or schedule (" + C("blocked") + ", "
                    + C("schedule") + ").",
                    "The feature's access is not Off (" + C("disabled")
                    + ").",
                    "The per-player anti-spam floor " + C("RateLimitSeconds")
                    + " (" + C("ratelimit") + ").",
                    "The unlock requirement (" + C("locked") + ").",
                    "The access level (" + C("noaccess") + ").",
                    "The PvP / PvE availability (" + C("pvp") + ").",
                    "The proximity requirement (" + C("notnear") + ").",
                    "The cooldown and the window / period allowance ("
                    + C("cooldown") + ", " + C("window") + ").",
                    "The item cost: the requester must carry it ("
                    + C("cost") + ").");
                // The checks listed as skipped map onto gate steps 5 to 10, the unlock through the
                // item cost. The rate limit at step 4 has its own exemption switch. Steps 1 to 3
                // are never skipped. The AdminsExempt row in the per-feature config table repeats
                // this same list of skipped checks.
                d.P("<b>Admin exemption.</b> With the feature's "
                    + "<b>AdminsExempt</b> on (default true), admins skip the "
                    + "unlock, access, PvP, proximity, cooldown, window and "
                    + "cost checks. With <b>RateLimitAdminsExempt</b> on "
                    + "(default true) they also skip the rate limit. Admins "
                    + "are <b>never</b> exempt from the master switch, an Off "
                    + "feature, or a block or schedule.");
            });
            // Both values default to 0, and the cost only applies when both are non-zero. For
            // example, CostItemGuid set with CostQuantity 0 is still free. The CostQuantity config
            // row states the same rule from the other side: it is ignored while CostItemGuid is 0.
            s.Detail("Costs: the Faustian toll", d =>
            {
                d.P("A feature can charge an item per query: "
                    + "<b>CostItemGuid</b> (the item's PrefabGUID) times "
                    + "<b>CostQuantity</b>. Both default to 0, which means "
                    + "free. The cost applies only when both are set.");
                // Carrying the item is checked up front as the last gate step, but the item is
                // only removed after a real result. A refused or not-found query therefore costs
                // nothing, which is the behaviour the quickstart callout promises.
                d.P("The gate first checks that you carry enough. The item is "
                    + "removed only after the query produced a real result, "
                    + "so a not-found lookup or a refused query costs "
                    + "nothing. Garrivo shows the price in each tab's grey "
                    + "line.");
                // This lookup command has its own entry in the admin diagnostics commands, which
                // gives the paging (20 per page) this line leaves out.
                d.P("Use " + C(".faust admin prefab <nameFragment>")
                    + " to find an item's PrefabGUID.");
            });
            s.Detail("Cooldowns, windows and periods", d =>
            {
                // Four related settings. 0 switches each one off: no cooldown, no period,
                // unlimited uses, no window. The names match the per-feature config rows and the
                // set aliases cooldown, period, maxuses and window.
                d.Bullets(
                    "<b>CooldownSeconds</b>: a per-player lockout after each "
                    + "successful use. 0 = none. Example: pay a cost, then "
                    + "wait 60 seconds.",
                    "<b>PeriodSeconds</b>: the allowance cycle (86400 = "
                    + "daily). 0 = no period; only the cooldown applies.",
                    "<b>MaxUsesPerPeriod</b>: how many uses (or window "
                    + "openings) a period allows. 0 = unlimited.",
                    "<b>WindowSeconds</b>: once used, the feature stays open "
                    + "this long and repeat uses inside the window are free "
                    + "and do not count. 0 = each use counts on its own.");
                // Worked example. 600 seconds is 10 minutes and 86400 seconds is 24 hours, so
                // MaxUsesPerPeriod 1 allows one window opening per day. The first use opens the
                // window, and repeats inside those 10 minutes are free and uncounted. A query
                // after the window closes, in the same period, replies code=window with the
                // seconds left until the period rolls over.
                d.P("Example: WindowSeconds 600, PeriodSeconds 86400, "
                    + "MaxUsesPerPeriod 1 gives one 10-minute window per day. "
                    + "Outside it the query replies " + C("code=window")
                    + " with the seconds until the period rolls over.");
                // Usage locks are kept in their own file under the mod's data folder. The wipe
                // command named here is the same one given in the rate-limit troubleshooting
                // bullet, and usage is one of the stores listed under data wipe.
                d.P("Usage is tracked per player and feature and survives a "
                    + "restart (" + C("BepInEx/config/Faust/feature_usage.json")
                    + "). " + C(".faust admin data wipe usage confirm")
                    + " clears every lock.");
            });
            s.Detail("PvP availability, unlocks and proximity", d =>
            {
                // Three independent gates, each with a default that leaves it off: Always, None,
                // and 0 for the prefab. The BossKill form embeds a V Blood PrefabGUID after the
                // colon. The grant-only status of AllBosses and AllQuests is repeated in the
                // Unlock config row. The default distance of 5 matches the RequireNearDistance
                // row.
                d.Bullets(
                    "<b>Availability</b>: <b>Always</b> (default), "
                    + "<b>PvEOnly</b> or <b>PvPOnly</b>, checked against the "
                    + "server's game mode. For example, make enemy-resource "
                    + "intel PvPOnly.",
                    "<b>Unlock</b>: a progression gate. <b>None</b> (default), "
                    + "<b>FinalBoss</b> (after defeating Dracula), or "
                    + C("BossKill:<vbloodGuid>") + " (after defeating that "
                    + "V Blood). <b>AllBosses</b> and <b>AllQuests</b> are "
                    + "accepted but not detected yet, so they act as "
                    + "grant-only. An admin grant ("
                    + C(".faust admin grant <player> <feature>")
                    + ") always unlocks.",
                    "<b>RequireNearPrefab</b> / <b>RequireNearDistance</b>: "
                    + "the player must stand within that many metres (default "
                    + "5) of a placed or world object with that PrefabGUID, "
                    + "such as an altar in a castle. 0 = no proximity "
                    + "requirement.");
                // A grant covers gate step 5 (the unlock) but not step 6 (the access level). This
                // is why the same point reappears in the grant command text and in the noaccess
                // troubleshooting entry.
                d.Callout(CalloutKind.Note,
                    "A grant overrides the unlock requirement only. It does "
                    + "not open an AdminOnly feature to a player. Set access "
                    + "to Players for that.");
            });
            s.Detail("Delivery: ServerMediated or Free", d =>
            {
                // The two Delivery values named here must match the values listed for the delivery
                // setting and the Delivery config row.
                d.P("Each feature has a <b>Delivery</b> setting. "
                    + "<b>ServerMediated</b> (default) routes the query "
                    + "through the gate so it can be limited, charged and "
                    + "audited. <b>Free</b> is meant for near-player data a "
                    + "client could read locally.");
                // States that the setting is currently inert and names the mod version that
                // statement applies to. The Delivery config row makes the same claim with the same
                // version, so both need revisiting once the server starts reading Delivery.
                d.P("In Faust 0.16.5 every query goes through the server gate "
                    + "whichever value is set; nothing reads Delivery yet. "
                    + "Garrivo's <b>Server</b> / <b>Free</b> buttons only "
                    + "change the stored value.");
            });
            s.Detail("Blocks, countdowns and schedules", d =>
            {
                // Blocks and schedules correspond to gate step 2, which admins are never exempt
                // from. They are stored in a file separate from usage locks, so wiping usage
                // leaves them in place.
                d.P("These are admin switches layered on top of the config. "
                    + "They apply to everyone, admins included, and survive a "
                    + "restart (" + C("BepInEx/config/Faust/feature_control.json")
                    + ").");
                // Three bullets: a block with or without a countdown, a daily schedule, and the
                // all key. Worked example of a wrapping window: with 22:00-02:00, a query at 23:30
                // or at 01:15 server local time is allowed, and one at 03:00 is refused with
                // code=schedule. The all rule and per-feature rules are stored apart, which is why
                // unblock all leaves a single-feature block in place.
                d.Bullets(
                    "<b>Block</b>: " + C(".faust admin block <feature> [minutes]")
                    + " closes a feature now. With minutes it reopens by "
                    + "itself (a countdown); without, it stays closed until "
                    + "unblocked.",
                    "<b>Schedule</b>: " + C(".faust admin schedule "
                    + "<feature> 18:00-22:00")
                    + " allows use only in that daily window, in <b>server "
                    + "local time</b>. A window may wrap past midnight "
                    + "(22:00-02:00).",
                    "Use <b>all</b> as the feature to block or schedule every "
                    + "feature at once. The <b>all</b> rule and each "
                    + "feature's own rule are separate: "
                    + C(".faust admin unblock all")
                    + " clears only the <b>all</b> block, not a block set on "
                    + "one feature.");
            });
            s.Detail("What Faust collects and where it is stored", d =>
            {
                // Most features read live world state only when queried. The collectors below are
                // the exceptions that keep history.
                d.P("Most features read the live world when asked and cost "
                    + "nothing while idle. A few collectors build history:");
                // Each collector is paired with its switch and default. These defaults must agree
                // with the Collection and Heatmap config rows and with the admin defaults callout.
                // Heat map is the only one listed as off.
                d.Bullets(
                    "<b>Sessions</b> (connect / disconnect) power playtime, "
                    + "frequency, busiest hour and most stats. Switch: "
                    + "<b>SessionTracking</b> (on).",
                    "<b>Concurrency samples</b> (online count at each connect "
                    + "/ disconnect) power population graphs. Switch: "
                    + "<b>ConcurrencySampling</b> (on).",
                    "<b>Kills</b> are tallied on each death and power the "
                    + "leaderboards. Switch: <b>KillTracking</b> (on).",
                    "<b>Heat map</b> samples every online player's position on "
                    + "a timer. Switch: " + C("[Faust.Heatmap] Enabled")
                    + " (<b>off</b>).",
                    "<b>Unlock progress</b> (V Blood defeats and admin "
                    + "grants) and <b>usage</b> locks (cooldowns, windows) "
                    + "are kept for the gate.");
                // Data sits under the config folder rather than the world save, so it survives a
                // world wipe. The namespace setting in the Collection config rows is the way to
                // start a separate dataset instead.
                d.P("Data lives in " + C("BepInEx/config/Faust/") + ", not "
                    + "in the world save, so it <b>survives a world wipe</b>. "
                    + "The same players return, so their history stays useful. "
                    + "Reset it on purpose with "
                    + C(".faust admin data wipe")
                    + ". History starts when Faust was installed, so \"new "
                    + "players\" means first seen by Faust.");
            });
            s.Detail("Server stats views", d =>
            {
                // Charts bucket by UTC hours and days. Blocks and schedules, by contrast, run on
                // server local time, so the same hour can read differently in the two places.
                d.P("All charts use <b>UTC</b> hours and days. Unless a label "
                    + "says avg, numbers are totals across all players.");
                // Each bullet name is a kind accepted by the stats API command. The kinds listed
                // there (playtime, concurrency, players, regions, hours, sessions, weekdays,
                // daily, newplayers, peak, pdaily, regiondaily, activegrid, population, recency)
                // match these bullets. The session timeline is the one view reached through a
                // separate sessions command. The range 1-90 matches the Days window on the Server
                // Stats tab.
                d.Bullets(
                    "<b>playtime</b>: leaderboard of total minutes per player.",
                    "<b>concurrency</b>: the stored online-count history.",
                    "<b>hours</b> / <b>weekdays</b> / <b>sessions</b>: "
                    + "playtime per hour of day, per weekday, and session-"
                    + "length spread, server-wide or for one player.",
                    "<b>daily</b>: distinct players and play-minutes per day "
                    + "(default 14 days, range 1-90).",
                    "<b>newplayers</b>: first-seen players per day (default 30 "
                    + "days), plus a roster of who joined.",
                    "<b>pdaily</b>: one player's playtime per day (default 90 "
                    + "days).",
                    "<b>population</b>: DAU / WAU / MAU, new versus returning, "
                    + "stickiness, and D1 / D7 / D30 retention.",
                    "<b>recency</b>: players active in 24 hours, 7 days, 30 "
                    + "days, or dormant.",
                    "<b>peak</b>: peak and 95th-percentile online count over a "
                    + "window (default 30 days).",
                    "<b>regions</b> / <b>regiondaily</b>: players and claimed "
                    + "castles per region, and castle fill per day. Faust "
                    + "samples regions once per UTC day from install, so the "
                    + "series grows forward.",
                    "<b>players</b> / <b>activegrid</b>: every tracked player "
                    + "with last seen, sessions, playtime and days idle; and "
                    + "the days each player was active.",
                    "<b>Session timeline</b>: when each player was actually "
                    + "online (default 14 days).");
            });
            s.Detail("Bosses: live, not spawned, defeated", d =>
            {
                // Live versus Not spawned depends on the MapLimit bound. Its default of 9000
                // appears again in the bosses config row, and its allowed range of 100-20000 in
                // the setglobal names list.
                d.P("Faust sees the whole map, so it reports bosses your "
                    + "client is too far away to load. <b>Live</b> means Faust "
                    + "found a placed boss within "
                    + C("[Faust.Bosses] MapLimit")
                    + " (default 9000 world units on both axes) and sends its "
                    + "position, region, HP and level. <b>Not spawned</b> means "
                    + "it found none (defeated, pooled or awaiting respawn).");
                // The advice to stay under about 10000 is repeated in the MapLimit config row and
                // in the world-map troubleshooting bullet.
                d.P("If a boss you know is alive reads Not spawned, raise "
                    + "MapLimit a little (keep it under about 10000) or run "
                    + C(".faust admin bossdiag <name>") + ".");
            });
            s.Detail("World scan: whitelist and filters", d =>
            {
                // The whitelist sub-commands named here (list, add, remove, seed, clear) match the
                // worldscan admin command entry. That entry adds that clearing the list leaves the
                // world map empty.
                d.P("The world scan returns only prefabs on an admin-curated "
                    + "whitelist. On first start Faust seeds it from the "
                    + "game's unit and resource-node catalog. Manage it with "
                    + C(".faust admin worldscan list|add|remove|seed|clear")
                    + ".");
                // The cache interval default of 10 with a minimum of 5, and the MaxResults default
                // of 10000, match the WorldScan config rows and the setglobal notes. The config
                // row adds that 0 lifts the cap.
                d.P("Scanning the map is heavy, so Faust caches the snapshot "
                    + "for " + C("ScanIntervalSeconds")
                    + " (default 10, minimum 5) and rescans only when someone "
                    + "asks after that. A broad result is capped at "
                    + C("MaxResults") + " (default 10000); the reply then "
                    + "says it was truncated.");
                // The spec is a single token, because the API command takes further positional
                // arguments such as the page after it. In the example, type=units,bloodqmin=90
                // asks for units only with blood quality at least 90.
                d.P("The filter is one token with no spaces, comma-separated: "
                    + C("type=units|nodes|all") + ", "
                    + C("id=<prefabGuid>") + ", "
                    + C("bloodtype=<guid>") + ", "
                    + C("bloodqmin=<0-100>") + ", "
                    + C("unittype=<n>") + ". Example: "
                    + C(".faust api worldscan type=units,bloodqmin=90") + ".");
            });
            s.Detail("Heat map", d =>
            {
                // SampleSeconds default 60 clamped to 30-300, CellSize 25 and RetentionDays 30
                // match the Heatmap config rows. At the defaults, one online player adds one
                // sample per minute, 60 per hour, each counted into a 25 by 25 world-unit cell.
                d.P("With collection on, Faust records every online player's "
                    + "position every "
                    + C("SampleSeconds") + " (default 60, 30-300) into "
                    + C("CellSize")
                    + " squares (default 25 world units). The all-time map is "
                    + "never pruned; per-day history for the Today / This "
                    + "week / This month windows is kept for "
                    + C("RetentionDays") + " (default 30).");
                // Grouping can only merge existing cells into coarser ones. A finer grid therefore
                // needs a smaller CellSize, and the CellSize config row asks for a heat map wipe
                // first so old and new resolutions don't mix.
                d.P("Garrivo's <b>Detail</b> button can only group cells "
                    + "coarser. For a finer map an admin lowers CellSize, "
                    + "after wiping the old heat data so resolutions don't "
                    + "mix.");
            });
        });

        guide.Section("tabs", open: false, s =>
        {
            // Tab availability on the client is separate from authority: greyed tabs are a display
            // choice, and the server gate still decides every answer.
            s.P("The Faust group appears only after the server answers "
                + C(".faust api version") + ". The Boss Status, "
                + "Leaderboards, World Map and Admin tabs are greyed for "
                + "non-admins (press <b>Re-check admin</b> after adminauth); "
                + "the server still decides who gets answers.");
            // Each tab row takes a tab name, a description of its controls, and the command text
            // shown for it. The command text is fixed prose listing alternatives with |, not
            // something these rows send.
            s.Tabs(t =>
            {
                // The here, nearest and index tokens listed for this tab are the same three tokens
                // the castleinfo API entry documents, with here as its default.
                t.Row("Castle Info",
                    "Owner, clan, region, size, decay and more for one "
                    + "territory. Press <b>Here</b>, <b>Nearest</b> (nearest "
                    + "castle heart), pick from the list, or type an index and "
                    + "press <b>Look up index</b>.",
                    ".faust api castleinfo here|nearest|<index>");
                t.Row("Open Plots",
                    "Free territories. Press <b>Find open plots</b>; cycle "
                    + "<b>Sort</b> and <b>Region</b> to filter.",
                    ".faust api plots");
                t.Row("All Plots",
                    "Every territory, claimed and open. Press <b>Load all "
                    + "plots</b>; <b>Claimed castles only</b> hides open "
                    + "plots.",
                    ".faust api castles");
                t.Row("Decay Watch",
                    "Claimed castles by soonest decay. Press <b>Refresh decay "
                    + "list</b>.",
                    ".faust api decay");
                // Castle Resources takes the same token set as Castle Info, and the resources API
                // entry says so by pointing to castleinfo.
                t.Row("Castle Resources",
                    "Summed container contents and prisoners of a castle. "
                    + "<b>Here</b>, <b>Nearest</b>, or <b>Scan index</b>.",
                    ".faust api resources here|nearest|<index>");
                // The chart buttons map onto the stats kinds hours, sessions, weekdays and pdaily,
                // which is why those four kinds appear in this row's command text after pinfo.
                t.Row("Player Info",
                    "A player's play history. Pick an online player or type a "
                    + "name or SteamID and press <b>Look up</b>. Chart "
                    + "buttons: <b>Activity by hour</b>, <b>Session lengths</b>, "
                    + "<b>By day of week</b>, <b>Daily / weekly trend</b>.",
                    ".faust api pinfo <player>; "
                    + ".faust api stats hours|sessions|weekdays|pdaily <player>");
                // Clan names arrive with underscores for spaces. The clanmembers API entry and the
                // troubleshooting bullet both repeat that the name must be typed exactly.
                t.Row("Clans",
                    "Clan versus solo split and per-clan rosters. Press "
                    + "<b>Refresh clans</b>; click a clan name (or type it) "
                    + "and press <b>View members</b>.",
                    ".faust api clans; .faust api clanmembers <clan>");
                // This one tab covers two features, playerpositions and heatmap, plus the
                // experimental showpositions admin command. That is why its command text joins
                // three commands.
                t.Row("Player Positions",
                    "Online players' positions (<b>Refresh positions</b>), the "
                    + "heat map (<b>Server heat map</b>, <b>This player's "
                    + "heat map</b>, <b>When:</b> window, <b>View:</b> heat "
                    + "map or players now), and the collapsed admin "
                    + "<b>Show players on map</b> controls.",
                    ".faust api positions; "
                    + ".faust api heatmap all|<player> <days>; "
                    + ".faust admin showpositions on|off|status");
                // The button list is longer than the set of stats kinds because some buttons use
                // the newplayers roster or the sessions timeline commands, both listed in the
                // command text. Days window 1-90 matches the range given in the stats views
                // detail.
                t.Row("Server Stats",
                    "Server-wide charts: <b>Playtime leaderboard</b>, "
                    + "<b>Concurrency</b>, <b>By hour of day</b>, <b>Session "
                    + "lengths</b>, <b>New players</b>, <b>New vs returning</b>, "
                    + "<b>Daily activity</b>, <b>By day of week</b>, "
                    + "<b>By week</b>, <b>Population health</b>, <b>Player "
                    + "recency</b>, <b>Peak concurrency</b>, <b>By "
                    + "region</b>, <b>Region over time</b>, <b>Player "
                    + "roster</b>, <b>Active-days grid</b>, <b>Session "
                    + "timeline</b>. <b>Days window</b> (1-90) bounds the time "
                    + "views; <b>Refresh data</b> re-runs the current one.",
                    ".faust api stats <kind> ...; "
                    + ".faust api newplayers roster; .faust api sessions timeline all");
                // The two admin buttons correspond to the bossdiag command and the bossmaplimit
                // global setting in the command text.
                t.Row("Boss Status",
                    "The V Blood board. <b>Refresh boss board</b>, "
                    + "<b>Show:</b> filter, <b>Look up boss</b>, and "
                    + "<b>+ Track</b> on a row to pin it to the boss tracker "
                    + "overlay (<b>Show / hide overlay</b>). Admin buttons: "
                    + "<b>Diagnose detection (admin)</b>, <b>Set limit "
                    + "(admin)</b>.",
                    ".faust api bosses; .faust api boss <name|guid>; "
                    + ".faust admin bossdiag; .faust admin setglobal bossmaplimit=<n>");
                // The three windows map onto the days argument of the kills and bosskills
                // commands, where 0 means all time.
                t.Row("Leaderboards",
                    "Top killers and most-defeated V Bloods. Cycle the window "
                    + "(today / this week / all time), then <b>Refresh "
                    + "killers</b> or <b>Refresh boss defeats</b>.",
                    ".faust api kills <days>; .faust api bosskills <days>");
                t.Row("World Map",
                    "Units and resource nodes on an X / Z map. Choose "
                    + "<b>Type</b>, <b>Category</b> and <b>Type (sub)</b>, "
                    + "then <b>Scan world</b>. The map underlay can be "
                    + "captured from the game and calibrated.",
                    ".faust api worldscan <spec>");
                // Settings is the only row with a null command, because its options are local to
                // Garrivo.
                t.Row("Settings",
                    "Garrivo-only display options: <b>Diagnostics</b> logging, "
                    + "decay <b>Format</b>, chart width and color, heat-map "
                    + "colors and detail, and the Faust tab group's "
                    + "availability (Auto / On / Off). Sends nothing.",
                    null);
                // The command text lists every admin sub-command this tab can send, joined with |.
                // Adding a button that sends a new admin command means extending this list.
                t.Row("Admin: Control",
                    "Pick a feature, then <b>Block</b> / <b>Unblock</b>, "
                    + "<b>Set schedule</b> / <b>Clear schedule</b>, "
                    + "<b>Status</b>; <b>Adjust settings</b> quick buttons "
                    + "(access, PvP, delivery, admins exempt, cost, cooldown, "
                    + "limit, proximity, unlock); the live config editor and "
                    + "<b>Global settings</b>; the world-scan whitelist; and "
                    + "data management (<b>Data status</b>, <b>Prune "
                    + "activity</b>, <b>Preview wipe</b>, <b>Wipe - "
                    + "CONFIRM</b>).",
                    ".faust admin block|unblock|schedule|status|set|get|"
                    + "resetcfg|setglobal|getglobal|worldscan|prefab; "
                    + ".faust admin data ...");
                // Grant and Revoke here are the same commands as in the admin unlocks detail, and
                // Show unlocks runs the unlocks command.
                t.Row("Admin: Access",
                    "Pick a player and a feature, then <b>Grant</b>, "
                    + "<b>Revoke</b> or <b>Show unlocks</b>.",
                    ".faust admin grant|revoke <player> <feature>; "
                    + ".faust admin unlocks <player>");
                // This row is gated by the stats feature rather than a feature of its own,
                // matching the stats bullet in the feature list and the access and usage API
                // entries.
                t.Row("Admin: Oversight",
                    "Per-feature access, price, grants and qualifiers "
                    + "(<b>Refresh access</b>), and usage, payers, items "
                    + "spent and cooldown denials over a window (<b>Refresh "
                    + "usage</b>, default 7 days). Gated by the <b>stats</b> "
                    + "feature.",
                    ".faust api access; .faust api usage <days>");
            });
            // Explains why admin results land in chat while player tabs show results in place:
            // admin buttons send visible chat commands and player tabs send silent queries.
            s.P("Admin tab buttons send visible chat commands, so Faust's "
                + "reply appears in chat. Player tabs send silent queries and "
                + "show the answer in the tab.");
        });

        guide.Section("player", open: false, s =>
        {
            // A command group whose entries take a command key, the usage line, and a description.
            // Player marks these as usable by anyone, unlike the Admin entries later.
            s.Commands("Help", c =>
            {
                // The four help topics listed for faust help (players, castles, server, admin) are
                // part of the described syntax.
                c.Player("faust", ".faust",
                    "Prints a short overview of Faust and the plugin version.");
                c.Player("faust help", ".faust help [topic]",
                    "The help menu. Topic is one of: players, castles, "
                    + "server, admin. With no topic it lists the topics.");
            });
            // Replies to api commands are machine lines tagged [FAUST:...], which Garrivo parses.
            // Typed by hand they show raw.
            s.P("Every intel query is a " + C(".faust api ...")
                + " command. Garrivo's tabs send them for you and turn the "
                + "replies into tables. You can type them in chat, but the "
                + "replies are raw machine lines ("
                + C("[FAUST:castle] ...") + "). The full list is in "
                + "<b>Admin guide</b> → <b>Machine API (Garrivo uses these)"
                + "</b>.");
            // This closing note restates the admin-only default, so it has to change if the
            // default Access ever changes.
            s.Callout(CalloutKind.Note,
                "Whether a query answers you depends on the server's settings "
                + "for that feature: by default every feature is admin-only.");
        });

        guide.Section("admin", open: false, s =>
        {
            // Admin status comes from the game's own adminlist plus adminauth. Re-check admin
            // refreshes Garrivo's view after authing.
            s.P("<b>Getting admin.</b> Faust's admin commands need V Rising "
                + "admin. Your SteamID must be in the server's adminlist; then "
                + "open the console (F1) and type <b>adminauth</b>. In "
                + "Garrivo, press <b>Re-check admin</b> on any greyed admin "
                + "tab.");
            // A summary of defaults spread across the config section: AdminOnly access, zero cost,
            // zero cooldown, AdminsExempt true, Heatmap and MapMarkers off, and the three
            // collectors on. Any change to those rows needs the same change here.
            s.Callout(CalloutKind.OffByDefault,
                "Out of the box: all 13 features are <b>AdminOnly</b>, free, "
                + "with no cooldown, and admins are exempt. Heat-map "
                + "collection (" + C("[Faust.Heatmap] Enabled")
                + ") and native map markers (" + C("[Faust.MapMarkers] "
                + "Enabled") + ") are off. Sessions, concurrency and kill "
                + "tracking are on.");
            // The same thirteen keys in the same order as the bullet list in the per-feature
            // config detail. The all keyword is accepted only by block, unblock, schedule and
            // status.
            s.P("Feature keys for " + Arg("feature") + ": playerpositions, "
                + "castleinfo, playerinfo, plotavailability, castleresources, "
                + "stats, allcastles, decaywatch, clans, heatmap, bosses, "
                + "kills, worldscan. Block, unblock, schedule and status also "
                + "accept <b>all</b>.");

            s.Detail("Runtime control: blocks, countdowns, schedules", d =>
            {
                // Four runtime-control commands. They act on the block and schedule store
                // described in the concepts section, not on the cfg file.
                d.Commands("Runtime control", c =>
                {
                    // A minutes value of 0 is treated the same as giving none: the block stays
                    // until unblocked. Any positive value makes it a countdown.
                    c.Admin("faust admin block", ".faust admin block "
                        + "<feature> [minutes]",
                        "Closes a feature (or all) now for everyone, admins "
                        + "included. With minutes it reopens by itself; 0 or "
                        + "none = until unblocked.");
                    c.Admin("faust admin unblock", ".faust admin unblock "
                        + "<feature>",
                        "Clears a block or countdown on that key. unblock all "
                        + "clears only the all block, not per-feature blocks.");
                    // The window uses the same HH:MM-HH:MM form as the concepts example. The word
                    // clear in place of a window removes the schedule, as the troubleshooting
                    // entry also shows.
                    c.Admin("faust admin schedule", ".faust admin schedule "
                        + "<feature> <window>",
                        "Window is HH:MM-HH:MM in 24-hour server local time "
                        + "(for example 18:00-22:00), or clear to remove it. "
                        + "Outside the window queries reply code=schedule.");
                    // With no feature argument, status reports the all rule and every feature,
                    // which is how an admin tells an all block from a per-feature one.
                    c.Admin("faust admin status", ".faust admin status "
                        + "[feature]",
                        "Shows the effective state (open, BLOCKED with minutes "
                        + "left, schedule) for one feature, or for all and "
                        + "every feature.");
                });
            });

            s.Detail("Live config editor", d =>
            {
                // Changes made in game are saved to jalnonix.Faust.cfg and apply immediately. Hand
                // edits need a restart, as the config section says.
                d.P("Change any Faust setting in game. A change applies at "
                    + "once and is saved to " + C("BepInEx/config/"
                    + "jalnonix.Faust.cfg") + "; no restart.");
                // Config editor commands. Only resetcfg is marked Destructive in this group,
                // because it is the only one that discards stored values.
                d.Commands("Config editor", c =>
                {
                    // Pairs are split on commas and each is applied separately, so one bad pair
                    // does not stop the others. For example, access=Players,cooldown=abc would
                    // apply the access change and list the cooldown pair as Rejected.
                    c.Admin("faust admin set", ".faust admin set "
                        + "<feature> <spec>",
                        "Sets one or more of a feature's settings. Spec is "
                        + "setting=value pairs joined by commas with <b>no "
                        + "spaces</b>, for example access=Players,cooldown=60. "
                        + "Each pair is applied on its own; a bad pair is "
                        + "listed as Rejected and the rest still apply.");
                    // Also adds an extra example line under the preceding entry. The costitem and
                    // costqty names it uses are aliases from the setting-names list.
                    c.Also("e.g. .faust admin set castleinfo "
                        + "access=Players,costitem=<prefabGuid>,costqty=5");
                    c.Admin("faust admin get", ".faust admin get <feature> "
                        + "[setting]",
                        "Lists a feature's current settings, or one setting "
                        + "with its valid values.");
                    c.Admin("faust admin setglobal", ".faust admin setglobal "
                        + "<spec>",
                        "Sets one or more global settings, same pair format, "
                        + "for example ratelimit=5,heatmapenabled=on.");
                    c.Admin("faust admin getglobal", ".faust admin getglobal "
                        + "[setting]",
                        "Lists the global settings, or one with its valid "
                        + "values.");
                    // Without a setting name, resetcfg resets every setting of the target. The
                    // chained Destructive call marks the entry, as it does for data clear and data
                    // wipe.
                    c.Admin("faust admin resetcfg", ".faust admin resetcfg "
                        + "<target> [setting]",
                        "Target is a feature key or global. Resets that one "
                        + "setting, or <b>every</b> setting of the target, to "
                        + "the default. Your custom values are lost; re-enter "
                        + "them to undo.").Destructive();
                });
                d.Detail("Setting names for set (per feature)", e =>
                {
                    // Each bullet gives the set name, its aliases, the accepted values, and the
                    // cfg key in parentheses. The cfg keys must match the per-feature config rows,
                    // and the short names match the parenthesised hints in those rows.
                    e.Bullets(
                        "<b>access</b>: Off | AdminOnly | Players. (cfg "
                        + "Access)",
                        "<b>delivery</b>: ServerMediated | Free. (cfg "
                        + "Delivery)",
                        "<b>costitem</b> (also costguid, costitemguid): item "
                        + "PrefabGUID, 0 = free. (cfg CostItemGuid)",
                        "<b>costqty</b> (also costquantity): 0 or more. (cfg "
                        + "CostQuantity)",
                        "<b>cooldown</b> (also cooldownseconds, cd): seconds, "
                        + "0 or more. (cfg CooldownSeconds)",
                        "<b>adminsexempt</b> (also exempt): on | off. (cfg "
                        + "AdminsExempt)",
                        "<b>availability</b> (also pvp): Always | PvEOnly | "
                        + "PvPOnly. (cfg Availability)",
                        "<b>window</b> (also windowseconds): seconds. (cfg "
                        + "WindowSeconds)",
                        "<b>period</b> (also periodseconds): seconds, 86400 = "
                        + "daily. (cfg PeriodSeconds)",
                        "<b>maxuses</b> (also maxusesperperiod, max): 0 = "
                        + "unlimited. (cfg MaxUsesPerPeriod)",
                        "<b>unlock</b>: None | FinalBoss | "
                        + C("BossKill:<guid>") + " | AllBosses | "
                        + "AllQuests. (cfg Unlock)",
                        "<b>nearprefab</b> (also requirenearprefab, near): "
                        + "PrefabGUID, 0 = off. (cfg RequireNearPrefab)",
                        "<b>neardist</b> (also requireneardistance, dist): "
                        + "metres. (cfg RequireNearDistance)");
                });
                d.Detail("Setting names for setglobal", e =>
                {
                    // Maps each setglobal name to its cfg section and key. Ranges given here
                    // (heatmapsample 30-300, heatmapcellsize 1 or more, worldscaninterval 5 or
                    // more, bossmaplimit 100-20000) repeat the limits in the config rows.
                    e.Bullets(
                        "<b>enabled</b>: [Faust] Enabled.  <b>audit</b>: "
                        + "AuditQueries.  <b>verbose</b>: [Diagnostics] "
                        + "VerboseLogging.",
                        "<b>ratelimit</b>: RateLimitSeconds.  "
                        + "<b>ratelimitexempt</b>: RateLimitAdminsExempt.",
                        "<b>resetsteamids</b>: [Faust.Data] ResetSteamIds "
                        + "(text; empty, \"\" or - clears it).",
                        "<b>sessiontracking</b>, <b>concurrencysampling</b>, "
                        + "<b>maxconcurrencypoints</b>, <b>sessionretentiondays"
                        + "</b>, <b>datanamespace</b>: the [Faust.Collection] "
                        + "settings of the same names.",
                        "<b>heatmapenabled</b>, <b>heatmapsample</b> (30-300), "
                        + "<b>heatmapcellsize</b> (1 or more), "
                        + "<b>heatmapmaxcells</b>, <b>heatmapretentiondays"
                        + "</b>: [Faust.Heatmap].",
                        "<b>mapmarkersenabled</b>, <b>mapmarkerprefab</b>: "
                        + "[Faust.MapMarkers].",
                        "<b>worldscaninterval</b> (5 or more), "
                        + "<b>worldscanmaxresults</b>: [Faust.WorldScan].",
                        "<b>bossmaplimit</b> (100-20000): [Faust.Bosses] "
                        + "MapLimit.");
                    // KillTracking has no setglobal name, which matches its restart tag in the
                    // Collection config rows.
                    e.P("On / off values accept on, off, true, false, 1, 0, "
                        + "yes, no. Enum values ignore case. KillTracking is "
                        + "not in the editor: change it in the cfg file and "
                        + "restart.");
                    // Follows from the comma rule: resetsteamids=A,B is split into the pair
                    // resetsteamids=A and a second piece B. That second piece is not a
                    // setting=value pair, so only one ID is stored.
                    e.Callout(CalloutKind.Warning,
                        "Because commas separate pairs, setglobal can store "
                        + "only <b>one</b> SteamID in resetsteamids. For "
                        + "several, edit " + C("ResetSteamIds")
                        + " in the cfg file and restart.");
                });
            });

            s.Detail("Player unlocks and grants", d =>
            {
                d.Commands("Unlocks", c =>
                {
                    // Restates that a grant lifts only the unlock requirement. The access level
                    // must still be Players for a non-admin to get answers.
                    c.Admin("faust admin grant", ".faust admin grant "
                        + "<player> <feature>",
                        "Unlocks a feature for one player, overriding its "
                        + "Unlock requirement. It does not bypass the access "
                        + "level.");
                    c.Admin("faust admin revoke", ".faust admin revoke "
                        + "<player> <feature>",
                        "Removes that grant.");
                    // Shows recorded V Blood defeats as well as grants, the two sources the unlock
                    // gate reads.
                    c.Admin("faust admin unlocks", ".faust admin unlocks "
                        + "<player>",
                        "Shows the player's recorded V Blood defeats and "
                        + "granted features.");
                });
            });

            s.Detail("Collected data: status, prune, wipe", d =>
            {
                // Limits what the data commands can change to the mod's own record files. This is
                // the basis for the later advice that wiping unlocks on a fresh world is harmless
                // to the world itself.
                d.P("These touch only Faust's own records. The world, "
                    + "castles, characters, inventories, levels and in-game "
                    + "V Blood progress are never changed.");
                d.Commands("Data", c =>
                {
                    // data status is not affected by the ResetSteamIds lock described below, so
                    // any admin can inspect the footprint before a wipe.
                    c.Admin("faust admin data status", ".faust admin data "
                        + "status",
                        "Footprint: namespace, size on disk, retention, record "
                        + "counts and oldest record, collection switches, "
                        + "unlocks, usage locks, kills, world-scan whitelist "
                        + "and heat-map cells.");
                    // Only the activity store is trimmed, and only records older than the given
                    // days. For example, clear 30 keeps the last 30 days of sessions and
                    // concurrency samples, so playtime totals shrink to that window.
                    c.Admin("faust admin data clear", ".faust admin data "
                        + "clear <days>",
                        "Deletes activity (sessions and concurrency samples) "
                        + "older than that many days. Playtime and charts "
                        + "shrink to the kept window. Cannot be undone.")
                        .Destructive();
                    // Without the confirm word the command only previews. The Admin: Control tab
                    // exposes this as separate Preview wipe and Wipe - CONFIRM buttons.
                    c.Admin("faust admin data wipe", ".faust admin data "
                        + "wipe <store> [confirm]",
                        "Store is activity, unlocks, usage, heatmap, kills or "
                        + "all. Without confirm it only previews what would "
                        + "be erased. With confirm it erases the store "
                        + "permanently.").Destructive();
                });
                // Each store name accepted by data wipe, with what it holds. Usage also feeds the
                // oversight tally, so wiping it empties the usage report as well as every lock.
                d.Bullets(
                    "<b>activity</b>: sessions, concurrency points, region "
                    + "samples and names (playtime and charts reset).",
                    "<b>unlocks</b>: every player's recorded V Blood defeats "
                    + "and grants, so progression gates start over.",
                    "<b>usage</b>: every cooldown and window lock, plus the "
                    + "usage tally behind Admin: Oversight.",
                    "<b>heatmap</b>: all heat-map cells.  <b>kills</b>: the "
                    + "kill and boss-defeat tallies.  <b>all</b>: every store "
                    + "above.");
                d.Callout(CalloutKind.Warning,
                    "Clear and wipe cannot be undone. On a fresh world most "
                    + "admins wipe <b>unlocks</b> and keep <b>activity</b>.");
                // The lock restricts only clear and wipe. An empty value means any admin may run
                // them. The setglobal comma warning limits this list to one ID when set in game.
                d.Callout(CalloutKind.AdminOnly,
                    "<b>ResetSteamIds lock.</b> If " + C("[Faust.Data] "
                    + "ResetSteamIds") + " lists SteamIDs, only those admins "
                    + "may run clear and wipe. Other admins keep every other "
                    + "command, including data status. Empty (default) = any "
                    + "admin.");
            });

            s.Detail("Native map markers (experimental)", d =>
            {
                // Map markers are opt-in through their own Enabled switch, separate from the heat
                // map. The crash warning here is repeated in the MapMarkers config row.
                d.Callout(CalloutKind.Experimental,
                    "This makes the server attach real map icons to players. A "
                    + "wrong icon prefab can crash the server in a way Faust "
                    + "cannot catch. Test on a test server first. It needs "
                    + C("[Faust.MapMarkers] Enabled") + " = true.");
                d.Commands("Map markers", c =>
                {
                    // On applies to players online now and to later joins while it stays on. The
                    // optional minutes auto-off is checked at connect time, so it takes effect on
                    // the first connect after the minutes have passed.
                    c.Admin("faust admin showpositions", ".faust admin "
                        + "showpositions [mode] [minutes]",
                        "Mode is on, off or status (default status). On pins an icon on every online player, and on players who join while it is on; minutes sets an auto-off, checked when a player connects.");
                });
                // The same default marker prefab number appears in the MarkerPrefabGuid config row
                // and must match it.
                d.P("The default icon (" + C("MarkerPrefabGuid") + " "
                    + "-892362184, MapIcon_Player) is visible to allies, not "
                    + "admin-only.");
            });

            s.Detail("World scan whitelist and diagnostics", d =>
            {
                d.Commands("World scan and lookup", c =>
                {
                    // Modes list, add, remove, seed and clear manage the whitelist from the world
                    // scan detail. Clear leaves the scan returning nothing until add or seed
                    // refills it.
                    c.Admin("faust admin worldscan", ".faust admin worldscan "
                        + "<mode> [arg]",
                        "Mode: list [page], add " + Arg("prefabGuid")
                        + ", remove " + Arg("prefabGuid")
                        + ", seed (refill from the catalog), clear (empties "
                        + "it; the world map then shows nothing until you add "
                        + "or seed).");
                    c.Admin("faust admin worldscandiag",
                        ".faust admin worldscandiag <fragment>",
                        "Shows how prefabs whose name contains the fragment "
                        + "are classified (unit or node, entity category).");
                    // Accepts either a number or a name fragment and pages name matches 20 at a
                    // time. Its output feeds the PrefabGUID-valued settings for cost, unlock and
                    // proximity.
                    c.Admin("faust admin prefab", ".faust admin prefab "
                        + "<query> [page]",
                        "Looks up a PrefabGUID by number, or lists prefabs "
                        + "whose name contains the text, 20 per page. Use it "
                        + "for costs, unlocks and proximity objects.");
                    // With no filter it dumps all V Bloods. This is the fallback suggested
                    // wherever a live boss reads Not spawned.
                    c.Admin("faust admin bossdiag", ".faust admin bossdiag "
                        + "[filter]",
                        "Dumps V Blood entity positions and state, for one "
                        + "boss by name or GUID or for all. Helps when a live "
                        + "boss reads Not spawned.");
                });
            });

            s.Detail("Machine API (Garrivo uses these)", d =>
            {
                // Every API entry ends with its gating feature key in parentheses. version and
                // ping say Not gated. days of 0 means all time only where an entry says so.
                d.P("Garrivo's tabs send these silently and parse the "
                    + C("[FAUST:...]") + " replies. Each is gated by the "
                    + "feature in brackets. " + Arg("page") + " pages a long "
                    + "list; " + Arg("days") + " 0 means all time where "
                    + "noted.");
                d.Commands("Machine API", c =>
                {
                    // The handshake reply is what unlocks the Faust tab group in the client, as
                    // stated in the quickstart and the first troubleshooting entry.
                    c.Player("faust api version", ".faust api version",
                        "Handshake: API version, plugin version, ready flag, "
                        + "and each feature's access and cost as seen by you. "
                        + "Not gated.");
                    c.Player("faust api ping", ".faust api ping",
                        "Round-trip probe. Not gated.");
                    // here is the default token and nearest means the nearest castle heart. Any
                    // other token is read as a territory index.
                    c.Player("faust api castleinfo", ".faust api castleinfo "
                        + "[token]",
                        "One territory. Token is here (default), nearest "
                        + "(nearest castle heart) or a territory index. "
                        + "(castleinfo)");
                    c.Player("faust api plots", ".faust api plots [page]",
                        "Free plots, largest first. (plotavailability)");
                    c.Player("faust api castles", ".faust api castles [page]",
                        "Every territory, claimed and open. (allcastles)");
                    c.Player("faust api decay", ".faust api decay [page]",
                        "Claimed castles by soonest decay. (decaywatch)");
                    c.Player("faust api resources", ".faust api resources "
                        + "[token] [page]",
                        "Summed container contents and prisoners of a castle; "
                        + "token as for castleinfo. (castleresources)");
                    // Looking yourself up skips the access and unlock gates only. Cost, cooldown
                    // and blocks still apply, as the playerinfo feature bullet says.
                    c.Player("faust api pinfo", ".faust api pinfo "
                        + "<nameOrId>",
                        "One player's info by name or SteamID. Your own skips "
                        + "access and unlock. (playerinfo)");
                    c.Player("faust api positions", ".faust api positions "
                        + "[page]",
                        "Online players' positions and region. "
                        + "(playerpositions)");
                    // Positional order is target, then days, then page. A page therefore cannot be
                    // given without the days before it.
                    c.Player("faust api heatmap", ".faust api heatmap "
                        + "[target] [days] [page]",
                        "Density grid. Target all (default) or a name or "
                        + "SteamID; days 0 = all time. (heatmap)");
                    // Each group after the semicolons lists kinds sharing one argument shape, for
                    // example pdaily needs a player then optional days. All kinds here are gated
                    // by stats.
                    c.Player("faust api stats", ".faust api stats <kind> "
                        + "[arg] [arg2]",
                        "Kind: playtime, concurrency, players, regions [page]; "
                        + "hours, sessions, weekdays [player]; daily, "
                        + "newplayers, peak [days]; pdaily " + Arg("player")
                        + " [days]; regiondaily, activegrid [days] [page]; "
                        + "population, recency. (stats)");
                    // newplayers and sessions each take a sub-command that must be the single word
                    // named (roster, timeline), with defaults of 30 and 14 days within 1-90.
                    c.Player("faust api newplayers", ".faust api newplayers "
                        + "[sub] [days] [page]",
                        "Sub must be roster: who first joined in the window "
                        + "(default 30, 1-90 days). (stats)");
                    c.Player("faust api sessions", ".faust api sessions "
                        + "[sub] [target] [days] [page]",
                        "Sub must be timeline: session intervals for all or "
                        + "one player (default 14, 1-90 days). (stats)");
                    // access and usage report on the gate itself, and both are gated by stats like
                    // the other oversight views.
                    c.Player("faust api access", ".faust api access [page]",
                        "Per-feature access, gates, price and grants. "
                        + "(stats)");
                    c.Player("faust api usage", ".faust api usage [days] "
                        + "[page]",
                        "Per-feature uses, payers, items spent and cooldown "
                        + "denials (default 7 days). (stats)");
                    c.Player("faust api clans", ".faust api clans [page]",
                        "Clan composition and rosters. (clans)");
                    // Clan names with spaces must be typed with underscores, matching the clans
                    // tab row and the troubleshooting bullet.
                    c.Player("faust api clanmembers", ".faust api clanmembers "
                        + "<clanName> [page]",
                        "One clan's members. Spaces in clan names arrive as "
                        + "underscores; type it exactly. (clans)");
                    c.Player("faust api bosses", ".faust api bosses [page]",
                        "The V Blood status board. (bosses)");
                    c.Player("faust api boss", ".faust api boss "
                        + "<nameOrGuid>",
                        "One V Blood by name or PrefabGUID. (bosses)");
                    c.Player("faust api kills", ".faust api kills [days] "
                        + "[page]",
                        "Top killers; days 0 = all time. (kills)");
                    c.Player("faust api bosskills", ".faust api bosskills "
                        + "[days] [page]",
                        "V Blood defeat counts; days 0 = all time. (kills)");
                    // Points to the world scan filter detail for the spec grammar. The default
                    // spec is all.
                    c.Player("faust api worldscan", ".faust api worldscan "
                        + "[spec] [page]",
                        "Filtered units and resource nodes; spec as in How it "
                        + "works → World scan, default all. (worldscan)");
                });
            });
        });

        guide.Section("config", open: false, s =>
        {
            // The cfg path and the data folder are both under BepInEx/config but in different
            // places: one file versus a folder of data files.
            s.P("Faust's settings live in <b>BepInEx/config/"
                + "jalnonix.Faust.cfg</b> on the server. Its data files live "
                + "in " + C("BepInEx/config/Faust/") + ".");
            // Defines the live tag used in the last column of every settings row. The other tag
            // used, restart, marks settings the in-game editor cannot change.
            s.P("<b>live</b> = changes made in game with "
                + C(".faust admin setglobal") + " or "
                + C(".faust admin set") + " apply at once and are saved to "
                + "the file. A hand edit of the cfg file always needs a "
                + "server restart.");

            // Each settings table takes a heading, the cfg file path, and a lambda adding rows.
            // Each row is cfg section, key, default, description with the setglobal name in
            // parentheses, and live or restart.
            s.Settings("Master switch and anti-spam", "BepInEx/config/"
                + "jalnonix.Faust.cfg",
                t =>
                {
                    // False here refuses admins too, matching gate step 1 where admins are never
                    // exempt.
                    t.Row("Faust", "Enabled", "true",
                        "Master switch. False refuses every query with "
                        + "code=disabled, for admins too. (in game: enabled)",
                        "live");
                    t.Row("Faust", "AuditQueries", "true",
                        "Logs who ran which query and whether they were "
                        + "charged, in the server log. (audit)", "live");
                    // Applies across all features, not per feature. A value of 5 means a second
                    // query of any kind within 5 seconds replies ratelimit. Paged reads count as
                    // queries, hence the advice to keep admins exempt.
                    t.Row("Faust", "RateLimitSeconds", "0",
                        "Minimum seconds a player must wait between any two "
                        + "Faust queries, across all features. 0 = off. Also "
                        + "throttles paged reads, so keep admins exempt. "
                        + "Refusals reply code=ratelimit. (ratelimit)", "live");
                    t.Row("Faust", "RateLimitAdminsExempt", "true",
                        "Admins skip RateLimitSeconds, so Garrivo's admin tabs "
                        + "are not throttled. (ratelimitexempt)", "live");
                    // Comma-separated in the cfg file, but only one ID can be stored through
                    // setglobal, as the warning in the setglobal names detail explains.
                    t.Row("Faust.Data", "ResetSteamIds", "(empty)",
                        "Comma-separated SteamIDs of the admins allowed to run "
                        + "data clear and data wipe. Empty = any admin. "
                        + "(resetsteamids; setglobal can store only one ID)",
                        "live");
                    t.Row("Diagnostics", "VerboseLogging", "false",
                        "Detailed per-query log lines. Useful when testing, "
                        + "noisy in production. (verbose)", "live");
                });

            s.Detail("[Faust.Collection]: background history", d =>
            {
                d.Settings("Collection", "BepInEx/config/jalnonix.Faust.cfg",
                    t =>
                    {
                        // When off, the playtime figures read -1, the value the troubleshooting
                        // bullet tells users to look for.
                        t.Row("Faust.Collection", "SessionTracking", "true",
                            "Records connects and disconnects. Off: playtime, "
                            + "sessions, frequency, busiest hour and the "
                            + "playtime leaderboard report -1 (not tracked) "
                            + "and nothing is written. (sessiontracking)",
                            "live");
                        t.Row("Faust.Collection", "ConcurrencySampling",
                            "true",
                            "Records the online count at each connect and "
                            + "disconnect, for population graphs. Independent "
                            + "of SessionTracking. (concurrencysampling)",
                            "live");
                        // Tagged restart rather than live because KillTracking has no setglobal
                        // name. It is the only collection switch described as not in the editor.
                        t.Row("Faust.Collection", "KillTracking", "true",
                            "Tallies kills and V Blood defeats per UTC day for "
                            + "the Leaderboards tab. Off: nothing recorded and "
                            + "the leaderboards are empty. Not in the in-game "
                            + "editor.", "restart");
                        // Trimming keeps the newest points. A value of 0 disables sampling
                        // outright, a second way to stop it besides ConcurrencySampling.
                        t.Row("Faust.Collection", "MaxConcurrencyPoints",
                            "4000",
                            "Most concurrency samples kept; the oldest are "
                            + "trimmed. 0 disables sampling. "
                            + "(maxconcurrencypoints)", "live");
                        // Applied at load and on each connect, so a lowered value takes effect on
                        // the next connect. For example, 90 drops sessions older than 90 days, and
                        // it also bounds the kill tally.
                        t.Row("Faust.Collection", "SessionRetentionDays", "0",
                            "Deletes session records older than this many "
                            + "days, checked at load and on each connect. 0 = "
                            + "keep forever. Also bounds the kill tally. For a "
                            + "one-off trim use data clear. "
                            + "(sessionretentiondays)", "live");
                        // Changing the namespace redirects the data folder to a subfolder and
                        // leaves the old data on disk. It needs a restart, which is why it is
                        // tagged restart even though setglobal accepts it.
                        t.Row("Faust.Collection", "DataNamespace", "(empty)",
                            "Stores data in " + C("BepInEx/config/Faust/"
                            + "<name>/") + " instead of the shared folder. "
                            + "Empty = one dataset that survives world wipes. "
                            + "A new name starts a fresh dataset; the old one "
                            + "stays on disk. Set it before first start, or "
                            + "restart after changing it. (datanamespace)",
                            "restart");
                    });
            });

            s.Detail("[Faust.Heatmap]: position heat map", d =>
            {
                d.Settings("Heat map", "BepInEx/config/jalnonix.Faust.cfg", t =>
                {
                    // The only timer-driven collector, so it defaults to off, unlike the
                    // event-driven collectors above.
                    t.Row("Faust.Heatmap", "Enabled", "false",
                        "Turns on heat-map collection: every online player's "
                        + "position is sampled on a timer. The only "
                        + "timer-driven collector, so it is opt-in. "
                        + "(heatmapenabled)", "live");
                    // Values outside 30-300 are clamped. For example, 10 becomes 30 and 600
                    // becomes 300.
                    t.Row("Faust.Heatmap", "SampleSeconds", "60",
                        "Seconds between samples, clamped to 30-300. Lower = "
                        + "finer timing, more disk. (heatmapsample)", "live");
                    // Changing the size while old cells exist would mix resolutions, hence the
                    // wipe-first rule also given in the heat map detail.
                    t.Row("Faust.Heatmap", "CellSize", "25",
                        "Grid cell size in world units. Smaller = sharper, "
                        + "heavier. Fixed once data exists: wipe the heat map "
                        + "before changing it. (heatmapcellsize)", "live");
                    // The cap counts player-and-cell entries and applies separately to the
                    // all-time and per-day grids. Once full, new cells are dropped while existing
                    // ones keep counting.
                    t.Row("Faust.Heatmap", "MaxCells", "250000",
                        "Most (player, cell) entries kept, for the all-time "
                        + "and per-day grids each. When full, existing cells "
                        + "keep counting but no new ones are added. 0 = "
                        + "unlimited (not advised). (heatmapmaxcells)", "live");
                    // Prunes only the per-day history behind Today, This week and This month. The
                    // all-time grid is never pruned, and 0 keeps every day.
                    t.Row("Faust.Heatmap", "RetentionDays", "30",
                        "UTC days of per-day history kept for the windowed "
                        + "views. The all-time map is never pruned. 0 = keep "
                        + "all days. (heatmapretentiondays)", "live");
                });
            });

            s.Detail("[Faust.WorldScan], [Faust.Bosses], [Faust.MapMarkers]", d =>
            {
                d.Settings("Scans and markers", "BepInEx/config/"
                    + "jalnonix.Faust.cfg",
                    t =>
                    {
                        // Minimum 5, the same floor as the worldscaninterval note in the setglobal
                        // names list.
                        t.Row("Faust.WorldScan", "ScanIntervalSeconds", "10",
                            "How long a world-scan snapshot is reused before "
                            + "the next query rescans, minimum 5. Raise it on a "
                            + "busy server. (worldscaninterval)", "live");
                        // 0 removes both the per-query cap and the internal snapshot cap. The
                        // truncated flag in a reply comes from this limit.
                        t.Row("Faust.WorldScan", "MaxResults", "10000",
                            "Most assets one world-scan query returns after "
                            + "filtering; a capped reply says truncated. 0 = "
                            + "unlimited, which also lifts the internal "
                            + "snapshot cap. (worldscanmaxresults)", "live");
                        // The allowed range of 100-20000 is wider than the advised ceiling of
                        // about 10000 stated in the description.
                        t.Row("Faust.Bosses", "MapLimit", "9000",
                            "World units on both axes within which a placed "
                            + "V Blood counts as Live. Raise it only if a live "
                            + "boss reads Not spawned, and keep it under about "
                            + "10000. (bossmaplimit, 100-20000)", "live");
                        // Must be true before showpositions does anything. Otherwise it reports
                        // disabled, as the troubleshooting bullet notes.
                        t.Row("Faust.MapMarkers", "Enabled", "false",
                            "Experimental. Allows .faust admin showpositions to "
                            + "attach native map icons to players. Can crash "
                            + "the server; test first. (mapmarkersenabled)",
                            "live");
                        // Only read while Enabled is true. The default number must match the one
                        // in the map markers detail.
                        t.Row("Faust.MapMarkers", "MarkerPrefabGuid",
                            "-892362184",
                            "The map-icon prefab attached per player (default "
                            + "MapIcon_Player, visible to allies). Ignored "
                            + "unless Enabled. (mapmarkerprefab)", "live");
                    });
            });

            // The same section-name pattern as the feature-list paragraph. Every feature gets one
            // such block with identical keys and defaults.
            s.Detail(C("[Faust.<feature>]") + ": the per-feature block", d =>
            {
                d.P("Faust writes one block per feature, named "
                    + C("[Faust.<feature>]") + " with the lowercase key, "
                    + "for example " + C("[Faust.castleinfo]") + ". Every "
                    + "block has the same settings and the same defaults:");
                // The list order matches the admin section's key list, and its count of thirteen
                // matches the concepts list. Access and Delivery defaults here must match the
                // first two rows below.
                d.Bullets(
                    "playerpositions, castleinfo, playerinfo, "
                    + "plotavailability, castleresources, stats, allcastles, "
                    + "decaywatch, clans, heatmap, bosses, kills, worldscan: "
                    + "all default to Access <b>AdminOnly</b> and Delivery "
                    + "<b>ServerMediated</b>.");
                // The section column uses a placeholder, Faust.<Feature>, because these rows stand
                // for every per-feature block at once. Each row's parenthesised name matches the
                // set aliases list.
                d.Settings("Per-feature settings", "BepInEx/config/"
                    + "jalnonix.Faust.cfg",
                    t =>
                    {
                        // Off blocks admins too because it is gate step 3. AdminOnly is the
                        // default that every access note in the guide relies on.
                        t.Row("Faust.<Feature>", "Access", "AdminOnly",
                            "Off | AdminOnly | Players. Who may run this "
                            + "feature's queries. Off blocks admins too. "
                            + "(set: access)", "live");
                        t.Row("Faust.<Feature>", "Delivery", "ServerMediated",
                            "ServerMediated | Free. Stored but not acted on in "
                            + "Faust 0.16.5; every query is server-gated. "
                            + "(delivery)", "live");
                        t.Row("Faust.<Feature>", "CostItemGuid", "0",
                            "Item PrefabGUID charged per query. 0 = free. "
                            + "(costitem)", "live");
                        t.Row("Faust.<Feature>", "CostQuantity", "0",
                            "How many of that item per query. Ignored when "
                            + "CostItemGuid is 0. (costqty)", "live");
                        t.Row("Faust.<Feature>", "CooldownSeconds", "0",
                            "Per-player lockout after each successful use. 0 = "
                            + "none. (cooldown)", "live");
                        // The list of skipped checks must match the admin exemption paragraph in
                        // the gate detail.
                        t.Row("Faust.<Feature>", "AdminsExempt", "true",
                            "Admins skip this feature's unlock, access, PvP, "
                            + "proximity, cooldown, window and cost checks. "
                            + "(adminsexempt)", "live");
                        t.Row("Faust.<Feature>", "Availability", "Always",
                            "Always | PvEOnly | PvPOnly, against the server's "
                            + "game mode. (availability)", "live");
                        t.Row("Faust.<Feature>", "WindowSeconds", "0",
                            "Once used, the feature stays open this long and "
                            + "repeat uses are free. 0 = no window. (window)",
                            "live");
                        t.Row("Faust.<Feature>", "PeriodSeconds", "0",
                            "Allowance cycle in seconds, for example 86400 = "
                            + "daily. 0 = no period. (period)", "live");
                        // Worked example: PeriodSeconds 86400 with MaxUsesPerPeriod 3 and no
                        // window allows three uses a day. The fourth is refused until the period
                        // rolls over.
                        t.Row("Faust.<Feature>", "MaxUsesPerPeriod", "0",
                            "Uses or window openings per period; then locked "
                            + "until the period rolls over. 0 = unlimited. "
                            + "(maxuses)", "live");
                        // AllBosses and AllQuests are marked grant-only here, matching the unlock
                        // bullet in the concepts section.
                        t.Row("Faust.<Feature>", "Unlock", "None",
                            "None | FinalBoss | " + C("BossKill:<vbloodGuid>")
                            + " | AllBosses | AllQuests (the last two are "
                            + "grant-only for now). (unlock)", "live");
                        t.Row("Faust.<Feature>", "RequireNearPrefab", "0",
                            "PrefabGUID of a placed or world object the player "
                            + "must stand near. 0 = no requirement. "
                            + "(nearprefab)", "live");
                        // Default 5 metres, matching the proximity bullet. Only read when
                        // RequireNearPrefab is non-zero.
                        t.Row("Faust.<Feature>", "RequireNearDistance", "5",
                            "Metres from that object. Ignored when "
                            + "RequireNearPrefab is 0. (neardist)", "live");
                    });
            });
        });

        guide.Section("trouble", open: false, s =>
        {
            // Each troubleshooting Detail is titled with the message or symptom a user sees. The
            // refusal-code entries quote the code name so users can match the reply line.
            s.Detail("The Faust tabs are greyed or missing", d =>
            {
                // FaustAvailability lives in the client's own cfg, not the server's. It keeps the
                // Auto / On / Off choice made on the Settings tab.
                d.Bullets(
                    "Garrivo shows the group only after "
                    + C(".faust api version") + " gets a reply. Press "
                    + "<b>Re-check now</b> in the Faust rail, for example "
                    + "after switching servers.",
                    "If the server has no Faust, the rail says <b>Faust not "
                    + "detected</b>. <b>Force-enable tabs</b> shows them for "
                    + "this session, but they can only load data from a real "
                    + "Faust.",
                    "Faust → <b>Settings</b> → <b>Faust tab group</b> sets "
                    + "Auto / On / Off; FaustAvailability in "
                    + "jalnonix.Garrivo.cfg keeps it.");
            });
            s.Detail("The admin tabs are greyed", d =>
            {
                d.P("You are not authed as admin. Run <b>adminauth</b> in "
                    + "the F1 console, then press <b>Re-check admin</b> on "
                    + "the tab.");
            });
            s.Detail("\"This feature is turned off on this server\" "
                + "(code=disabled)", d =>
            {
                // code=disabled has two causes, matching gate steps 1 and 3, so two fixes are
                // given. Setting access back to AdminOnly lifts an Off feature for admins only.
                d.P("The master switch is off or the feature's access is Off. "
                    + "Admin fix: " + C(".faust admin setglobal enabled=on")
                    + " or " + C(".faust admin set <feature> access=AdminOnly")
                    + ".");
            });
            s.Detail("\"Access denied - this query is admin-only\" "
                + "(code=noaccess)", d =>
            {
                // Opening a feature to players needs access=Players. A grant cannot do it, as the
                // grant command and the concepts callout both say.
                d.P("The feature is AdminOnly, the default for all features. "
                    + "Admin fix: " + C(".faust admin set <feature> "
                    + "access=Players") + ". A grant does not open an "
                    + "AdminOnly feature.");
            });
            s.Detail("Rate limit, cooldown or allowance spent", d =>
            {
                // Three separate locks map to gate steps 4 and 9. Only the usage wipe clears
                // cooldowns and windows; the rate limit needs no wipe, only waiting.
                d.Bullets(
                    "<b>code=ratelimit</b>: you queried again within "
                    + "RateLimitSeconds. Wait the seconds shown.",
                    "<b>code=cooldown</b>: this feature's cooldown is running. "
                    + "<b>code=window</b>: the period's uses are spent; it "
                    + "resets when the period rolls over.",
                    "Admin: " + C(".faust admin data wipe usage confirm")
                    + " clears every player's locks.");
            });
            s.Detail("Blocked or outside its hours", d =>
            {
                // Both codes come from gate step 2, which admins are never exempt from, so admins
                // see them too.
                d.P("<b>code=blocked</b> or <b>code=schedule</b> come from an "
                    + "admin block or schedule and apply to admins too. Check "
                    + "with " + C(".faust admin status") + ", then "
                    + C(".faust admin unblock <feature>") + " or "
                    + C(".faust admin schedule <feature> clear") + ". "
                    + "Unblocking all does not clear a block set on one "
                    + "feature.");
            });
            s.Detail("Locked, cost, PvP or proximity refusals", d =>
            {
                // One bullet per refusal code from gate steps 5, 7, 8 and 10, each with the action
                // that clears it.
                d.Bullets(
                    "<b>code=locked</b>: defeat the required V Blood or "
                    + "Dracula, or ask an admin to " + C(".faust admin grant "
                    + "<player> <feature>") + ".",
                    "<b>code=cost</b>: carry the item and quantity shown. You "
                    + "are charged only for a real answer.",
                    "<b>code=pvp</b>: the feature is set PvEOnly or PvPOnly "
                    + "and this server is the other mode.",
                    "<b>code=notnear</b>: stand within the distance shown of "
                    + "the required object.");
            });
            s.Detail("No reply, or \"Faust is still initializing\"", d =>
            {
                // Covers gate step 1's notready code and the case where no reply arrives at all,
                // which no code can explain.
                d.Bullets(
                    "<b>code=notready</b>: the server is still loading. Try "
                    + "again shortly.",
                    "A tab times out with no reply: the server's Faust may be "
                    + "older than the endpoint (the tab says which version it "
                    + "needs). Check the plugin version in Faust → "
                    + "Settings → <b>Connection & state</b>.",
                    "Turn on Faust → Settings → <b>Diagnostics</b> and "
                    + "read LogOutput.log for the [Faust] trace.");
            });
            s.Detail("Empty heat map, leaderboards or stats", d =>
            {
                // Each empty view traces back to a collector switch: the heat map is off by
                // default, and kill and session history count only from when tracking was on.
                d.Bullets(
                    "<b>Heat map</b>: collection is off by default. Admin: "
                    + C(".faust admin setglobal heatmapenabled=on") + ", "
                    + "then wait for samples.",
                    "<b>Leaderboards</b>: need KillTracking on, and count only "
                    + "kills since it was on.",
                    "<b>Playtime shows -1</b>: SessionTracking is off. History "
                    + "starts when Faust was installed.");
            });
            s.Detail("World map or boss board looks wrong", d =>
            {
                // Maps each world-map or boss-board symptom to the setting or command from the
                // scan and bosses config rows that addresses it.
                d.Bullets(
                    "<b>No resource nodes</b>: they are not whitelisted. Admin: "
                    + "<b>Seed defaults</b> on Admin: Control, or "
                    + C(".faust admin worldscan seed") + ".",
                    "<b>Results cut short</b>: the reply was truncated at "
                    + "MaxResults. Narrow the filter or raise "
                    + "worldscanmaxresults.",
                    "<b>A live boss reads Not spawned</b>: raise bossmaplimit a "
                    + "little (under about 10000) or run "
                    + C(".faust admin bossdiag <name>") + ".");
            });
            s.Detail("Admin commands refused or rejected", d =>
            {
                // The Rejected message comes from a pair not in setting=value form. The example
                // shows the expected no-space, comma-joined spec.
                d.Bullets(
                    "<b>\"Rejected: ... use setting=value\"</b>: set and "
                    + "setglobal take pairs with no spaces, comma-separated: "
                    + C(".faust admin set stats access=Players,cooldown=30")
                    + ".",
                    "<b>\"not authorized to clear/reset Faust data\"</b>: "
                    + "[Faust.Data] ResetSteamIds"
                    + " limits clear and wipe to listed SteamIDs.",
                    "<b>Show on map says disabled</b>: "
                    + C("[Faust.MapMarkers] Enabled") + " is false. Read the "
                    + "experimental warning first.",
                    "<b>Clan members not found</b>: type the clan name "
                    + "exactly, with underscores for spaces, or click it in "
                    + "the roster.");
            });
        });

        // Called once all sections are added and before Build, with null as its only argument.
        guide.DefaultsNote(null);
        // Build is called once, and the builder is not touched afterwards. The built guide is the
        // single item this method appends to list.
        list.Add(guide.Build());
    }
}
