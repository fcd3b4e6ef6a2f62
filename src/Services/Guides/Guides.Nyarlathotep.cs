/*
 * Builds one help page for a server events mod as structured data and appends it to the caller's
 * guide list. AddNyarlathotep creates a single GuideBuilder and adds sections through Section
 * calls. Each section's lambda chains paragraphs, bullets, steps, callouts, command rows and
 * settings tables onto the builder. It then adds a closing defaults note and calls Build. The
 * builder is the only state the sections share, and the Section calls run top to bottom in the
 * order written. Most ranges, defaults and command names are plain text repeated across sections,
 * so changing one figure usually means finding and editing its copies elsewhere in this method.
 */
using System.Collections.Generic;
using static Garrivo.Services.Guides.CommandRef;

namespace Garrivo.Services.Guides;

internal static partial class Guides
{
    /// <summary>
    /// Appends exactly one built Guide to the list it is given and touches nothing else. It reads
    /// no configuration and validates none of the figures it writes, so every range and default on
    /// the page is only what these literals say. If list is null, the failure comes only at the
    /// final list.Add, after the whole page has been built. The same lowercase id string is passed
    /// both as the first GuideBuilder argument and as the only entry of the trailing array.
    /// </summary>
    private static void AddNyarlathotep(List<Guide> list)
    {
        // The version label here also appears inside later strings: the api version line, the
        // reserved [Announcements] rows and the test-build note. Bump them together, or the page
        // will contradict itself about which release it describes.
        var g = new GuideBuilder("nyarlathotep", "Nyarlathotep guide",
            "Server events for V Rising: empowered factions, spawn waves, revenge squads and undead hordes, for players and admins.",
            "Nyarlathotep 0.14.0", GuideKind.FullMod, new[] { "nyarlathotep" });

        // The second Section argument is true for this section and for quickstart, and false for
        // every later one. The bullets promise that every event type starts off. The OffByDefault
        // callout in the admin section and the false pillar defaults in the config tables must
        // keep saying the same, or the page contradicts itself.
        g.Section("what", true, s =>
        {
            // The second bullet names the same event kinds that later get their own Detail blocks
            // in the concepts section: empowerment, spawn waves, revenge, apocalypse, infestation
            // and horde march. A new kind added here needs a matching block there. The status
            // command shown in the last bullet is also quoted in the quick start and in the player
            // command rows.
            s.Bullets(
                $"Nyarlathotep runs <b>world events</b>. A trigger starts an event, the event runs for a set time, and everything it spawned is removed after it ends.",
                "Events can <b>empower a faction</b> (stronger NPCs for a while), send <b>waves of enemies</b> at a spot, a region or a player, start a <b>revenge</b> hunt on one player, or unleash <b>undead hordes</b>: an apocalypse, an infestation that spreads with every kill, or a horde march on a destination.",
                "It is a <b>server-side</b> mod. Garrivo is the client panel: live event board, notifications, and the admin tools.",
                "The server's admin decides everything. Every event type starts <b>off</b>, and no event runs until an admin enables it.",
                $"Players need no commands. Fight what appears. Type {C(".nyar status")} to see what is running.");
        });

        // The notice names in the third step (Event begins / ends, Wave warnings, Wave arrived,
        // Kill switch, Login summary) are the toggles described for the Settings tab. The 30
        // seconds in the last step is the GraceSeconds default from the [Limits] table. The early
        // end on defeated waves is the same rule stated under wave lists as "all waves defeated".
        g.Section("quickstart", true, s =>
        {
            // The six steps follow the order a new player goes through: pick the group, read Live
            // Events, choose notices, check status in chat, fight, then see the cleanup and
            // scoreboard. The Callout is chained onto the value Steps returns, so it sits after
            // the steps inside the same section and points admins to the admin section.
            s.Steps(
                "Open Garrivo's panel and pick the <b>Nyarlathotep</b> group. If it is greyed, see Troubleshooting.",
                "Open <b>Live Events</b> and press <b>Refresh</b>. It lists the running events, their time left and wave countdowns. The <b>Regions</b> card shows which map regions have an event.",
                "Open <b>Settings</b> (in the Nyarlathotep group) and choose your on-screen notices: <b>Event begins / ends</b>, <b>Wave warnings</b>, <b>Wave arrived</b>, <b>Kill switch</b> and <b>Login summary</b>. Press <b>Test</b> to see one.",
                $"In chat, type {C(".nyar status")} at any time. It lists each running event and its minutes left, or \"No active events.\"",
                $"When an event starts, its enemies appear near players or in its regions. Many hunt the nearest player. Kill them. Some events end early when every wave is defeated.",
                $"When an event ends, its leftover enemies disappear after 30 seconds by default. A scoreboard line in chat may name the top players.")
             .Callout(CalloutKind.Note, "Admins: read the <b>Admin guide</b> section. Nothing runs until you switch a pillar on and enable an event.");
        });

        // The concepts section is a sequence of separate s.Detail statements, each taking a title
        // and a lambda that fills that block. There are fifteen blocks, from events and triggers
        // through announcements. Nothing links them except the shared s. The order of the
        // statements is the reading order, so the basic ideas come before the event types that
        // depend on them.
        g.Section("concepts", false, s =>
        {
            // The five pillar names here (empowerment, spawns, boss, zones, sieges) match the
            // names accepted by the pillar command. They also match, one to one, the five
            // [Pillars] keys FactionEmpowerment, EventSpawns, BossReinforcements, DefendedZones
            // and SiegeWaves in the config table. Only the first two have event types, which is
            // why the last bullet and the Planned callouts single out the other three.
            s.Detail("Events, triggers and pillars", d =>
            {
                // Worked cap example: with the default MaxConcurrentEvents of 3 and three events
                // already running, a fourth start is skipped. The event list then reports that
                // event as full (cap). The [Limits] row gives the same default and a 1-10 range,
                // so both places must change together.
                d.P("Every feature is an <b>event</b>. An event has a trigger (what starts it), optional conditions (what can hold it back), an action (what it does), a duration, and optional announcement text.")
                 .P("Each event belongs to one <b>pillar</b>: empowerment, spawns, boss, zones or sieges. An event runs only while its pillar is switched on, and while the master switch [General] Enabled is true.")
                 .Bullets(
                    "<b>Empowerment</b>: buffs every NPC of chosen factions for the event's time.",
                    "<b>Spawns</b>: spawn waves, revenge squads and the undead hordes (apocalypse, infestation, horde march).",
                    "<b>Boss</b>, <b>zones</b> and <b>sieges</b>: switches exist, but these pillars have no event types yet. See the Planned callouts in the Admin guide.")
                 .P("At most 3 events run at once by default ([Limits] MaxConcurrentEvents). A start past that cap is skipped.")
                 .P($"Event definitions live in BepInEx/config/Nyarlathotep/events.json on the server. Admins edit them in chat, in Garrivo, or in the file.");
            });

            // The eight trigger names appear here in the same order and spelling as the values
            // trigger.type accepts in the fields list. The figures must agree with that list:
            // playerCooldownMinutes defaults to 30 within 0-1440, and FactionKills takes 3-500
            // kills within 10-3600 seconds. Under Revenge the window narrows to 60-3600.
            s.Detail("Triggers: what starts an event", d =>
            {
                // Interval's 5-1440 minutes is 5 minutes to 24 hours. The same range is quoted for
                // trigger.minMinutes and maxMinutes in the fields list.
                d.Bullets(
                    $"<b>Manual</b>: only an admin's {C(".nyar event start <id>")}.",
                    $"<b>Schedule</b>: chosen days (Sun to Sat) and times (HH:mm), server-local time.",
                    $"<b>GameTime</b>: at nightfall or at daybreak.",
                    $"<b>VBloodKilled</b>: when any V Blood dies, or one of up to 20 named ones.",
                    $"<b>Interval</b>: again a random 5-1440 minutes after its last run ended (minMinutes to maxMinutes). The next start survives a restart; downtime is not replayed.",
                    $"<b>RegionEntered</b>: when a player walks into one of its regions. The same player can start it again after playerCooldownMinutes (default 30).",
                    $"<b>FactionKills</b>: when one player kills a number of NPCs (3-500) of up to 5 factions within a window (10-3600 s). With shared on, all players' kills count together.",
                    $"<b>Revenge</b>: a faction hunts one player who killed too many of its NPCs. See Revenge below.")
                 .P("An event started by a player's action (region, kills, revenge) is aimed at that player: its waves around a player spawn near them first.");
            });

            // This block states that an admin start ignores conditions. The event start command
            // row says the same in other words ("Conditions are skipped"). 10080 minutes is 7 ×
            // 1440, so the cooldown range runs up to seven days. Window example: 22:00 to 02:00
            // crosses midnight and covers four hours, while 08:00 to 08:00 counts as all day.
            s.Detail("Conditions", d =>
            {
                // Only minPlayers, cooldownMinutes and chancePercent are listed as settable in
                // chat under Basics. window and mode appear nowhere in the fields list, so by this
                // page they can only be changed in events.json. Example: chancePercent 25 gives a
                // trigger a one-in-four chance to start the event, and 100 makes every trigger a
                // start, subject to the other conditions.
                d.P("Conditions hold back <b>automatic</b> starts only. An admin's start ignores them.")
                 .Bullets(
                    "minPlayers: players online, 0-100.",
                    "cooldownMinutes: minutes after the last run, 0-10080.",
                    "chancePercent: the chance it starts when triggered, 1-100.",
                    "window: a from-to time of day (HH:mm). It may cross midnight; from equal to to means all day.",
                    "mode: any, pve or pvp server.");
            });

            // The five-faction limit matches action.factions (1-5) and the Empower action keys.
            // The roughly 15-second catch-up for newly loaded NPCs and the
            // one-empowerment-per-faction rule are stated only here. includeVBloods is named both
            // here and in the Empower action keys, so a rename must touch both places.
            s.Detail("Faction empowerment", d =>
            {
                // The 1.0-3.0 multiplier range matches the stats fields and the Empower action
                // keys. The file rule adds that at least one stat must be above 1.0, since an
                // all-1.0 buff would change nothing.
                d.P("Every NPC of up to 5 factions gets a buff for the event's time: a Blood Moon for the NPCs. Physical power, spell power, max health, attack speed and move speed each take a multiplier from 1.0 to 3.0.")
                 .Bullets(
                    "The buff is a timed effect. It expires on its own, even if the mod is removed mid-event.",
                    "NPCs that respawn or load in during the event are buffed within about 15 seconds.",
                    "Players' servants, traders, Bloodcraft familiars and the mod's own units are never buffed. V Bloods only when includeVBloods is true.",
                    "One empowerment per faction runs at a time.",
                    "Player, trader, critter, prisoner and ignored factions cannot be empowered.");
            });

            // Beyond the location bounds, these figures recur under action.modifiers and
            // action.behaviour: level 1-120, shift -5 to +5, multipliers 0.5-3.0, hunt range 10-60
            // m. Fan-out example: "3 100" puts one group near each of three players who stand at
            // least 100 m apart. Together the three groups still count against the per-wave and
            // tracked-unit caps, so spreading a wave never raises its total.
            s.Detail("Spawn waves", d =>
            {
                // The AroundPlayer bounds (10-60 m minimum, 15-80 m maximum) reappear in the
                // location field. There, min must also be below max, and the Rules paragraph
                // requires the hunt range to be at least the maximum.
                d.P("Waves of chosen units appear at a spot: up to 10 unit types, up to 10 waves, a set interval between waves.")
                 .Bullets(
                    "<b>Location</b>: a Point on the map, around the admin (Admin, manual starts only), around a random player (AroundPlayer, 10-60 m minimum, 15-80 m maximum), or spread over the event's regions (Region).",
                    "Units land on walkable ground. A spawn point in water or against a wall moves to the nearest walkable spot.",
                    "<b>No wave spawns in claimed castle territory</b> unless the event sets allowTerritory.",
                    "A player in castle territory or in PvP combat is never picked by AroundPlayer and never hunted.",
                    "<b>Modifiers</b>: a fixed level (1-120) or a level shift (-5 to +5), and multipliers for max health, power, move speed and attack speed (0.5-3.0).",
                    "<b>Hunt</b>: every 5 seconds, each unit is set on the nearest players (up to 5) within 10-60 m.",
                    "<b>Loot</b>: units drop loot only when the event sets it.",
                    "<b>Chance</b>: each copy of a unit joins its wave with a chance from 0.05 to 1.0.",
                    "<b>Fan-out</b>: one group near each of up to 2-10 players standing 50-500 m apart. All groups together still obey the caps.",
                    "A warned wave can still be skipped (no eligible player, a castle at the centre, or every chance rolled no unit).");
                // GraceSeconds is given here as 30 s. The same 30 seconds appears in the quick
                // start and as the default in the [Limits] table, and the range there is 0-600. A
                // changed default has to be edited in all three places.
                d.P("After the event ends, its units stay for [Limits] GraceSeconds (30 s), then are removed a few at a time. Each unit also carries a timer, so none is left behind, even across a restart.");
            });

            // Ranking example: a player with 12 kills and 2 deaths ranks above one with 12 kills
            // and 5 deaths, because a tie on kills goes to fewer deaths. Timing example: with
            // afterSeconds 120 and whenCleared true, a wave cleared after 50 seconds brings the
            // next wave at 50 seconds, since the earlier condition wins. The Rules paragraph
            // requires winner to have scoreboard.
            s.Detail("Wave lists, swarms and the scoreboard", d =>
            {
                // Worked growth example: with addUnits 2 and addLevels 1, wave 3 adds (3-1)×2 = 4
                // units to each count and (3-1)×1 = 2 levels. Wave 1 always adds nothing, because
                // n-1 is 0.
                d.Bullets(
                    "<b>Wave list</b>: up to 10 waves, each with its own units. A later wave starts afterSeconds (10-3600) after the one before, or when the one before is cleared (whenCleared), whichever comes first. A wave with neither waits for a clear.",
                    "When the last wave is cleared and every wave was fought, the event ends at once (\"all waves defeated\").",
                    $"<b>Scoreboard</b>: counts each kill of the event's units by a player (a familiar's or summon's kill counts for its player) and each player they kill. At the natural end, after all waves are defeated, or on {C(".nyar event stop")}, chat shows the top 3 by kills (ties go to fewer deaths) and the totals. A purge, a restart, a fault or a pillar switched off shows nothing.",
                    "Admins are left off the scoreboard unless [Scoreboard] IncludeAdmins is true. Nothing is saved.",
                    "<b>Arena</b> (15-60 m): every 5 seconds, units more than 10 m past the edge are brought back near the centre.",
                    "<b>Growth</b>: wave n adds (n-1) times addUnits (0-10) to each count and (n-1) times addLevels (0-5) to each level.",
                    "<b>Winner</b>: after the scoreboard, one line names the player with the best kills per death (a player needs one kill).");
            });

            // The lock here runs on the same 5-second beat as hunt and arena. The Rules paragraph
            // adds that regionLock needs a regional scope and no arena, and that regionhunt needs
            // regionLock. A scheduled start with no player in the regions is skipped for that time
            // slot rather than retried. Hidden jumps happen only with no player within 100 m, the
            // same distance unit watch uses before moving a unit.
            s.Detail("Regions and hunting grounds", d =>
            {
                // The region names are written as the server spells them, including the
                // underscores in the Gloomrot entries. Change them only if the server's names
                // change, since admins type them into trigger.scope and action.scope.
                d.P("Any event can be limited to named map regions: StartCave, FarbaneWoods, DunleyFarmlands, CursedForest, HallowedMountains, SilverlightHills, Gloomrot_South, Gloomrot_North, RuinsOfMortium and Strongblade. Global (the default) means the whole map.")
                 .Bullets(
                    "<b>Trigger scope</b>: a V Blood trigger fires only for a kill inside the regions. A scheduled, nightfall or manual start needs a player standing in one of them; a scheduled one is skipped, not retried.",
                    "<b>Action scope</b>: empowerment buffs only NPCs in the regions. Waves spawn only there, and an admin start from outside is refused.",
                    "<b>Region lock</b>: every 5 seconds, a unit that left the regions is brought back.",
                    "<b>Region hunt</b> (needs the lock): each group goes after the nearest player inside the regions. A unit far away closes in with hidden jumps, only while no player is within 100 m to see it.",
                    "If the map cannot be read, regional events are disabled and the rest run.");
            });

            // The fields list bounds these keys as well: trigger.heat 3-500, trigger.warnAt up to
            // three rising values below heat, and trigger.vbloodHeat 0-100. The last bullet's
            // requirements (AroundPlayer, Hunt, no fan-out, no castle territory) echo the Rules
            // paragraph. The purge command row repeats that a purge forgets heat.
            s.Detail("Revenge", d =>
            {
                // Heat example: with heat 20 and the default vbloodHeat of 10, one V Blood kill
                // plus 10 faction kills inside windowSeconds reaches the threshold. warnAt values
                // must sit below heat, as the trigger fields list says.
                d.P("A spawn event with a Revenge trigger lets a faction take revenge on one player.")
                 .Bullets(
                    "Each kill of the trigger's factions within windowSeconds (60-3600) adds 1 heat to the killer. A V Blood kill adds vbloodHeat (default 10). Kills of event units add none.",
                    "At each warnAt step (up to 3) the player gets a private warning.",
                    "At heat (3-500) the revenge starts once the player is online, alive, out of PvP combat and outside castle territory.",
                    "A server alert names no one. The player gets a private line. The waves spawn around that player and hunt only that player. Killing every wave ends it with a private end line.",
                    "Then the player's cooldown runs (playerCooldownMinutes, default 30).",
                    "Heat lives in memory only. A restart or a purge forgets it.",
                    "The event must use an AroundPlayer location and Hunt, with no fan-out and no castle territory.");
            });

            // Because last-wave bosses must die before "all waves defeated", a boss that cannot be
            // reached keeps the event open until its time runs out or unit watch removes it. Pool
            // example: an entry pool:troops:9 draws 9 units at random from the list named troops.
            // A wave using pools is rolled when it comes, so two runs of the same event can
            // differ. The timed templates use pursuit after 60 seconds, inside the 15-600 range.
            s.Detail("Bosses, pools and pursuit", d =>
            {
                // The boss limits (up to 3 entries of 1-3, at most 5 per wave) match the
                // action.bosses field line. The pool sizes (1-8 lists of 1-30) match action.pools.
                d.Bullets(
                    "<b>Bosses</b>: up to 3 boss entries (1-3 each) join the last wave. They must die for \"all waves defeated\". Players feed on their V Blood as usual.",
                    "Any wave can also bring its own bosses, fixed or rolled from a pool: at most 5 per wave.",
                    "A V Blood spawned by an event or by " + C(".nyar spawn") + " never starts a V Blood event.",
                    "<b>Pools</b>: 1-8 named lists of 1-30 units. A unit entry like pool:troops:9 draws 9 at random. Each wave is rolled when it comes.",
                    "<b>Pursuit</b> (15-600 s, needs Hunt): once no player has stood in the arena or hunt range that long, the units chase the nearest player anywhere until the event ends. A castle and PvP combat stay a refuge.");
            });

            // Hotspots (1-5) and hordes (1-10) match the Apocalypse action keys, and the goal
            // radius (10-100 m) matches action.goal.radius. A horde is capped by MaxUnitsPerWave,
            // default 20. Raising that cap up to 500 without also raising MaxTrackedUnits (default
            // 150) still leaves the total number of live units capped, which is why the bullet
            // pairs the two.
            s.Detail("The apocalypse", d =>
            {
                // 604800 seconds is 7 × 86400, so the 600-604800 range reads as "10 minutes to 7
                // days". The infestation and horde march sections, and durationSeconds in the
                // fields list, reuse that range and wording.
                d.P("An Apocalypse action (spawns pillar) turns one faction into an outbreak that lasts 10 minutes to 7 days (durationSeconds 600-604800).")
                 .Bullets(
                    "<b>Hotspots</b> (1-5) are found at the start, where enough of the faction's own NPCs stand together.",
                    "<b>Roamers</b> hunt the nearest player anywhere on the map, with hidden jumps, never into a castle. Each kill a roamer or horde makes adds more roamers where the victim fell, up to a limit.",
                    "<b>Hordes</b> (1-10) rise at the hotspots on a timer and march on the <b>goal</b>. The last horde brings the bosses.",
                    "A horde stops and fights while a player stands within 60 m of its front, except close to the goal.",
                    "A horde reaching the goal loses the event (\"the goal has fallen\"). Destroying every horde wins it. Running out the clock survives it. Then the scoreboard.",
                    $"Chat announces each horde rising (with its region), each quarter of its march, and each horde destroyed. {C(".nyar status")} shows the horde, the march and the roamers.",
                    "It is the only event that carries on after a restart. Progress is saved in state.json every minute (30 s while a horde marches).",
                    "A horde never passes [Limits] MaxUnitsPerWave (20). Raise it (up to 500) and MaxTrackedUnits with it for bigger hordes. A start the cfg trims says \"capped\".");
            });

            // Scale example: 3 origins with perOrigin 10 raise 30 units, and hunters 40 makes
            // about 12 of them hunt while the other 18 drift within driftRadius. minNatives here
            // is 1-20, while the apocalypse hotspot key of the same name takes 3-50. They are
            // separate keys with separate ranges. The rule that perKillMax must be at least
            // perKillMin is checked on reload, as the fields list says.
            s.Detail("Infestation", d =>
            {
                // The 80 m figure is the distance beyond which the text says the game itself stops
                // NPCs. It explains why kills, spread and growth are limited to that range.
                d.P("An Infestation action (spawns pillar, 10 minutes to 7 days) raises the dead where a faction's own NPCs gather, and the outbreak grows with every kill.")
                 .Bullets(
                    "<b>Origins</b> (1-10) are found at the start, each where at least minNatives (1-20) of the faction stand, at least minSpacing (100-2000 m) apart. Each origin raises perOrigin (1-100) units.",
                    "<b>Hunters</b> (0-100 %) is the share of units that hunt the nearest player. They move in straight lines, and a castle territory is a refuge. The rest drift within driftRadius (0-2000 m) of their origin.",
                    "<b>Spread</b>: each kill the dead make raises perKillMin to perKillMax (0-3) new units where the victim fell, drawn from a pool or from the event's units, up to max alive (1-500), at most perMinute (1-30) a minute.",
                    "Won when every unit is dead with no spread pending; survived when the time runs out.",
                    "Kills, spread and growth happen only within 80 m of a player: the game stops its own NPCs farther from everyone.");
            });

            // Growth example: a horde of 60 units with growth.max 50 never grows, because the
            // limit is at or below its size. With growth.max 100, kills can raise it toward 100.
            // The destination name here takes 1-40 characters, while the apocalypse goal name
            // takes 1-32, so the two name limits differ on purpose of key and must not be merged.
            // The 30-second watch and 120-second stuck timers appear only in this block.
            s.Detail("Horde march", d =>
            {
                // The horde size of 10-500 units in all is stated again in the HordeMarch action
                // keys and in the Rules paragraph.
                d.P("A HordeMarch action (spawns pillar, 10 minutes to 7 days) sends one horde from a start to a destination.")
                 .Bullets(
                    $"<b>Start</b>: a point (where the admin stood), the starting admin, or the natives' hotspot nearest the destination at least minDistance (100-3000 m) away.",
                    "<b>Destination</b>: a point with a name (1-40 characters) and a radius (10-100 m). The horde marches at marchSpeed (0.5-5.0 m/s).",
                    "The horde is the sum of its units, 10-500. <b>Growth</b> on the way works like spread: kills add units up to growth.max. A growth.max at or below the horde size never grows it.",
                    "A horde players have watched for 30 s stops and fights where it stands.",
                    "<b>On arrival</b> (or where it stands after 120 s stuck, or once watched) it infests there, with its own hunters, drift radius and spread.",
                    "Bosses join the horde, fixed or rolled from a pool. Won when the horde is destroyed.");
            });

            // The list of things that cannot be combined with a destination is the destination
            // clause of the Rules paragraph, and the two must agree. The fields list adds the
            // reverse links: action.destination none also removes marchSpeed, and marchSpeed is
            // refused on spawn waves without a destination. The one-at-a-time rule for
            // apocalypse-type events is repeated in the undead hordes template bullet.
            s.Detail("Destination waves", d =>
            {
                // The "stays disabled until both are set" sentence pairs with the destination
                // fields, which refuse a radius or name until a destination exists.
                d.Bullets(
                    $"A spawn-waves event can march on a destination too: action.destination here, then a radius (10-100) and a name. The event stays disabled until both are set.",
                    "Each wave marches as one front and takes its behaviour on arrival. A wave players have watched for 30 s fights where it stands.",
                    "It needs a Point or Admin location, and can't be combined with fan-out, region lock, an arena or pursuit.",
                    "Only one apocalypse-type event (apocalypse, infestation, horde march) runs at a time.");
            });

            // Trace: a unit spawned next to a player that has not moved 10 seconds later while
            // targeting that player is stuck on the spawn rule. A unit that stood within 5 m for
            // 90 seconds while chasing someone, without fighting, is stuck on the standing rule.
            // Both then get two relocation tries before removal without kill credit, the same
            // outcome the unstick command row describes. StallMinutes 0 switches the wave-stall
            // rule off.
            s.Detail("Unit watch: stuck units", d =>
            {
                // StuckSeconds 90, SpawnStillSeconds 10 and StallMinutes 10 are the [UnitWatch]
                // defaults. The 5 m, 10 m, 50 m and 100 m distances appear only in this text.
                d.P("On by default for every event unit (never a " + C(".nyar spawn") + " unit). A wave never hangs on one unit nobody can reach.")
                 .Bullets(
                    "A unit is stuck when, without fighting, it stood within 5 m for StuckSeconds (90) while trying to reach a player; or it is more than 10 m under the ground; or it has not moved SpawnStillSeconds (10) after being spawned, while targeting a player.",
                    "A stuck unit is moved, only while no player is within 100 m, to walkable ground at least 50 m from every player and outside castles.",
                    "After two failed tries it is removed. It counts as gone for its wave, so the next wave comes, but it gives no kill credit.",
                    "A wave the event waits on with no death and no fight for StallMinutes (10) sends its leftovers through the same tries.",
                    $"Admins can force it at once with {C(".nyar event unstick <id>")} or the <b>Unstick</b> button.");
            });

            // Wave warnings need two switches: the server-wide WaveWarnings setting and the
            // event's own announce.warnings. Either one false means no warning. The sample login
            // line shows the format players see. The final bullet lists what stays chat-only
            // (scoreboards, revenge warnings, broadcasts), which is why the Settings tab has no
            // toggle for those.
            s.Detail("Announcements and notifications", d =>
            {
                // The notice defaults here (login on; warnings, banners and daily banner off; 300,
                // 60, 10 seconds; 20:00) are copies of the [Announcements] rows.
                d.Bullets(
                    "<b>Login notice</b> (on by default): a player who logs in while an event runs gets a private line 10 seconds later, such as \"Events in progress: Bandit raid: 5 min left. Type .nyar status for details.\"",
                    "<b>Wave warnings</b> (off by default): server-wide lines before each wave, 300, 60 and 10 seconds ahead by default. Only for events whose announce.warnings is true.",
                    "<b>Event banners</b> (off by default): server-wide lines when an event starts and ends, with the event's own text or a stock line.",
                    "<b>Daily banner</b> (off by default): once a day at 20:00, naming the scheduled events still due that day.",
                    $"Admins can broadcast any line with {C(".nyar announce <text>")}.",
                    "Garrivo shows short on-screen notices copied from the server's live updates. Choose them in the Nyarlathotep <b>Settings</b> tab. Scoreboards, revenge warnings and admin broadcasts show in chat only.");
            });
        });

        // The twelve Row calls are the tab order shown to the reader, with the admin tabs marked
        // by the "Admin:" prefix. The api 4 (0.5.2+) sentence after the table must agree with the
        // Troubleshooting block on old servers. The Edit… form sends one set command per changed
        // field, so an edit touching three fields sends three commands, each checked on its own.
        g.Section("tabs", false, s =>
        {
            // The third argument of each tab row names the commands the tab sends. It is null for
            // tabs backed by no command: the planned ones, Settings and this guide.
            s.P("The Nyarlathotep tab group appears when the server answers Garrivo's handshake. Admin tabs are greyed until the server says you are an admin.")
             .Tabs(t => t
                 .Row("Live Events", "Running events, time left, wave countdowns and the Regions card. Updates live. <b>Refresh</b> re-reads.", ".nyar api status, .nyar api regions")
                 .Row("Leaderboards", "Planned. Shows a note until the server has player stats.", null)
                 .Row("My Stats", "Planned. Shows a note until the server has player stats.", null)
                 .Row("Settings", "Notification toggles, notice length and <b>Test</b>; the <b>Enable diagnostic details</b> toggle; a read-only <b>Server switches</b> readout.", null)
                 .Row("Admin: Events", $"Every definition with its state. Per event: <b>Start</b>, <b>Stop</b>, <b>Unstick</b>, <b>Enable</b>, <b>Disable</b>, <b>Edit…</b> (a form editor), <b>Info</b>, <b>Copy…</b> and <b>Delete</b> (press twice). <b>Refresh list</b>, <b>Reload from disk</b>, and <b>New</b> / <b>Copy</b> boxes.", ".nyar api events, .nyar api event start|stop|unstick|enable|disable|set|reload|new|copy|delete, .nyar event info")
                 .Row("Admin: Units", $"<b>Scan</b> or <b>Scan 100 m</b> lists the mod's units near you. <b>Refresh</b> shows units per running event. <b>Test spawn</b> spawns units beside you.", ".nyar debug here [radius], .nyar api status, .nyar spawn")
                 .Row("Admin: Templates", $"The built-in templates, filtered by pillar. <b>Create</b> copies one into events.json, disabled, under an optional new id. <b>Turn Spawns on</b> appears when the Spawns pillar is off.", ".nyar api templates, .nyar api template use")
                 .Row("Admin: Pillars", $"Each pillar's switch. <b>Switch on</b>, <b>Switch off</b> (asks to confirm; ends that pillar's events), <b>Refresh</b>.", ".nyar api pillar list, .nyar api pillar <name> on|off")
                 .Row("Admin: Zones", "Planned: defended zones. Shows a note for now.", null)
                 .Row("Admin: Announce", $"Type 1-200 characters and press <b>Announce</b> to broadcast. Shows the server's announcement switches, read-only.", ".nyar announce")
                 .Row("Admin: Kill Switch", $"<b>Purge…</b> (asks to confirm) ends every event and removes every unit. <b>Refresh</b> shows whether the purge cooldown is active.", ".nyar api purge, .nyar api purge confirm, .nyar api killswitch")
                 .Row("Nyarlathotep Guide", "This page.", null))
             .P($"Refresh buttons read data quietly. Action buttons on servers with api 4 or later (Nyarlathotep 0.5.2+) use the machine twins and show the result on the tab. On older servers they send the chat command and the reply shows in chat.")
             .P($"The <b>Edit…</b> form reads {C(".nyar event info <id>")} and sends one {C(".nyar event set")} per changed field. Buttons like <b>Use where I stand</b> and <b>Goal here</b> send location here and action.goal here.");
        });

        // The four machine commands named here must stay the ones given as Player rows in the
        // Machine API block (version, status, regions, sub). Every other api command there is an
        // Admin row. The Planned callout covers features the server has no commands for. That is
        // also why the Troubleshooting block lists stats, top and zone among causes of "command
        // not found".
        g.Section("player", false, s =>
        {
            // "still loading" is the exact reply text players see before the world is ready.
            // Troubleshooting quotes the same words, so change both if the server's wording
            // changes.
            s.P("Players can type these. Every Nyarlathotep command replies \"still loading\" until the server's world is ready.")
             .Commands("Everyone", c => c
                 .Player("nyar", ".nyar", $"Overview: \"Nyarlathotep, Lord of Chaos (v...) - server events...\", then a line listing the commands you may run. Admins see every command.")
                 .Player($"nyar status", ".nyar status", $"One line per running event: \"Name: N min left\", or \"No active events.\" An apocalypse shows its horde, march progress, roamers and time left. Admins also see tracked unit counts and any degraded hook."))
             .P($"Garrivo also sends four machine commands for you: .nyar api version, .nyar api status, .nyar api regions and .nyar api sub. They are listed under Machine API in the Admin guide. They answer in [NYAR:...] lines meant for Garrivo, not for reading.")
             .Callout(CalloutKind.Planned, $"Player stats, leaderboards, Share my line and Hide me / Show me are planned. The server does not have these commands yet, so the buttons get no answer.");
        });

        // The whole admin section is one expression chained off the first Callout and ending with
        // the removal paragraph. Its order is the admin's path: rights, defaults, a first event,
        // commands, fields, templates, pillars, kill switch, testing, announce, API, the file,
        // then planned features. Destructive follows only the delete, purge and api purge rows,
        // the three actions that cannot be undone from chat.
        g.Section("admin", false, s =>
        {
            // The off-by-default callout lists the same defaults as the settings tables: five
            // pillars false, Enabled true, and only LoginEventNotice true among announcements. It
            // has to change whenever a default does.
            s.Callout(CalloutKind.AdminOnly, $"Every command in this section needs server admin rights. Open the F1 console and type adminauth. Then press <b>Re-detect Nyarlathotep</b> in <b>Settings and Help → Connection</b> (or click the greyed header and press <b>Re-check now</b>) so the admin tabs light up.")
             .Callout(CalloutKind.OffByDefault, "Everything starts off. All five pillars are false. Seeded examples and copied templates are disabled. Wave warnings, event banners and the daily banner are off; only the login notice is on. The master switch [General] Enabled is true.")
             .Detail("First event in five commands", d =>
             {
                 // These five steps form a working sequence. The template copy lands disabled, so
                 // the pillar switch and the enable step both have to come before status can show
                 // anything running. Reordering them would describe a path where nothing starts.
                 d.Steps(
                     $"{C(".nyar template list")}: see the 36 ready-made events.",
                     $"{C(".nyar template use undead-nightfall")}: copy one into events.json, disabled.",
                     $"{C(".nyar pillar empowerment on")}: switch its pillar on (saved to the cfg).",
                     $"{C(".nyar event enable undead-nightfall")}: arm it.",
                     $"{C(".nyar status")}: at the next nightfall the undead are empowered for 20 minutes, and this shows it running.")
                  .P($"To test at once: {C(".nyar event start undead-nightfall")}. If anything goes wrong, {C(".nyar purge")} then {C(".nyar purge confirm")} ends everything.");
             })
             .Detail("Event commands", d =>
             {
                 // Each Admin entry in this block is followed by the same Override text, and
                 // delete alone carries Destructive. Keep that pairing when adding a verb, so
                 // every command row is built the same way.
                 d.P($"A value with spaces must be quoted, for example {C(".nyar event set raid name \"Night raid\"")}. Every change is saved to events.json; one events.json.bak copy of the previous file is kept.")
                  .Commands("Events", c => c
                     .Admin($"nyar event", $".nyar event list [page]", $"Every definition, 10 per page: id, readiness, pillar, trigger, regions and RUNNING. " +
                         $"Readiness is ready, off (event), off (pillar), off (mod), off (purge), full (cap) or invalid: reason. " +
                         $"\"page must be 1-N\" if the page is out of range.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event info <id>", $"One definition in full: name, enabled, pillar, trigger, duration, conditions, action, scope, waves, the run state, an Interval's next start, revenge heat counts and unit watch counts.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event start <id>", $"Starts it now: \"event id started\". Conditions are skipped, but the pillar, master switch, purge cooldown, concurrent cap and regions still apply; a refusal names the rule. An Admin location or goal uses where you stand. A disabled event is refused.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event stop <id>", $"Ends it now: \"event id stopped\" (or \"not active\"). Its units leave after the grace time. A scoreboard event shows its scoreboard.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event enable <id>", $"Arms it so its trigger can start it. Saved to events.json.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event disable <id>", $"Stops its trigger from starting it. Saved to events.json. A running event keeps running.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event set <id> <field> <value>", $"Changes one field. See \"Fields you can set in chat\". A refusal names the rule. An unknown field replies \"field X is not settable; edit events.json and reload\".")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event reload", $"Re-reads events.json after a hand edit. A bad entry is disabled with a log line naming the reason. A file that does not parse leaves the last good set running.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event new <id> <pillar>", $"Writes a disabled skeleton with a Manual trigger and 600 s. Pillar is empowerment, spawns, boss, zones, sieges, or revenge (a ready Revenge spawn event). The id is 1-32 characters of a-z, 0-9 and -. At most 200 events.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event copy <id> <newId>", $"Copies an event under a new id, disabled: \"event X copied to Y (disabled)\".")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Admin($"nyar event", $".nyar event delete <id> [confirm]", $"Run without confirm first; it asks you to run it again with confirm within 30 s. Deletes the definition from events.json. A running event is refused (stop it first). Only the previous file survives, in events.json.bak.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)")
                     .Destructive()
                     .Admin($"nyar event", $".nyar event unstick <id>", $"Sends every unit of a running event that is not fighting through the unit-watch tries now: \"unstick id: m units marked, f fighting left alone\". Needs [UnitWatch] Enabled. Units that fail twice are removed without kill credit.")
                     .Override("verbs from EventCommands.cs switch (VCF passes verb, id, field, value as optional strings)"));
             })
             .Detail("Fields you can set in chat", d =>
             {
                 // The plain durationSeconds range 30-7200 runs from 30 seconds to 2 hours. Only
                 // the three apocalypse-type actions get the longer 600-604800 span stated
                 // alongside it.
                 d.P($"Use {C(".nyar event set <id> <field> <value>")}. Any field not listed here: edit events.json, then {C(".nyar event reload")}. Most fields take none to remove them.")
                  .P("<b>Basics</b>")
                  .Bullets(
                     "name: 1-40 characters, no angle brackets.",
                     "durationSeconds: 30-7200 (an apocalypse, infestation or horde march 600-604800).",
                     "conditions.minPlayers 0-100; conditions.cooldownMinutes 0-10080; conditions.chancePercent 1-100.",
                     $"location: here (stores your position as a Point), \"aroundplayer {A("min")} {A("max")}\" (10-60 and 15-80, min below max), or region.")
                  .P("<b>Trigger</b>")
                  .Bullets(
                     "trigger.type: Manual, Schedule, GameTime, VBloodKilled, Interval, RegionEntered, FactionKills or Revenge. Changing it writes defaults (Schedule Sat 20:00, GameTime night, VBloodKilled any, Interval 60-90, FactionKills Faction_Bandits 20 kills in 300 s).",
                     "trigger.days: 1-7 of Sun, Mon, Tue, Wed, Thu, Fri, Sat, comma separated. trigger.times: 1-12 HH:mm values.",
                     "trigger.phase: day or night. trigger.bosses: any, or 1-20 CHAR_ names.",
                     "trigger.minMinutes, trigger.maxMinutes: 5-1440. trigger.playerCooldownMinutes: 0-1440.",
                     "trigger.factions: 1-5 Faction_ names. trigger.kills: 3-500. trigger.windowSeconds: 10-3600 (Revenge 60-3600). trigger.shared: true or false.",
                     "trigger.heat: 3-500. trigger.warnAt: up to 3 rising values below heat, or none. trigger.vbloodHeat: 0-100.",
                     "trigger.scope, action.scope: Global, or region names comma separated.")
                  .P("<b>Empowerment</b>")
                  .Bullets(
                     "action.stats.physicalPower, spellPower, maxHealth, attackSpeed, moveSpeed: 1.0-3.0 (2 decimals).",
                     "action.factions: 1-5 Faction_ names.")
                  .P("<b>Waves</b>")
                  .Bullets(
                     "action.waves 1-10; action.intervalSeconds 10-600; action.radius 2-30.",
                     "action.units: 1-10 entries, comma separated, each CHAR_name or CHAR_name:count (count 1-500), or pool:name:count. A list with pools holds at most 500 units.",
                     "action.units." + A("n") + ".chance: 0.05-1.0.",
                     "action.modifiers.level 1-120; levelDelta -5 to 5; maxHealth, power, moveSpeed, attackSpeed 0.5-3.0.",
                     "action.loot, action.allowTerritory, action.scoreboard: true or false.",
                     $"action.behaviour: none, \"hunt {A("10-60")}\", or regionhunt.",
                     $"action.fanOut: none, or \"{A("2-10")} {A("50-500")}\" (groups and spacing in metres).",
                     $"action.arena: 15-60 or none. action.winner: killdeath or none. action.regionLock: true, false or none. action.pursuit: 15-600 or none.",
                     "action.growth: none. action.growth.addUnits 0-10; addLevels 0-5; whenCleared true or false.",
                     $"action.bosses: CHAR_name:1-3, up to 3 entries, or pool:name:min-max (at most 5), or none.",
                     $"action.pools." + A("name") + ": a list of 1-30 units, +unit to add one, -unit to remove one, or none.")
                  .P("<b>Wave lists</b>")
                  .Bullets(
                     "action.waveList." + A("n") + ".units: as action.units. n may be one past the last wave to add a wave. waveList.1.units turns a units-form event into a list.",
                     "action.waveList." + A("n") + ".afterSeconds: 10-3600 or none. whenCleared: true or false.",
                     "action.waveList." + A("n") + ".units." + A("m") + "." + A("modifier") + ": a modifier for one entry.",
                     "action.waveList." + A("n") + ".bosses: unit:count or pool:name:min-max, or none.",
                     "action.waveList." + A("n") + " none: removes that wave.")
                  .P("<b>Apocalypse</b>")
                  .Bullets(
                     "action.goal here: the goal is where you stand. action.goal.radius 10-100; action.goal.name 1-32 characters.",
                     "action.hordes.count 1-10; action.hordes.everyMinutes 5-1440; action.hordes.size 5-500.",
                     "action.roamers.max 1-500; action.marchSpeed 0.5-5.0 (m/s).")
                  .P("<b>Destination</b> (spawn waves and horde march)")
                  .Bullets(
                     $"action.destination: here, or none (spawn waves only; it also removes marchSpeed).",
                     $"action.destination.radius 10-100; action.destination.name 1-40 characters. Both are refused until a destination exists.",
                     $"action.marchSpeed 0.5-5.0: on spawn waves only with a destination; refused on an infestation.")
                  .P("<b>Infestation</b>")
                  .Bullets(
                     "action.origins.count 1-10; .minNatives 1-20; .minSpacing 100-2000; .perOrigin 1-100.",
                     "action.hunters 0-100 (%); action.driftRadius 0-2000.",
                     "action.spread.perKillMin and perKillMax 0-3 (max at least min, checked on reload); spread.max 1-500; spread.perMinute 1-30; spread.pool: a pool name or none.")
                  .P("<b>Horde march</b>")
                  .Bullets(
                     $"action.start here: the start is where you stand. action.start.minDistance 100-3000 replaces it with the natives' hotspot.",
                     "action.growth.* and action.infest.spread.*: the five spread keys. action.infest.hunters 0-100; action.infest.driftRadius 0-2000.",
                     "action.bosses as on spawn waves, with pool rolls.",
                     $"Units, pools, waves and the scoreboard of an apocalypse, infestation or horde march are set in events.json only. A new one comes from a template or a copy.");
             })
             .Detail("Templates (36 ready-made events)", d =>
             {
                 // The "36 ready-made events" count in the detail title and in the quick steps
                 // must equal the names listed below. Tally: 4 empowerment, 6 by command, 4
                 // automatic, 5 faction arenas, 7 timed, 7 onslaught and 3 undead hordes make 36.
                 // Adding or dropping a template name means changing both counts.
                 d.Commands("Template commands", c => c
                     .Admin("nyar template", ".nyar template list [pillar] [page]", "The built-in templates, 10 per page, optionally for one pillar.")
                     .Override("verbs from TemplateCommands.cs switch (verb, a, b, c are optional strings)")
                     .Admin("nyar template", ".nyar template info <template>", "What a template contains and how it starts.")
                     .Override("verbs from TemplateCommands.cs switch (verb, a, b, c are optional strings)")
                     .Admin("nyar template", ".nyar template use <template> [as <id>]", "Copies it into events.json, disabled: \"template T added as ID (disabled)\". If the id exists, add as and a new id.")
                     .Override("verbs from TemplateCommands.cs switch (verb, a, b, c are optional strings)"))
                   .Bullets(
                     "<b>Empowerment</b>: legion-weekend-surge (Legion, Saturday 20:00, 30 min), bandit-vengeance (after a bandit V Blood dies), undead-nightfall (at nightfall, 20 min), militia-crackdown (after a Militia or Church V Blood dies).",
                     "<b>By command</b>: bandit-ambush, undead-rising, graveyard-waves (3 growing waves with a Guardian and the scoreboard), spider-swarm (5 growing waves in a 40 m arena, ending on Ungoro), spider-hunting-grounds (Dunley Farmlands), realm-gauntlet (5 factions, ending on the Overseer).",
                     "<b>Automatic</b>: roaming-hunters (every 60-90 min), border-watch (a player enters Dunley Farmlands), bandit-reprisal (20 bandit kills in 5 min), bandit-revenge (Revenge).",
                     "<b>Faction arenas</b>: militia-muster, silverlight-crusade, legion-incursion, gloomrot-assault, cursed-night. 4-5 growing waves in a 40 m arena around the admin, ending on a V Blood.",
                     "<b>Timed</b>: spider-swarm-timed, graveyard-waves-timed, militia-muster-timed, silverlight-crusade-timed, legion-incursion-timed, gloomrot-assault-timed, cursed-night-timed. Fixed 75 s beat, pursuit after 60 s.",
                     "<b>Onslaught</b>: spider-onslaught, undead-onslaught, militia-onslaught, silverlight-onslaught, legion-onslaught, gloomrot-onslaught, cursed-onslaught. Waves rolled from pools, V Bloods mid-run and at the end.",
                     "<b>Undead hordes</b> (Garrivo groups these together): zombie-apocalypse (hordes march on where the admin stood), undead-infestation (the dead rise at the natives' origins and spread with every kill) and undead-horde-march (one horde marches from the natives' hotspot on where the admin stood, then infests it). Only one runs at a time, and the cfg caps their size.")
                  .P($"Templates that spawn around the admin or use an arena are started where you stand with {C(".nyar event start <id>")}.");
             })
             .Commands("Pillars", c => c
                 .Admin("nyar pillar", ".nyar pillar list", $"Each pillar on or off, with its cfg key.")
                 .Override("verbs from PillarCommands.cs switch (name, state are optional strings)")
                 .Admin("nyar pillar", ".nyar pillar <name> <state>", $"Name is empowerment, spawns, boss, zones or sieges. State is on or off. Saved to the cfg at once. Switching off ends that pillar's running events.")
                 .Override("verbs from PillarCommands.cs switch (name, state are optional strings)"))
             .Commands("Kill switch", c => c
                 .Admin("nyar purge", ".nyar purge [confirm]", $"Run without confirm first: it says how many events and units it will end. Then run with confirm within 30 s. Ends every event, removes every mod unit and every empowerment buff, forgets revenge heat, and blocks new events and spawns for PurgeCooldownSeconds (60). Cannot be undone; definitions stay.")
                 .Destructive())
             .Commands("Testing and units", c => c
                 .Admin("nyar spawn", ".nyar spawn <unit> [count] [level] [hp] [power]", $"Spawns units beside you: \"spawned N name\". Unit is a CHAR_ name. Count 1 to MaxUnitsPerWave (default 1). Level 1-120, or +n / -n (0-30) on the unit's own. Hp and power are multipliers 0.1-10.0. Removed after ManualSpawnLifetimeSeconds (300). Unit watch skips them.")
                 .Admin("nyar debug", ".nyar debug here [radius]", $"Lists up to 20 mod units within the radius (5-100, default 30) with prefab, event, lifetime, level and stats, then up to 10 native NPCs with their empowerment buff.")
                 .Override("verbs from SpawnCommands.cs Debug switch (where, radius, extra are optional strings; where must be here)")
                 .Admin("nyar region", ".nyar region list", "Each region with how many events use it, and the global count.")
                 .Override("verbs from RegionCommands.cs switch (verb is list or here)")
                 .Admin("nyar region", ".nyar region here", "Names the region you stand in, or \"you are outside every region\".")
                 .Override("verbs from RegionCommands.cs switch (verb is list or here)"))
             .Commands("Announce", c => c
                 .Admin("nyar announce", ".nyar announce <text>", $"Broadcasts a line to every connected player. 1-200 characters, no angle brackets. Up to 16 words work without quotes; quote longer text.")
                 .Override("VCF 0.10 has no remainder argument: up to 16 words arrive as w1..w16 and are joined"))
             .Detail("Machine API (Garrivo uses these)", d =>
             {
                 // The api level stated here (8 in 0.14.0) must agree with the Troubleshooting
                 // entries, where Unstick needs api 8 and the admin tabs need api 4. A player
                 // reading both places should see one consistent ladder: api 2 for Live Events, 4
                 // for admin tabs, 5 for the Regions card, 8 for Unstick.
                 d.P($"Garrivo sends these behind the scenes. Each answers in [NYAR:...] lines of at most 480 bytes: one [NYAR:ok] or [NYAR:err] line for an action. The admin action twins are limited to 5 per second.")
                  .Commands("Machine API", c => c
                     .Player("nyar api version", ".nyar api version", $"The handshake: api level (8 in 0.14.0), plugin version, ready, admin, enabled, kill switch, each pillar and each announcement switch.")
                     .Player("nyar api status", ".nyar api status", $"Running events as lines, then an end line. Unit counts go to admins only.")
                     .Player("nyar api regions", ".nyar api regions [page]", $"The map's regions and their running events.")
                     .Player($"nyar api sub", ".nyar api sub [state]", $"State is on or off. Turns live pushes on or off for you: event start and end, waves, wave warnings, kill switch, config changed.")
                     .Admin("nyar api events", ".nyar api events [page]", $"Event definitions as lines.")
                     .Admin("nyar api event", ".nyar api event <verb> <id> [field] [value]", $"The event actions: start, stop, enable, disable, set, reload, new, copy, delete (then confirm) and unstick (api 8).")
                     .Override("verbs from ApiAdminCommands.cs / AdminFlows (verb, id, field, value, extra are optional strings)")
                     .Admin("nyar api template", ".nyar api template use <template> [as <id>]", $"Template use, or info with a template name.")
                     .Override("verbs from AdminFlows template switch (use or info; verb, template, asWord, asId, extra are optional strings)")
                     .Admin("nyar api templates", ".nyar api templates [pillar] [page]", $"The template catalogue.")
                     .Override("pillar and page both optional; the method takes pillar, page, extra as optional strings")
                     .Admin($"nyar api pillar", ".nyar api pillar list", $"Pillar switches, or name on|off to switch one.")
                     .Override("verbs from AdminFlows pillar switch (name, state, extra are optional strings)")
                     .Admin("nyar api purge", ".nyar api purge [confirm]", $"The kill switch, in two steps like .nyar purge.")
                     .Override("confirm is optional; extra only catches surplus words")
                     .Destructive()
                     .Admin("nyar api killswitch", ".nyar api killswitch", $"Whether the purge cooldown is active, its seconds left, and event and unit counts.")
                     .Override("the optional extra parameter only catches surplus words; any value is refused"));
             })
             .Detail("The events.json file", d =>
             {
                 // This Rules paragraph is the combined list of cross-field constraints.
                 // Individual sections (destination waves, pursuit, region hunt, revenge) each
                 // quote a subset. A rule changed in one place should be checked against this
                 // paragraph.
                 d.P($"BepInEx/config/Nyarlathotep/events.json holds every definition: SchemaVersion 1 and an events list, at most 200 events and 1 MB. Edit it, then {C(".nyar event reload")}. A bad entry is disabled with a log line naming the event and the reason.")
                  .Bullets(
                     "<b>Event keys</b>: id, name, enabled, pillar, trigger, conditions, durationSeconds, action, announce.",
                     "<b>announce</b>: start and end hold 0-5 lines of 1-200 characters. Placeholders: {faction}, {minutes}, {event}, {zone}, {wave}, {waves}, {region}. warnings is true or false.",
                     "<b>Empower action</b>: factions 1-5, includeUnits and excludeUnits (up to 20 each), includeVBloods, stats 1.0-3.0 (at least one above 1.0), scope.",
                     "<b>SpawnWaves action</b>: units, waves, intervalSeconds, radius, location, unitLifetimeSeconds (30-7200), scope, modifiers, loot, behaviour, allowTerritory, fanOut, waveList, scoreboard, arena, winner, growth, regionLock, bosses, pools, pursuit, destination, marchSpeed.",
                     "<b>Apocalypse action</b>: faction, units (1-10, count is a weight), hotspots (count 1-5, minNatives 3-50, minSpacing 100-3000), roamers (perHotspot 1-10, perKillMin and perKillMax 0-3, pool, max 1-500, perMinute 1-30, huntRange 20-60), pools, hordes (count 1-10, firstAfterMinutes 0-1440, everyMinutes 5-1440, size 5-500, growth 0-100), goal (Point x and z, or Admin for manual starts; radius 10-100; name 1-32), marchSpeed 0.5-5.0, bosses, scope, scoreboard (default true).",
                     "<b>Infestation action</b>: faction, units, pools, origins (count, minNatives, minSpacing, perOrigin), hunters, driftRadius, spread (perKillMin, perKillMax, max, perMinute, pool), scope, scoreboard.",
                     "<b>HordeMarch action</b>: faction, units (10-500 in all), pools, bosses, start (a Point, Admin, or minDistance for the natives' hotspot), destination, marchSpeed, growth (the spread keys), infest (hunters, driftRadius, spread), scope, scoreboard.",
                     "<b>Rules</b>: an Admin location needs a Manual trigger. Hunt range must be at least the AroundPlayer maximum. fanOut needs AroundPlayer. arena needs a Point or Admin location. winner needs scoreboard. growth needs the units form and 2-10 waves. regionLock needs a regional scope and no arena; regionhunt needs regionLock. pursuit needs Hunt, with no fanOut and no regionLock. The last apocalypse horde must rise before the duration ends. A destination needs a Point or Admin location, a radius and a name, and no fanOut, regionLock, arena or pursuit. A horde march needs 10-500 units in all. A spread pool must exist.",
                     "Horse mounts and some prison and point-of-interest units cannot be spawned.");
             })
             .Callout(CalloutKind.Planned,
                 "<b>Boss reinforcements</b>: adds join a V Blood fight when it starts or drops below a health threshold. The boss pillar switch exists but does nothing yet.")
             .Callout(CalloutKind.Planned,
                 "<b>Defended zones</b>: admin-defined areas summon reinforcements when vampire activity inside crosses a threshold. The Admin: Zones tab is a placeholder.")
             .Callout(CalloutKind.Planned,
                 "<b>Sieges</b>: NPC war parties harass an eligible castle's perimeter, and only the owning clan is warned.")
             .Callout(CalloutKind.Planned,
                 "<b>Leaderboards and stats</b>: per-player kills, events, waves and deaths for today, this week and all time, with an opt-out. LoginStats, PlayerShare and the share limits are reserved for this.")
             .P("To remove the mod: stop the server and delete Nyarlathotep.dll. Its units and buffs carry timers and expire on their own. To remove its data too, delete BepInEx/config/jalnonix.Nyarlathotep.cfg and the BepInEx/config/Nyarlathotep folder.");
        });

        // Each Settings call passes a title, the cfg path and a table lambda. Each Row passes a
        // cfg section, key, default, description and the live-or-restart marker. Clamping example:
        // MaxUnitsPerWave set to 800 loads within its 1-500 range with a log line. WarningOffsets
        // example: "300,2,60" drops 2 (below 5) and keeps 300,60, while a value with nothing
        // usable falls back to 300,60,10.
        g.Section("config", false, s =>
        {
            // The last column of each settings row must agree with the "Live vs restart"
            // paragraph: pillar rows are "live", everything read at startup is "restart". The
            // reserved stats rows pass null because they have no effect yet.
            s.P("Settings live in BepInEx/config/jalnonix.Nyarlathotep.cfg on the server. Event definitions live in BepInEx/config/Nyarlathotep/events.json, with an events.json.bak copy and a state.json for timers and the apocalypse.")
             .P($"<b>Live vs restart.</b> Pillars change live with {C(".nyar pillar")} or the Admin: Pillars tab. Limits, WarningOffsets and DailyBannerTime are read once at startup. The server does not watch the cfg file, so other hand edits take effect at the next restart. A {C(".nyar pillar")} command also re-reads the whole file.")
             .P("Out-of-range limits are clamped at load, with a log line.")
             .Settings("General and pillars", "BepInEx/config/jalnonix.Nyarlathotep.cfg", t => t
                 .Row("General", "Enabled", "true", "Master switch. When false, no events run and no units are spawned.", "restart")
                 .Row("Pillars", "FactionEmpowerment", "false", "Allows empowerment events.", "live")
                 .Row("Pillars", "EventSpawns", "false", "Allows spawn events: waves, revenge and the apocalypse.", "live")
                 .Row("Pillars", "BossReinforcements", "false", "Planned pillar. No event type uses it yet.", "live")
                 .Row("Pillars", "DefendedZones", "false", "Planned pillar. No event type uses it yet.", "live")
                 .Row("Pillars", "SiegeWaves", "false", "Planned pillar. No event type uses it yet.", "live"))
             .Detail("[Limits]", d => d.Settings("Limits", "BepInEx/config/jalnonix.Nyarlathotep.cfg", t => t
                 .Row("Limits", "MaxTrackedUnits", "150", "Most mod units alive at once across all events, 1-500. New spawns past it are skipped. Above 150 is best effort for server load.", "restart")
                 .Row("Limits", "MaxUnitsPerWave", "20", "Most units in one wave or horde, 1-500. Also caps the count of " + C(".nyar spawn") + ".", "restart")
                 .Row("Limits", "MaxConcurrentEvents", "3", "Events running at once, 1-10.", "restart")
                 .Row("Limits", "MaxSpawnsPerTick", "10", "Units spawned per server tick, 1-40. A bigger wave spreads over the next ticks.", "restart")
                 .Row("Limits", "MaxDespawnsPerTick", "5", "Units removed per server tick, 1-40.", "restart")
                 .Row("Limits", "EmpowerBatchPerTick", "200", "Empowerment buffs applied or removed per server tick, 50-1000.", "restart")
                 .Row("Limits", "GraceSeconds", "30", "Seconds an event's units outlive its end, 0-600.", "restart")
                 .Row("Limits", "PurgeCooldownSeconds", "60", "Seconds after a purge during which no event starts and nothing spawns, 0-3600.", "restart")
                 .Row("Limits", "ManualSpawnLifetimeSeconds", "300", "Lifetime of a " + C(".nyar spawn") + " unit, 30-3600.", "restart")))
             .Detail("[Announcements]", d => d.Settings("Announcements", "BepInEx/config/jalnonix.Nyarlathotep.cfg", t => t
                 .Row("Announcements", "LoginEventNotice", "true", "A private line 10 s after login naming the running events and their time left. Garrivo's own Login summary notice may show as well.", "restart")
                 .Row("Announcements", "WaveWarnings", "false", "Server-wide warnings before each wave, for events with announce.warnings true.", "restart")
                 .Row("Announcements", "WarningOffsets", "300,60,10", "Seconds before a wave when warnings fire: 1-5 comma-separated values, each 5-3600. Bad values are dropped; none left means 300,60,10.", "restart")
                 .Row("Announcements", "EventBanners", "false", "Server-wide lines when an event starts and ends.", "restart")
                 .Row("Announcements", "DailyBanner", "false", "A server-wide line once a day naming the scheduled events still due.", "restart")
                 .Row("Announcements", "DailyBannerTime", "20:00", "Server-local time of the daily banner, HH:mm. An invalid value becomes 20:00.", "restart")
                 .Row("Announcements", "LoginStats", "false", "Reserved for player stats (planned). No effect in 0.14.0.", null)
                 .Row("Announcements", "PlayerShare", "false", "Reserved for player stats (planned): lets players share a leaderboard line. No effect in 0.14.0.", null)
                 .Row("Announcements", "ShareCooldownSeconds", "300", "Reserved: seconds between two shares by one player, 10-86400.", null)
                 .Row("Announcements", "ShareMaxPerMinute", "3", "Reserved: most shares the server passes per minute, 1-20.", null)))
             .Detail("[UnitWatch] and [Scoreboard]", d => d.Settings("Unit watch and scoreboard", "BepInEx/config/jalnonix.Nyarlathotep.cfg", t => t
                 .Row("UnitWatch", "Enabled", "true", "Stuck event units are moved back unseen, then removed after two failed tries. False also refuses " + C(".nyar event unstick") + ".", "restart")
                 .Row("UnitWatch", "StuckSeconds", "90", "Seconds a unit trying to reach a player may stand still before it is stuck, 30-600.", "restart")
                 .Row("UnitWatch", "StallMinutes", "10", "Minutes with no death and no fight before a waited-on wave's leftovers count as stuck, 0-60. 0 turns it off.", "restart")
                 .Row("UnitWatch", "SpawnStillSeconds", "10", "Seconds after a spawn or landing within which a unit targeting a player must move, 5-60.", "restart")
                 .Row("Scoreboard", "IncludeAdmins", "false", "Count admins on event scoreboards. Off leaves their kills and deaths out.", "restart")))
             .Detail("[Debug]", d => d.Settings("Debug", "BepInEx/config/jalnonix.Nyarlathotep.cfg", t => t
                 .Row("Debug", "VerboseLogging", "false", "Logs each unit spawned and removed, and each announcement sent.", "restart")
                 .Row("Debug", "TimingLog", "false", "Logs the scheduler tick's average and maximum time once a minute.", "restart")
                 .Row("Debug", "FaultInjection", "(empty)", "Debug builds of Nyarlathotep only; a release build has no such key. For the mod's own testing.", "restart")))
             .P("[General] AnnounceEvents from 0.1.0 is retired and ignored. Use the [Announcements] switches.");
        });

        // Troubleshooting is a sequence of separate s.Detail statements, each pairing a symptom
        // title with bullets or steps. Most entries end in a fix that points back to a control or
        // command described earlier: the re-detect button, adminauth, the event list readiness
        // column, or the Settings tab diagnostics toggle.
        g.Section("trouble", false, s =>
        {
            // The handshake named here is the version row of the Machine API block, so a server
            // that never answers it leaves the whole group greyed. NyarAvailability takes Auto, On
            // or Off and lives in the client's own cfg, not the server's. That is why it can force
            // the group even when the handshake fails.
            s.Detail("The Nyarlathotep tabs are greyed", d => d.Bullets(
                "Garrivo has not had an answer to its handshake (.nyar api version). The server may not run Nyarlathotep, or it was still loading.",
                "Fix: press <b>Re-detect Nyarlathotep</b> in <b>Settings and Help → Connection</b>, or click the greyed header and press <b>Re-check now</b>.",
                "<b>Force-enable tabs</b> shows them anyway. NyarAvailability (Auto, On, Off) in jalnonix.Garrivo.cfg forces the group on or off."));

            // The version handshake reports the admin flag, as its Machine API row lists. So admin
            // rights gained after the handshake only show once it is re-run. The adminauth step
            // must come before re-detecting, or the new answer still reports a non-admin and the
            // tabs stay greyed.
            s.Detail("Admin tabs greyed but I am an admin", d => d.Bullets(
                "The handshake ran before you were admin.",
                "Fix: type adminauth in the F1 console, then press <b>Re-detect Nyarlathotep</b> or <b>Re-check now</b>."));

            // The api thresholds listed here (2, 4 at 0.5.2, 5) repeat the "api 4 or later
            // (Nyarlathotep 0.5.2+)" sentence in the tabs section. Change both together.
            s.Detail("Lists are empty or a tab says it is too old", d => d.Bullets(
                "A tab note says the server is too old: Live Events needs api 2, the admin tabs need api 4 (Nyarlathotep 0.5.2 or later), the Regions card needs api 5.",
                "\"General.Enabled = false\" means the master switch is off, so nothing runs.",
                "Fix: ask the server admin to update Nyarlathotep. The Settings tab's Server switches readout shows the plugin version and api level."));

            // Unstick is tied to 0.13.0 and api 8, while the guide labels itself 0.14.0. The gap
            // is intended: it tells players on an older server why the button is missing.
            s.Detail("Unstick does nothing or is missing", d => d.Bullets(
                "<b>Unstick</b> needs Nyarlathotep 0.13.0 or later (api 8).",
                "\"unit watch is off\" means [UnitWatch] Enabled is false.",
                "\"not running\" or \"no live unit\": the event has no units to move."));

            // The rc suffix follows the plain version number, as in the sample 0.13.0-rc.1.
            s.Detail("Test builds (rc)", d => d.P("A version like 0.13.0-rc.1 is a test build, not a release. Expect rough edges and report problems with diagnostics on."));

            // The readiness words in the first bullet must match, word for word, the list given in
            // the event list command row: off (event), off (pillar), off (mod), off (purge), full
            // (cap) and invalid. Only ready is left unexplained here, since it means nothing
            // blocks the event. The castle-territory bullet repeats the allowTerritory rule from
            // the spawn waves block.
            s.Detail("An event never starts", d => d.Bullets(
                $"Run {C(".nyar event list")}. The readiness column says why: off (event) means disabled, off (pillar) means its pillar is off, off (mod) means General.Enabled is false, off (purge) means the purge cooldown is running, full (cap) means MaxConcurrentEvents is reached, invalid gives the reason.",
                "Conditions (players online, cooldown, chance, time window) can hold back automatic starts. A regional trigger needs a player in its regions.",
                "Waves never spawn in castle territory unless allowTerritory is set."));

            // The three planned features named here (stats, top, zone) line up with the Planned
            // callouts and with the placeholder tabs in the tab table. The "still loading" wording
            // is shared with the player section. The menu path for Show everything is given in
            // full, since a hidden reply otherwise looks the same as no reply.
            s.Detail("\"command not found\" or no reply", d => d.Bullets(
                "Replies to sent commands show in chat. \"command not found\" means the server lacks that command: an older Nyarlathotep, a planned feature (stats, top, zone), or a typo. Type " + C(".nyar") + " to list the real commands.",
                "Admin commands answer only admins. Run adminauth first.",
                "\"still loading\" means the server's world is not ready yet. Wait and retry.",
                "No reply at all: Garrivo may hide the line. Turn on <b>Settings and Help → Chat & Diagnostics → Show everything</b>."));

            // The diagnostic toggle has to be on before the problem is repeated, or the repeated
            // run is logged without the extra detail. The [Nyar] filter narrows the client log to
            // this mod's lines. The server-side detail comes from the [Debug] VerboseLogging row
            // in the config tables, which is read at restart.
            s.Detail("Reporting a bug", d => d.Steps(
                "Turn on <b>Enable diagnostic details (verbose Nyarlathotep logging)</b> in the Nyarlathotep <b>Settings</b> tab.",
                "Repeat the problem.",
                "Send BepInEx/LogOutput.log, filtered for [Nyar]. Admins can add the server log with [Debug] VerboseLogging true."));
        });

        // The defaults note is added after every section and before Build, so it belongs to the
        // finished guide.
        g.DefaultsNote("Event lengths, wave sizes and templates are also set per event in events.json.");
        // Build runs once all sections are added, and only the built result goes into the list.
        // The builder is not used after this line.
        list.Add(g.Build());
    }
}
