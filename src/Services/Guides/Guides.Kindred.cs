/*
 * Builds the help guide for two server-side chat-command mods and appends it to the catalog list
 * the caller passes in. A single builder is created with the guide's identity, summary, version
 * text, kind and the two mod ids. Four sections are then declared in order: an introduction, a map
 * of the client's tabs, a command reference and troubleshooting. Everything is filled through
 * nested lambdas: sections hold paragraphs, bullets, callouts and named details, and details hold
 * command groups. Rows are added with Player or Admin, then chained with Also, Destructive or
 * Override. Much of the text must stay in step with text elsewhere in the method, such as tab
 * command lists with reference rows.
 */
using System.Collections.Generic;
using static Garrivo.Services.Guides.CommandRef;

namespace Garrivo.Services.Guides;

/// <summary>
/// The guide catalog.
/// </summary>
internal static partial class Guides
{
    /// <summary>
    /// Appends exactly one guide to the caller's list and reads nothing from it. The list is not
    /// searched first, so calling this twice would add two entries with the same "kindred" id. All
    /// content is assembled on a local builder, and the list is only touched by the final Add,
    /// after every section has been declared.
    /// </summary>
    private static void AddKindred(List<Guide> list)
    {
        // Arguments in order: guide id, display title, one-line summary, the mod version text, the
        // guide kind, then the ids of the two mods it covers. The same version text reappears in
        // prose later, in the disabled-command note and in a troubleshooting bullet, so changing
        // it means editing those places together.
        var b = new GuideBuilder(
            "kindred",
            "Kindred guide",
            "Every KindredCommands and KindredLogistics command, the Garrivo tabs that send them, and the fixes for common problems.",
            "KindredCommands 2.5.8 and KindredLogistics 1.6.0",
            GuideKind.ShortMod,
            "kindredcommands",
            "kindredlogistics");

        // The opening section is the only one built with open set to true. The others pass
        // false, so keep that flag as it is if sections are reordered.
        b.Section("what", open: true, s =>
        {
            // Five bullets cover what each mod adds, where they run, who may use the commands, and
            // where they keep state. The two folder paths in the last bullet are the same folders
            // the detail below breaks down file by file, so a path change must be made in both.
            s.Bullets(
                "<b>KindredCommands</b> adds server-admin chat commands: god mode and boosts, spawning, teleporting, clans, castles, regions, bosses, soul shards, dropped items, servants, prisoners and timed announcements. A few commands are open to every player, such as <b>.afk</b>, <b>.ping</b>, <b>.time</b> and <b>.staff</b>.",
                "<b>KindredLogistics</b> adds castle storage tools for players: stash your bag into your chests, pull ingredients when you craft, find items, chain stations with conveyor chests, and auto-fill braziers, devourers and unit spawners from named chests.",
                "Both mods are <b>server-side</b>. They are made by Darvek (KindredLogistics with Tessin). Garrivo does not change what they do; it gives their commands buttons and forms in the <b>Kindred</b> tab group.",
                "Most of KindredCommands is <b>admin only</b>. You must be on the server's admin list and authed (type <b>adminauth</b> in the F1 console) before the server accepts those commands.",
                "Neither mod has a BepInEx .cfg file. They save their state as JSON and text files under <b>BepInEx/config/KindredCommands/</b> and <b>BepInEx/config/KindredLogistics/</b> on the server. The commands below edit those files for you.");

            // A detail inside the opening section. It expands the two config folders named in the
            // last bullet above into their individual files.
            s.Detail("What the server files hold", d =>
            {
                // One bullet per file or file group. Where a chat command writes the file, the
                // bullet names it (.setstaff, .autoadminauth, .spawnban), which ties the reference
                // rows later in this method back to disk state. The audit file name wraps its
                // placeholder in C, so only the date part shows as code inside the path.
                d.Bullets(
                    "<b>KindredCommands/settings.json</b>: server-wide options set by commands. Blood-bound items, headgear loss, soul shard limits, flight and durability, dropped-item lifetimes, everyone-daywalker, global bat vision, reveal-map-for-all, gruel and prisoner feed changes.",
                    "<b>KindredCommands/staff.json</b>: the staff list shown by <b>.staff</b> (set with <b>.setstaff</b>).",
                    "<b>KindredCommands/autoadmin.txt</b>: SteamIDs that are adminauthed automatically on login (set with <b>.autoadminauth</b>).",
                    "<b>KindredCommands/nospawn.json</b>: units banned from spawning (<b>.spawnban</b>). Delete a line here to lift a ban; there is no unban command.",
                    "<b>KindredCommands/announcements.json</b>, <b>boss.json</b>, <b>regions.json</b> and <b>maxLevels.json</b>: announcements, locked bosses, locked/gated regions with bans and allow-lists, and each player's highest level (used by region gates).",
                    "<b>KindredCommands/audit-" + C("<date>") + ".csv</b>: a log of every chat command used, one file per server start.",
                    "<b>KindredLogistics/playerSettings.json</b>: each player's personal toggles plus the server-wide toggles.");
                // Hand edits are the only way to lift a spawn ban, because the nospawn.json bullet
                // says there is no unban command. This paragraph gives the stopped-server rule for
                // such edits, plus the one reload command that avoids a restart.
                d.P("Edit a file by hand only while the server is stopped, or the mod may overwrite your change. <b>.reloadstaff</b> re-reads staff.json and autoadmin.txt without a restart.");
            });
        });

        // Maps the client's tab group onto chat commands. Its closing note is the one the
        // troubleshooting section points back to.
        b.Section("tabs", open: false, s =>
        {
            // The count of six here must match the number of t.Row calls below, and there are
            // exactly six.
            s.P("The <b>Kindred</b> group has six tabs. Every control sends a chat command; the reply appears in chat. Neither mod sends structured data back, so Garrivo shows no live state for them.");

            // Each Row takes the tab name, a marked-up description of its controls, and a command
            // summary. The summary uses slash-separated suffixes, so ".l ss / cr" stands for .l ss
            // and .l cr.
            s.Tabs(t =>
            {
                // Eleven suffixes, one for each personal toggle row in the Logistics personal
                // toggles detail and in the same order, ss through s. Adding a toggle there means
                // adding its suffix here too.
                t.Row("Logistics",
                      "Your personal Logistics toggles (<b>Sort Stash</b>, <b>Craft Pull</b>, <b>Don't Pull Last</b>, <b>Servant Stash</b>, <b>Conveyor</b>, <b>Salvage</b>, <b>Unit Spawner</b>, <b>Brazier</b>, <b>Silent Pull</b>, <b>Silent Stash</b>), <b>Show Settings</b>, <b>Stash All</b>, and the <b>Pull item</b>, <b>Find item</b> and <b>Find chest</b> forms.",
                      ".l ss / cr / dpl / asm / co / sal / us / bz / sp / ssh / s, .stash, .pull <item> <quantity>, .fi <item>, .fc <name>");
                // Also eleven suffixes, matching the eleven server-wide toggle rows in order. p,
                // nam and trash exist only server-wide, while dpl, sp and ssh exist only as
                // personal toggles.
                t.Row("Logistics: Admin",
                      "Server-wide Logistics toggles, <b>Show Settings</b>, <b>Empty Trash</b> and the <b>Admin stash spawn</b> form. Greyed out until Garrivo sees you are authed as admin; press <b>Re-check admin</b> after adminauth.",
                      ".lg ss / p / cr / asm / co / sal / us / bz / nam / trash / s, .emptytrash, .adminstash <item> <quantity>");
                // Lists the same twelve commands that the "Anyone can use these" group adds with
                // c.Player. That is why .gear soulshardstatus, .boss list and .region list appear
                // here even though the rest of their groups are admin rows.
                t.Row("Commands",
                      "The KindredCommands that any player can use: <b>AFK</b>, <b>Ping</b>, <b>Pace</b>, <b>Server Time</b>, <b>Online Staff</b>, <b>Open Plots</b>, <b>Soulshards</b>, <b>Boss List</b>, <b>Region List</b>, the clan list pager, and the <b>Check player level</b> and <b>List clan members</b> forms.",
                      ".afk, .ping, .pace, .time, .staff, .openplots, .gear soulshardstatus, .boss list, .region list, .clan list <page>, .checklevel <player>, .clan members <clanName>");
                // The count of 22 boosts equals the rows in the three boost groups: ten value
                // rows, ten toggle rows and the two info rows, state and players.
                t.Row("Admin: Players",
                      "Commands aimed at a player (type the player's name; your own name to target yourself): revive, kill, stay down, heart count, teleport, reveal map, unlock, god and mortal, cooldowns, buffs, spectate, rename, unbind and swap, fly, give, blood potions, all 22 boosts, gear repair and break, clan add/kick/role, player info and SteamID tools. Greyed out until you are authed as admin.",
                      ".revivetarget, .revive, .killplayer, .staydown, .playerheartcount, .teleport, .revealmap, .unlock, .god, .mortal, .resetcooldown, .listbuffs, .spectate, .rename, .unbindplayer, .swapplayers, .fly, .flyup, .flydown, .flylevel, .flyheight, .flyobstacleheight, .buff, .debuff, .give, .bloodpotion, .bloodpotionmix, .bst ..., .gear repair / break / soulsharddurability, .clan add / kick / changerole, .playerinfo, .idcheck, .assignsteamID");
                // Only the boss lock and unlock commands are listed here. Boss modify,
                // modifyprimal and teleportto belong to Admin: World, so the .boss group is split
                // across two tabs.
                t.Row("Admin: Server",
                      "Server-wide controls: <b>Reveal map (all)</b>, <b>Clean lost shards</b>, <b>Daywalker (all)</b>, <b>Bat vision (all)</b>, set time, force respawn, announcements, dropped items, regions, boss locks, soul shard rules, clan rename, prisoners (feed and gruel settings too) and staff. Greyed out until you are authed as admin.",
                      ".revealmapforallplayers, .cleancontainerlessshards, .everyonedaywalker, .globalbatvision, .settime, .forcerespawn, .announce ..., .dropitems ..., .region ..., .boss lock / unlock / lockprimal / unlockprimal, .gear headgear / soulshardflight / togglesoulsharddropmanagement / destroyallshards / soulshardlimit / soulsharddurabilitytime, .clan rename, .prisoner gruel / grueltransform / feed / feeddefault / gruelsettings / feedsettings, .reloadstaff, .reloadadmin, .autoadminauth, .setstaff, .removestaff, .toggleadmin");
                // Gear commands are split by reach. Single-player repair and break sit on Admin:
                // Players, and the radius forms repairall and breakall sit here.
                t.Row("Admin: World",
                      "<b>Where am I</b>, teleport horses, item and NPC search, spawning, boss level and teleport, castle tools (<b>Relocate Reset</b>, claim), servants, gear repair/break in a radius, <b>Longest offline</b>, clan castles and blood-bound items, plus heart tools (incoming decay, freeze and thaw) and plot lookups. Greyed out until you are authed as admin.",
                      ".whereami, .teleporthorse, .search item / npc, .spawnnpc, .customspawn, .customspawnat, .despawnnpc, .spawnhorse, .spawnban, .boss modify / modifyprimal / teleportto, .relocatereset, .claim, .servant ..., .gear repairall / breakall, .longestofflinecastles, .clan castles, .bloodbound add / remove, .incomingdecay, .freezeheart, .thawheart, .plotsowned, .frozenhearts, .clanplotsowned, .teleporttoplot, .plotinfo");
            });

            // The Mono spans are built one by one so that each disabled command shows as code. The
            // "Nothing happens" troubleshooting bullet points back to this note as "the warning
            // under Garrivo's tabs".
            s.Callout(CalloutKind.Note,
                "Every admin form needs a player name where it asks for one. To target yourself, type your own name." +
                "<br>• KindredCommands 2.5.8 itself disables " + C(".showhair") + ", " + C(".unbindall") + ", " + C(".wipe") + ", " + C(".commencewipe") + ", " + C(".cancelwipe") + " and " + C(".clan fix") + " (they are commented out in its source), so Garrivo has no buttons for them and typing them in chat does nothing." +
                "<br>• Names with spaces, such as an announcement message or a clan name, are sent in quotes for you. A value with a double quote or a backslash is refused.");
            // Restates for the tabs what the boss list rows say: only locked bosses are listed. It
            // points to .search npc because a boss must be named by prefab before it can be
            // locked, and the list stays empty until something is.
            s.P("<b>Boss List</b> (on <b>Commands</b>) and <b>List Locked Bosses</b> (on <b>Admin: World</b>) list only the bosses an admin has locked, not every boss. Use <b>.search npc</b> to find boss prefab names.");
        });

        // Third and largest section. A usage legend and an admin callout come first, then one
        // Detail per command family, each holding one or more Commands groups of rows.
        b.Section("commands", open: false, s =>
        {
            // Sets the notation every usage string below follows: angle brackets mark required
            // arguments and square brackets mark optional ones. The legend renders the required
            // sample with A, the same helper rows use when naming an argument in their prose.
            s.P("How to read a row: " + A("x") + " is required, " + C("[x]") + " is optional. A " + A("player") + " argument takes a character name (not case-sensitive) or a SteamID64. Where a player argument is optional, leaving it out targets you. Put names with spaces in straight double quotes; quotes pasted from outside the game are not recognised.");
            // The admin requirement and the [denied] reply are stated once here. Rows show admin
            // status only by being added with c.Admin instead of c.Player.
            s.Callout(CalloutKind.AdminOnly,
                "Admin rows need you on the server's admin list and authed with <b>adminauth</b> in the F1 console. Otherwise the server replies " + C("[denied]") + ".");

            // The Logistics details come first, and each passes the logistics mod id to Commands.
            // The later groups call the form without an id.
            s.Detail("Logistics: stash and find (players)", d =>
            {
                // This condition covers every row in the detail, so it is a paragraph and is not
                // repeated per command. The troubleshooting Logistics bullets restate it with the
                // downed, dead and PvP limits added.
                d.P("These work only inside a castle territory you belong to. You can also stash by double-tapping R with your inventory open, or double-clicking the sort button when Sort Stash is on.");

                d.Commands("Stash and find", "kindredlogistics", c =>
                {
                    // Row arguments are the id, the usage string and the description. The id is
                    // the full command path without its dot.
                    c.Player("stash", ".stash", "Sends every item in your inventory except the hotbar to the chests in your territory.");
                    // quantity is optional and defaults to 1, so ".pull Bone" takes one. The
                    // quoted failure message is the off state of the server-wide .lg p toggle,
                    // which has no personal counterpart.
                    c.Player("pull", ".pull <item> [quantity]", "Takes an item out of your territory's chests into your inventory. " + A("quantity") + " defaults to 1. Fails with \"Pulling is globally disabled\" if an admin turned pull off.");
                    // The usage uses the short alias .fi, and the long spelling goes into Also.
                    // Most rows below follow the same short-in-usage, long-in-Also pattern.
                    c.Player("finditem", ".fi <item>", "Lists the chests in your territory that hold the item.").Also(".finditem <item>");
                    c.Player("findchest", ".fc <name>", "Lists the chests whose name contains the text, for example " + C(".fc salvage") + ".").Also(".findchest <name>");
                });
            });

            // The title carries both the group name and its short form. Every row's usage uses .l,
            // and each Also gives the .logistics spelling.
            s.Detail("Logistics: personal toggles (.logistics, short .l)", d =>
            {
                // Two rules that every row below depends on: a feature needs both the personal and
                // the server-wide toggle on, and only Don't Pull Last starts on. Example: with .l
                // co on but .lg co off, Conveyor shows as "Server Off" in .l s.
                d.P("Each toggle flips your own setting and replies with its new state. A feature works only when both your toggle and the server-wide toggle are on. New players start with everything off except <b>Don't Pull Last</b>. Check yours with <b>.l s</b>.");

                d.Commands("Personal toggles", "kindredlogistics", c =>
                {
                    c.Player("logistics sortstash", ".l ss", "Sort Stash: double-clicking the inventory sort button stashes your items.").Also(".logistics sortstash");
                    c.Player("logistics craftpull", ".l cr", "Craft Pull: right-click a recipe at a station to pull its missing ingredients from your chests.").Also(".logistics craftpull");
                    // The only personal toggle that starts on. The paragraph above and the
                    // troubleshooting bullet about taking everything both rely on this default.
                    c.Player("logistics dontpulllast", ".l dpl", "Don't Pull Last: pulling leaves one of each item in the chest, so labelled chests keep their slot. On by default.").Also(".logistics dontpulllast");
                    c.Player("logistics autostashmissions", ".l asm", "Servant Stash: servants back from missions stash their loot into your chests, or into chests named \"spoils\".").Also(".logistics autostashmissions");
                    // Numbers pair senders with receivers: a chest named with s2 feeds only
                    // receivers named with r2. Anything that does not fit goes to a chest named
                    // overflow.
                    c.Player("logistics conveyor", ".l co", "Conveyor: moves items from sender chests and stations (name contains s1, s2…) to receivers with the same number (r1, r2…). Leftovers go to chests named \"overflow\".").Also(".logistics conveyor");
                    c.Player("logistics salvage", ".l sal", "Salvage: items placed in a chest named \"salvage\" are sent to a devourer.").Also(".logistics salvage");
                    // The usage keeps .l us. The text warns that the mod's own usage text names .l
                    // sp, which is the Silent Pull toggle two rows down.
                    c.Player("logistics unitspawner", ".l us", "Unit Spawner: a chest named \"spawner\" refills tombs, vermin nests and stygian spawners. The mod's own usage text says .l sp, but that is Silent Pull.").Also(".logistics unitspawner");
                    c.Player("logistics brazier", ".l bz", "Brazier: a chest named \"brazier\" refuels your braziers.").Also(".logistics brazier");
                    c.Player("logistics silentpull", ".l sp", "Silent Pull: stops the chat messages saying where pulled items came from.").Also(".logistics silentpull");
                    c.Player("logistics silentstash", ".l ssh", "Silent Stash: stops the chat messages saying where stashed items went.").Also(".logistics silentstash");
                    // The settings row comes last, matching the trailing s in the Logistics tab's
                    // suffix list. The troubleshooting section tells players to run it first.
                    c.Player("logistics settings", ".l s", "Shows your toggles. \"Server Off\" means an admin has the feature off for everyone.").Also(".logistics settings");
                });
            });

            // Mirrors the personal toggle detail on the server side, with .lg in place of .l, and
            // every row is admin.
            s.Detail("Logistics: server-wide toggles (admin, .logisticsglobal, short .lg)", d =>
            {
                // The defaults listed here must agree with the per-row notes. The three features
                // named as off (Unit Spawner, Brazier, Named) are exactly the three rows below
                // that say "Off by default".
                d.P("Each toggle flips the setting for the whole server and replies with its new state. Defaults: Sort Stash, Pull, Craft Pull, Servant Stash, Conveyor, Salvage and Trash on; Unit Spawner, Brazier and Named off.");

                d.Commands("Server-wide toggles", "kindredlogistics", c =>
                {
                    c.Admin("logisticsglobal sortstash", ".lg ss", "Allows or blocks Sort Stash for everyone.").Also(".logisticsglobal sortstash");
                    // Pull has no personal toggle, so this flag alone decides whether .pull works
                    // for anyone.
                    c.Admin("logisticsglobal pull", ".lg p", "Allows or blocks .pull for everyone. There is no personal toggle for pull.").Also(".logisticsglobal pull");
                    c.Admin("logisticsglobal craftpull", ".lg cr", "Allows or blocks Craft Pull for everyone.").Also(".logisticsglobal craftpull");
                    c.Admin("logisticsglobal autostashmissions", ".lg asm", "Allows or blocks servant mission auto-stash.").Also(".logisticsglobal autostashmissions");
                    c.Admin("logisticsglobal conveyor", ".lg co", "Allows or blocks conveyor chests and stations.").Also(".logisticsglobal conveyor");
                    c.Admin("logisticsglobal salvage", ".lg sal", "Allows or blocks \"salvage\" chests.").Also(".logisticsglobal salvage");
                    c.Admin("logisticsglobal unitspawner", ".lg us", "Allows or blocks \"spawner\" chests. Off by default.").Also(".logisticsglobal unitspawner");
                    c.Admin("logisticsglobal brazier", ".lg bz", "Allows or blocks \"brazier\" chests. Off by default.").Also(".logisticsglobal brazier");
                    // Unlike the plain allow/block rows, this one enables special brazier names.
                    // prox burns only with an ally within 20 m, and night also burns at night.
                    c.Admin("logisticsglobal named", ".lg nam", "Allows named braziers: a brazier named \"prox\" burns only while an allied player is within 20 m, and \"night\" keeps it lit at night too. Off by default.").Also(".logisticsglobal named");
                    // Governs the trash chests that .emptytrash, in the admin tools detail below,
                    // deletes.
                    c.Admin("logisticsglobal trash", ".lg trash", "Allows or blocks emptying chests named \"trash\".").Also(".logisticsglobal trash");
                    c.Admin("logisticsglobal settings", ".lg s", "Shows every server-wide toggle.").Also(".logisticsglobal settings");
                });
            });

            s.Detail("Logistics: admin tools", d =>
            {
                // Both rows are admin, and both act on the territory you stand in, not on a named
                // one.
                d.Commands("Admin tools", "kindredlogistics", c =>
                {
                    // Worked default: .adminstash with no quantity creates one item and stashes it
                    // into that territory's chests.
                    c.Admin("adminstash", ".adminstash <item> [quantity]", "Creates items and stashes them into the chests of the territory you stand in. " + A("quantity") + " defaults to 1.");
                    // Marked Destructive because the text says the deleted items cannot be
                    // recovered. All four listed preconditions must hold: allied, alive, out of
                    // PvP combat, and castle not under attack.
                    c.Admin("emptytrash", ".emptytrash", "Deletes everything in every chest named \"trash\" in the territory you stand in. You must be allied with its heart, alive, out of PvP combat, and the castle must not be under attack. The items cannot be recovered.").Destructive();
                });
            });

            // Command groups from here on pass no mod id, unlike the Logistics groups above.
            s.Detail("KindredCommands: player commands", d =>
            {
                d.Commands("Anyone can use these", c =>
                {
                    c.Player("afk", ".afk", "Shows a sleeping animation and locks WASD movement. Use again to stop.");
                    // Override carries a note that the command's declared optional mode argument
                    // is never read. That is why the usage shows no argument.
                    c.Player("ping", ".ping", "Shows your latency in milliseconds.").Also(".p").Override("the source's optional mode argument is never read (PingCommands.cs)");
                    c.Player("pace", ".pace", "Matches your walking speed to the nearest NPC so you can walk beside it. Use again to go back to normal. Fails if the NPC is too fast.");
                    c.Player("time", ".time", "Shows the server's clock time.");
                    c.Player("staff", ".staff", "Lists staff members who are online, with their rank.");
                    c.Player("checklevel", ".cl <player>", "Shows the highest level the player has reached.").Also(".checklevel <player>");
                    c.Player("openplots", ".op", "Counts open and decaying castle plots in each region.").Also(".openplots");
                    // page defaults to 1, so ".clan list" and ".clan list 1" show the same first
                    // page of newest clans. The Also form keeps the same optional page.
                    c.Player("clan list", ".clan list [page]", "Lists clans on the server, newest first. " + A("page") + " defaults to 1.").Also(".c l [page]");
                    c.Player("clan members", ".clan members <clanName>", "Lists a clan's members and their roles.").Also(".c m <clanName>");
                    // Boss and region commands are split by permission. list is a player row here,
                    // while lock, unlock and the rest are admin rows in the Bosses and Regions
                    // details.
                    c.Player("boss list", ".boss list", "Lists the bosses an admin has locked.").Also(".boss ls");
                    // Has no Also because its short form l is shared with region lock, as the
                    // Regions paragraph explains.
                    c.Player("region list", ".region list", "Lists locked and gated regions with their level gates.");
                    c.Player("gear soulshardstatus", ".gear sss", "Shows each soul shard type: how many exist, the drop limit and whether one can drop.").Also(".gear soulshardstatus");
                });
            });

            // toggleadmin and reloadadmin change the server's admin list. The other four rows
            // manage the separate staff list that .staff displays.
            s.Detail("Admin access and staff", d =>
            {
                d.Commands("Admin access and staff", c =>
                {
                    c.Admin("toggleadmin", ".toggleadmin <player>", "Adds the player to the admin list and auths them, or removes and de-auths them.");
                    c.Admin("reloadadmin", ".reloadadmin", "Saves and re-reads the server's admin list.");
                    // Toggles your own entry in autoadmin.txt, the file the introduction lists and
                    // .reloadstaff re-reads. It saves typing adminauth after every login.
                    c.Admin("autoadminauth", ".autoadminauth", "Adds or removes you from the auto-auth list, so you are adminauthed on every login.");
                    // The rank is shown by .staff only. Admin powers come from toggleadmin, not
                    // from this list.
                    c.Admin("setstaff", ".setstaff <player> <rank>", "Lists the player as staff with a rank shown by .staff. Grants no powers.");
                    c.Admin("removestaff", ".removestaff <player>", "Removes the player from the staff list.");
                    c.Admin("reloadstaff", ".reloadstaff", "Re-reads staff.json and the other KindredCommands lists from disk.");
                });
            });

            // Commands that act on a character's identity, name or unlock progress, not on its
            // current combat state.
            s.Detail("Player accounts and progress", d =>
            {
                d.Commands("Accounts and progress", c =>
                {
                    c.Admin("playerinfo", ".pinfo <player>", "Shows SteamID, online status, last seen, highest level, clan, position and every castle with its territory index and heart time.").Also(".playerinfo <player>");
                    c.Admin("idcheck", ".idcheck <steamid>", "Shows which character a SteamID is bound to.");
                    c.Admin("assignsteamID", ".asid <player> <steamid>", "Binds a SteamID to a character. The player who owns that SteamID logs into this character.").Also(".assignsteamID <player> <steamid>");
                    // Marked Destructive because the player is kicked and gets a fresh character
                    // on next login. The text names .swapplayers or .assignsteamID as the way to
                    // reattach the old one.
                    c.Admin("unbindplayer", ".unbindplayer <player>", "Detaches the player's SteamID from the character and kicks them; they make a new character on next login. The old body, name and castles stay. Undo with .swapplayers or .assignsteamID.").Destructive();
                    c.Admin("swapplayers", ".swapplayers <player1> <player2>", "Swaps the SteamIDs of two characters and kicks both. Run it again to swap back.");
                    // Two rows share the id "rename" and differ only in usage. With one argument
                    // you rename yourself; with two, the first argument names the target. Example:
                    // ".rename Nightfall" renames you.
                    c.Admin("rename", ".rename <newName>", "Renames you. Letters and digits only, up to 20 bytes, and not already taken.");
                    c.Admin("rename", ".rename <player> <newName>", "Renames another player. Clanmates may still see the old name on the map.");
                    // Marked Destructive because the journal completion and unlocks cannot be
                    // undone. DLC content is left alone.
                    c.Admin("unlock", ".unlock <player>", "Completes the player's journal and unlocks V Blood abilities, waypoints and the map. Does not unlock DLC. Cannot be undone.").Destructive();
                    c.Admin("revealmap", ".revealmap [player]", "Reveals the whole map for the player. They must relog to see it.");
                    // The all-players form persists as RevealMapToAll in settings.json, which is
                    // why the introduction lists reveal-map-for-all among that file's options.
                    c.Admin("revealmapforallplayers", ".revealmapforallplayers", "Reveals the map for every player, now and for new players. Online players must relog. Saved in settings.json (RevealMapToAll).");
                });
            });

            // Most rows take an optional player that, per the legend, targets you when left out.
            s.Detail("Player state: god, buffs, revive, teleport", d =>
            {
                d.Commands("Player state", c =>
                {
                    // The numbers match the value boost defaults (attack speed 10, damage 10000,
                    // health 100000, speed 15, yield 10). So .god equals each value boost run with
                    // no value, plus eight of the ten toggle boosts: every one except fly and sun
                    // invulnerable.
                    c.Admin("god", ".god [player]", "Gives every boost at once: attack speed 10, damage 10000, health 100000, speed 15, yield 10, bat vision, no aggro, no blood drain, no cooldowns, no durability loss, immaterial, invincible and shrouded.");
                    c.Admin("mortal", ".mortal [player]", "Removes god mode and every boost.");
                    // returnToStart defaults to true, so turning spectate off with no arguments
                    // returns the player to where spectating began.
                    c.Admin("spectate", ".spectate [player] [returnToStart]", "Toggles invisible observer mode. When turned off with " + A("returnToStart") + " true (the default) the player goes back to where they started.");
                    // duration has three meanings: 0, the default, keeps the buff's own length; -1
                    // makes it permanent; any other number is seconds. Example: ".buff <buff>
                    // <yourName> 30" lasts thirty seconds.
                    c.Admin("buff", ".buff <buff> [player] [duration] [immortal]", "Applies a buff by name or PrefabGUID. " + A("duration") + ": 0 = the buff's normal length (default), -1 = permanent, otherwise seconds. " + A("immortal") + " true keeps it through death. Some buffs break things; test first.");
                    c.Admin("debuff", ".debuff <buff> [player]", "Removes a buff by name or PrefabGUID.");
                    c.Admin("listbuffs", ".listbuffs [player]", "Lists every buff on the player.");
                    c.Admin("resetcooldown", ".cd [player]", "Resets all ability and skill cooldowns.").Also(".resetcooldown [player]");
                    c.Admin("revive", ".revive [player]", "Picks a downed player up. A fully dead player is sent to their coffin.");
                    c.Admin("revivetarget", ".revivetarget", "Revives the downed player under your cursor.");
                    // The only instant-kill row here, hence Destructive. .staydown below downs the
                    // player instead of killing them.
                    c.Admin("killplayer", ".killplayer <player>", "Kills the player at once.").Destructive();
                    c.Admin("staydown", ".staydown <player>", "Downs the player; respawning does not get them up until someone revives them.");
                    // Only the game's heart count for the player changes, and the text says it
                    // corrects itself when they next place a heart.
                    c.Admin("playerheartcount", ".playerheartcount <amount> <player>", "Sets how many castle hearts the game thinks the player has. It corrects itself when they place a heart.");
                    // y is height, so coordinates read from .whereami go in x, y, z order. player
                    // is optional and defaults to you.
                    c.Admin("teleport", ".teleport <x> <y> <z> [player]", "Teleports to world coordinates (" + A("y") + " is height). Get coordinates from .whereami.");
                });
            });

            s.Detail("Flying", d =>
            {
                // Floor height defaults to 30 and obstacle clearance to 7. flyheight and
                // flyobstacleheight take no player argument, so they only change your own values.
                d.Commands("Flying", c =>
                {
                    c.Admin("fly", ".fly [player]", "Toggles flight.");
                    // The short forms are symbols, .f^ for up and .fv for down, with the long
                    // forms in Also.
                    c.Admin("flyup", ".f^ [player]", "Raises the flyer one floor.").Also(".flyup [player]");
                    c.Admin("flydown", ".fv [player]", "Lowers the flyer one floor.").Also(".flydown [player]");
                    c.Admin("flylevel", ".flylevel <floor> [player]", "Sets the flyer to a floor number.");
                    c.Admin("flyheight", ".flyheight [height]", "Sets your own floor height. Default 30.");
                    c.Admin("flyobstacleheight", ".flyobstacleheight [height]", "Sets how far you rise above obstacles you fly into. Default 7.");
                });
            });

            // The title carries the short form .bst, which every row's usage then uses.
            s.Detail("Boosts (.boost, short .bst)", d =>
            {
                // Explains the split into the groups below. Each value boost has a set row and a
                // matching remove row, while each toggle boost has one row that flips it.
                d.P("Value boosts set a number until removed. Toggle boosts flip on or off each time. <b>.mortal</b> removes them all.");

                d.Commands("Value boosts", c =>
                {
                    // Each value boost has a short Also, and its remove partner adds an r in
                    // front: as and ras, d and rd, h and rh.
                    c.Admin("boost attackspeed", ".bst attackspeed [speed] [player]", "Sets an attack speed multiplier. Default 10.").Also(".bst as");
                    c.Admin("boost removeattackspeed", ".bst removeattackspeed [player]", "Removes the attack speed boost.").Also(".bst ras");
                    c.Admin("boost damage", ".bst damage [damage] [player]", "Sets a damage boost. Default 10000.").Also(".bst d");
                    c.Admin("boost removedamage", ".bst removedamage [player]", "Removes the damage boost.").Also(".bst rd");
                    c.Admin("boost health", ".bst health [health] [player]", "Sets a health boost. Default 100000.").Also(".bst h");
                    c.Admin("boost removehealth", ".bst removehealth [player]", "Removes the health boost.").Also(".bst rh");
                    c.Admin("boost speed", ".bst speed [speed] [player]", "Sets movement speed. Default 15.").Also(".bst s");
                    c.Admin("boost removespeed", ".bst removespeed [player]", "Removes the speed boost.").Also(".bst rs");
                    c.Admin("boost yield", ".bst yield [yield] [player]", "Sets a resource yield multiplier. Default 10.").Also(".bst y");
                    c.Admin("boost removeyield", ".bst removeyield [player]", "Removes the yield boost.").Also(".bst ry");
                });

                // Toggle boosts have no remove rows, because running one again turns it off, and
                // .mortal clears them all.
                d.Commands("Toggle boosts", c =>
                {
                    c.Admin("boost batvision", ".bst batvision [player]", "See creatures while in bat form.").Also(".bst bv");
                    c.Admin("boost fly", ".bst fly [player]", "Flight.").Also(".bst f");
                    c.Admin("boost noaggro", ".bst noaggro [player]", "Enemies ignore the player.").Also(".bst na");
                    c.Admin("boost noblooddrain", ".bst noblooddrain [player]", "Blood does not drain.").Also(".bst nb");
                    c.Admin("boost nocooldown", ".bst nocooldown [player]", "No ability cooldowns.").Also(".bst nc");
                    c.Admin("boost nodurability", ".bst nodurability [player]", "Gear does not lose durability.").Also(".bst nd");
                    c.Admin("boost immaterial", ".bst immaterial [player]", "Turns the immaterial effect on or off.").Also(".bst i");
                    // Invincible also grants sun immunity, which overlaps with the suninvulnerable
                    // row at the end of this group.
                    c.Admin("boost invincible", ".bst invincible [player]", "Takes no damage. Also gives sun immunity.").Also(".bst inv");
                    c.Admin("boost shrouded", ".bst shrouded [player]", "Turns the shrouded effect on or off.").Also(".bst sh");
                    c.Admin("boost suninvulnerable", ".bst suninvulnerable [player]", "Immune to sunlight.").Also(".bst suninv");
                });

                // Read-only rows. They are still counted in the 22 boosts on the Admin: Players
                // tab.
                d.Commands("Boost info", c =>
                {
                    c.Admin("boost state", ".bst state [player]", "Lists the player's active boosts and values.");
                    c.Admin("boost players", ".bst players", "Lists every boosted player.");
                });
            });

            // Three groups: giving items, finding prefab names, and changing which items survive
            // death.
            s.Detail("Items, potions and search", d =>
            {
                d.Commands("Items and blood potions", c =>
                {
                    // Takes a prefab name or a numeric PrefabGUID. .search item below is how to
                    // find the name.
                    c.Admin("give", ".give <item> [quantity]", "Gives you an item by prefab name or PrefabGUID. " + A("quantity") + " defaults to 1.").Also(".g <item> [quantity]");
                    // All arguments are optional. By the stated defaults, .bp alone gives Frailed
                    // blood at quality 100.
                    c.Admin("bloodpotion", ".bp [type] [quality] [quantity]", "Gives Blood Merlot. " + A("type") + " is a blood type (Frailed, Creature, Warrior, Rogue, Brute, Scholar, Worker, Mutant, Draculin, Corrupted…; default Frailed), " + A("quality") + " 0-100 (default 100).").Also(".bloodpotion [type] [quality] [quantity]");
                    // Both blood pairs follow the .bp type and quality rules. secondaryTrait must
                    // be 1, 2 or 3.
                    c.Admin("bloodpotionmix", ".bpm [primaryType] [primaryQuality] [secondaryType] [secondaryQuality] [secondaryTrait] [quantity]", "Gives Blood Merlot with a secondary blood type. " + A("secondaryTrait") + " picks trait option 1-3.").Also(".bloodpotionmix ...");
                });

                // Both rows page their results. The names found feed .give, .bloodbound, spawning
                // and servant rows.
                d.Commands("Search (.search)", c =>
                {
                    c.Admin("search item", ".search item <search> [page]", "Finds item prefab names containing the text, for .give and .bloodbound.").Also(".search i");
                    c.Admin("search npc", ".search npc <search> [page]", "Finds unit prefab names containing the text, for spawning and servants.").Also(".search n");
                });

                d.Commands("Blood-bound items (.bloodbound, short .blb)", c =>
                {
                    // The change is made on the server. The text warns that players' tooltips keep
                    // showing the old state.
                    c.Admin("bloodbound add", ".blb add <descriptor>", "Makes an item blood-bound (kept on death) by prefab name or PrefabGUID. Players' tooltips still show the old state.").Also(".bloodbound a <descriptor>");
                    c.Admin("bloodbound remove", ".blb remove <descriptor>", "Makes an item drop on death again.").Also(".bloodbound r <descriptor>");
                });
            });

            s.Detail("Gear and soul shards (.gear)", d =>
            {
                // These names are the valid values for ssl's optional shardType. Adam is an
                // alternate name for TheMonster, and All covers every type.
                d.P("Shard types for " + A("shardType") + ": TheMonster (or Adam), Solarus, WingedHorror, Megara, Dracula, or All.");

                d.Commands("Gear", c =>
                {
                    c.Admin("gear repair", ".gear repair [player]", "Fully repairs the player's gear.").Also(".gear r");
                    c.Admin("gear break", ".gear break [player]", "Breaks all of the player's gear.").Also(".gear b");
                    c.Admin("gear repairall", ".gear repairall [range]", "Repairs gear for every player within range. Default 10.").Also(".gear ra");
                    c.Admin("gear breakall", ".gear breakall [range]", "Breaks gear for every player within range. Default 10.").Also(".gear ba");
                    c.Admin("gear headgear", ".gear headgear", "Toggles whether headgear is lost on death.").Also(".gear hg");
                });

                d.Commands("Soul shards", c =>
                {
                    c.Admin("gear togglesoulsharddropmanagement", ".gear tssdm", "Toggles KindredCommands' soul shard drop management (the limits below).").Also(".gear togglesoulsharddropmanagement");
                    // Leaving out shardType sets every type at once, so ".gear ssl 1" caps each
                    // shard type at one copy. The limits belong to the drop management toggled one
                    // row up.
                    c.Admin("gear soulshardlimit", ".gear ssl <limit> [shardType]", "Sets how many of a shard may exist before its boss stops dropping new ones (when relics are unique). Leave " + A("shardType") + " out to set all.").Also(".gear soulshardlimit");
                    c.Admin("gear soulshardflight", ".gear ssf", "Toggles whether carrying a soul shard blocks bat flight.").Also(".gear soulshardflight");
                    c.Admin("gear soulsharddurability", ".gear ssd <durability> [player]", "Sets the durability of every shard in the player's inventory.").Also(".gear soulsharddurability");
                    // With no seconds, the game default returns, so running it bare acts as a
                    // reset.
                    c.Admin("gear soulsharddurabilitytime", ".gear ssdt [seconds]", "Sets how many seconds shards last before breaking. Leave " + A("seconds") + " out to restore the game default.").Also(".gear soulsharddurabilitytime");
                    // Irreversible and broad: it reaches shards equipped, carried, stored, on the
                    // ground and on pedestals.
                    c.Admin("gear destroyallshards", ".gear destroyallshards", "Destroys every soul shard: equipped, in inventories and chests, on the ground and on pedestals. Cannot be undone.").Destructive();
                });
            });

            // Every usage spells out .dropitems because, as the paragraph explains, the group has
            // no usable short form. Each subcommand still has its own short Also.
            s.Detail("Dropped items (.dropitems)", d =>
            {
                d.P("This group has no short form; type <b>.dropitems</b>. (The source declares its description in the short-form slot, so the only working short form is that whole sentence.) Lifetimes are saved in settings.json; item lifetimes do not apply to shards or player containers.");

                d.Commands("Dropped items", c =>
                {
                    // There are two lifetimes. This one applies while players are nearby (game
                    // default 300 seconds); lifetimewhendisabled below applies when no one is.
                    c.Admin("dropitems lifetime", ".dropitems lifetime <seconds>", "Sets how long dropped items last while players are nearby. The game's default is 300.").Also(".dropitems lt <seconds>");
                    c.Admin("dropitems removelifetime", ".dropitems removelifetime", "Returns dropped items to the game's lifetime.").Also(".dropitems rlt");
                    c.Admin("dropitems lifetimewhendisabled", ".dropitems lifetimewhendisabled [seconds]", "Sets how long dropped items last when no one is nearby. Default 300.").Also(".dropitems ltwd");
                    c.Admin("dropitems shardlifetime", ".dropitems shardlifetime [seconds]", "Sets how long dropped soul shards last. Default 3600.").Also(".dropitems slt");
                    // All four clear rows are Destructive. The radius forms require a radius,
                    // while the clearall forms take none and act on the whole world.
                    c.Admin("dropitems clear", ".dropitems clear <radius>", "Deletes dropped items within the radius around you. Cannot be undone.").Also(".dropitems c <radius>").Destructive();
                    c.Admin("dropitems clearall", ".dropitems clearall", "Deletes every dropped item in the world. Cannot be undone.").Also(".dropitems ca").Destructive();
                    c.Admin("dropitems clearshards", ".dropitems clearshards <radius>", "Deletes dropped soul shards within the radius. Cannot be undone.").Also(".dropitems cs <radius>").Destructive();
                    c.Admin("dropitems clearallshards", ".dropitems clearallshards", "Deletes every dropped soul shard in the world. Cannot be undone.").Also(".dropitems cas").Destructive();
                });
            });

            s.Detail("Spawning NPCs and horses", d =>
            {
                // Ties spawning to .search npc for names and to the spawnban row below, which
                // blocks these commands.
                d.P("Find unit names with <b>.search npc</b>. Units on the spawn-ban list cannot be spawned.");

                d.Commands("Spawning", c =>
                {
                    // count defaults to 1, and a level of -1 keeps the unit's own level. So ".spwn
                    // <character> 3" spawns three at their normal level.
                    c.Admin("spawnnpc", ".spwn <character> [count] [level]", "Spawns units at your position. " + A("count") + " defaults to 1; " + A("level") + " -1 keeps the unit's own level.").Also(".spawnnpc <character> [count] [level]");
                    // Stated defaults: quality 0, consumable true, and duration -1, meaning the
                    // unit lives until killed.
                    c.Admin("customspawn", ".cspwn <unit> [type] [quality] [consumable] [duration] [level]", "Spawns a unit at your position with a set blood type, quality 0-100 (default 0), whether it can be fed on (default true), lifetime in seconds (-1, the default, lasts until killed) and level.").Also(".customspawn ...");
                    c.Admin("customspawnat", ".cspwnat <unit> <x> <y> <z> [type] [quality] [consumable] [duration] [level]", "Same as .customspawn at world coordinates; " + A("y") + " is height.").Also(".customspawnat ...");
                    // Marked Destructive because it kills every matching unit within the radius,
                    // 25 by default. The text also warns about cost.
                    c.Admin("despawnnpc", ".dspwn <character> [radius]", "Kills every unit of that type within the radius (default 25). Expensive; use sparingly.").Also(".despawnnpc <character> [radius]").Destructive();
                    // There is no unban command, so the row points at nospawn.json, matching the
                    // introduction's bullet and the troubleshooting bullet for that file.
                    c.Admin("spawnban", ".spawnban <character> <reason>", "Bans a unit from .spawnnpc and .customspawn. Remove the ban by deleting its line in nospawn.json.");
                    c.Admin("spawnhorse", ".sh <speed> <acceleration> <rotation> [num]", "Spawns horses near you with the given stats. " + A("num") + " defaults to 1.").Also(".spawnhorse <speed> <acceleration> <rotation> [num]");
                    // radius defaults to 5, so only tamed horses within that distance are pulled
                    // when it is left out.
                    c.Admin("teleporthorse", ".teleporthorse [radius]", "Pulls tamed horses within the radius (default 5) to you, for stuck or desynced horses.");
                });
            });

            s.Detail("Bosses (.boss)", d =>
            {
                // primalBoss arguments take one of these short names. The closing sentence points
                // to where the one player-facing boss command lives.
                d.P("Primal names: Lidia, Rufus, Errol, Quincey, Keely, Angram, Domina, Vincent, Octavian, Poloma, Ungora, Goreswine, Leandra, Bane, Kriig, Foulrot. <b>.boss list</b> is in the player commands.");

                d.Commands("Bosses", c =>
                {
                    // Locks are per boss, and .boss list shows only locked ones.
                    c.Admin("boss lock", ".boss lock <boss>", "Stops a V Blood boss from spawning; tracking it says it is locked.").Also(".boss l <boss>");
                    c.Admin("boss unlock", ".boss unlock <boss>", "Lets a locked boss spawn again.").Also(".boss u <boss>");
                    c.Admin("boss lockprimal", ".boss lockprimal <primalBoss>", "Stops a primal boss from spawning.").Also(".boss lp <primalBoss>");
                    c.Admin("boss unlockprimal", ".boss unlockprimal <primalBoss>", "Lets a locked primal boss spawn again.").Also(".boss up <primalBoss>");
                    c.Admin("boss modify", ".boss modify <boss> <level>", "Changes the level of the nearest copy of the boss until it respawns. Works during its blood walk.").Also(".boss m <boss> <level>");
                    c.Admin("boss modifyprimal", ".boss modifyprimal <boss> <level>", "Changes the level of the nearest copy of a primal boss until it respawns.").Also(".boss mp <boss> <level>");
                    // whichOne picks among several live copies, using the number that the first
                    // reply prints.
                    c.Admin("boss teleportto", ".boss teleportto <boss> [whichOne]", "Teleports you to the boss. If several are up, add the number from the reply.").Also(".boss tt <boss> [whichOne]");
                });
            });

            s.Detail("Regions (.region)", d =>
            {
                // Worked case of the shared short form: ".region l" alone lists, and ".region l
                // dunley" locks. That is why the lock row below has no Also.
                d.P("Region names: start, farbane, dunley, cursed, hallowed, silverlight, gloomrot south, gloomrot north, mortium. Players already inside a region are not removed, but cannot come back once they leave. <b>lock</b> and <b>list</b> share the short form <b>l</b>: " + C(".region l") + " alone lists, " + C(".region l dunley") + " locks. <b>.region list</b> is in the player commands.");

                d.Commands("Regions", c =>
                {
                    c.Admin("region lock", ".region lock <region>", "Stops anyone entering the region.");
                    c.Admin("region unlock", ".region unlock <region>", "Opens a locked region.").Also(".region ul <region>");
                    // Gates compare against each player's highest-ever level, kept in
                    // maxLevels.json, not their current level. A player who once reached the gate
                    // level still passes after dropping lower.
                    c.Admin("region gate", ".region gate <region> <level>", "Stops players whose highest-ever level is below " + A("level") + " from entering.").Also(".region g <region> <level>");
                    c.Admin("region ungate", ".region ungate <region>", "Removes a level gate.").Also(".region ug <region>");
                    // An allow entry opens every locked or gated region for that player. ban and
                    // unban act on one named region.
                    c.Admin("region allow", ".region allow <player>", "Lets the player enter every locked or gated region.").Also(".region a <player>");
                    c.Admin("region remove", ".region remove <player>", "Takes the player off the allow list.").Also(".region r <player>");
                    c.Admin("region listplayers", ".region listplayers", "Lists players on the allow list.").Also(".region lp");
                    c.Admin("region ban", ".region ban <player> <region>", "Bans the player from one region.").Also(".region b <player> <region>");
                    c.Admin("region unban", ".region unban <player> <region>", "Lifts a region ban.").Also(".region ub <player> <region>");
                    c.Admin("region listbans", ".region listbans <region>", "Lists players banned from the region.").Also(".region lb <region>");
                });
            });

            s.Detail("Castles and plots", d =>
            {
                // The four heart commands take no territory index because they act on the heart
                // within 5 m. The plot rows instead take an index read from .whereami or
                // .playerinfo.
                d.P("<b>.claim</b>, <b>.freezeheart</b>, <b>.thawheart</b> and <b>.relocatereset</b> act on the castle heart within 5 m of you. Territory indexes come from <b>.whereami</b> or <b>.playerinfo</b>.");

                d.Commands("Castles", c =>
                {
                    c.Admin("claim", ".claim [player]", "Gives the nearby castle heart to the player (you if left out).");
                    // No Also, for the reason the text gives. thawheart and the other nearby-heart
                    // rows have none either.
                    c.Admin("freezeheart", ".freezeheart", "Stops the nearby heart's timer so the castle never decays. Has no short form (a source quirk puts its description in that slot).");
                    c.Admin("thawheart", ".thawheart", "Restarts the timer of a frozen heart.");
                    c.Admin("frozenhearts", ".frozenhearts [page]", "Lists frozen hearts.");
                    c.Admin("relocatereset", ".relocatereset", "Clears the relocation cooldown on the nearby heart.");
                    c.Admin("incomingdecay", ".incd", "Lists the territories closest to decaying.").Also(".incomingdecay");
                    // The paged listing rows here take an optional page, like .clan list in the
                    // player commands.
                    c.Admin("longestofflinecastles", ".loc [page]", "Lists castle owners who have been offline the longest.").Also(".longestofflinecastles [page]");
                    c.Admin("plotsowned", ".po [page]", "Counts plots owned per player, most first.").Also(".plotsowned [page]");
                    c.Admin("clanplotsowned", ".cpo [page]", "Counts plots owned per clan, most first.").Also(".clanplotsowned [page]");
                    c.Admin("plotinfo", ".plotinfo <territoryIndex>", "Shows the owner and details of a territory.");
                    c.Admin("teleporttoplot", ".tpp <territoryIndex>", "Teleports you to the territory's castle heart.").Also(".teleporttoplot <territoryIndex>");
                });
            });

            s.Detail("Clans (.clan, short .c)", d =>
            {
                d.P("<b>.clan list</b> and <b>.clan members</b> are in the player commands.");

                d.Commands("Clans", c =>
                {
                    // Bypasses the clan size limit, but the player must not already be in a clan.
                    c.Admin("clan add", ".clan add <playerToAdd> <clanName>", "Puts a player who has no clan into an existing clan, even past the size limit.").Also(".c a");
                    // A leader must be demoted with changerole first, so removing a leader takes
                    // two commands.
                    c.Admin("clan kick", ".clan kick <playerToRemove>", "Removes a player from their clan. A leader cannot be kicked; change their role first.").Also(".c k");
                    c.Admin("clan changerole", ".clan changerole <player> <newRole>", "Sets a member's role: Member, Officer or Leader.").Also(".c cr");
                    c.Admin("clan castles", ".clan castles <clanName>", "Lists castles owned by the clan.").Also(".c c");
                    // leaderName is only needed when several clans share the old name.
                    c.Admin("clan rename", ".clan rename <oldClanName> <newClanName> [leaderName]", "Renames a clan. If several clans share the name, add the leader's name.").Also(".c rn");
                });
            });

            s.Detail("Servants (.servant)", d =>
            {
                // Every servant row needs a coffin in view. The quoted reply is the failure
                // message for all of them.
                d.P("Look at a servant coffin before using these; otherwise the reply is \"Not pointing at a servant coffin.\"");

                d.Commands("Servants", c =>
                {
                    c.Admin("servant convert", ".servant convert", "Finishes the conversion in progress.").Also(".servant c");
                    c.Admin("servant perfect", ".servant perfect", "Gives the servant perfect expertise.").Also(".servant p");
                    c.Admin("servant heal", ".servant heal", "Cures the servant's injuries.");
                    c.Admin("servant revive", ".servant revive", "Revives a dead servant.").Also(".servant r");
                    c.Admin("servant completemission", ".servant completemission", "Completes the servant's mission now.").Also(".servant cm");
                    c.Admin("servant add", ".servant add <character>", "Puts a new servant of that type in an empty coffin.").Also(".servant a <character>");
                    c.Admin("servant change", ".servant change <character>", "Replaces the coffin's servant with another type.").Also(".servant ch <character>");
                });
            });

            s.Detail("Prisoners (.prisoner)", d =>
            {
                // Partial names work, so "Trout" matches Rainbow Trout. Changes persist in
                // settings.json, as the introduction's file list says.
                d.P("Feed names for " + A("feed") + ": Blood Snapper, Corrupted Fish, Fat Goby, Fierce Stinger, Golden River Bass, Rainbow Trout, Rat, Sage Fish, Swamp Dweller, Twilight Snapper (part of a name is enough). Changes are saved in settings.json.");

                d.Commands("Prisoners", c =>
                {
                    // All three values are percentages. The example sets a 50% mutation chance and
                    // a 10 to 30% blood quality gain.
                    c.Admin("prisoner gruel", ".prisoner gruel <chance> <min> <max>", "Sets gruel's mutation chance and blood quality gain range, all in percent. Example: " + C(".prisoner gruel 50 10 30") + ".");
                    c.Admin("prisoner grueltransform", ".prisoner grueltransform <prefab>", "Sets the unit a mutated prisoner turns into.");
                    c.Admin("prisoner gruelsettings", ".prisoner gruelsettings", "Shows the current gruel settings.");
                    c.Admin("prisoner feed", ".prisoner feed <feed> <healthChangeMin> <healthChangeMax> <miseryChangeMin> <miseryChangeMax> <bloodQualityChangeMin> <bloodQualityChangeMax>", "Sets how a feed item changes a prisoner's health, misery and blood quality.");
                    // Marked Destructive because restoring the game's values discards anything set
                    // with .prisoner feed.
                    c.Admin("prisoner feeddefault", ".prisoner feeddefault <feed>", "Restores a feed item to the game's values. Your custom values are lost.").Destructive();
                    c.Admin("prisoner feedsettings", ".prisoner feedsettings <feed>", "Shows a feed item's current values.");
                });
            });

            s.Detail("Announcements (.announce)", d =>
            {
                d.Commands("Announcements", c =>
                {
                    // time uses the server clock format, such as 12:00AM. Without oneTime the
                    // message repeats daily. Multi-word messages need quotes, which the tabs note
                    // says the forms add automatically.
                    c.Admin("announce add", ".announce add <name> <message> <time> [oneTime]", "Broadcasts " + A("message") + " at a server time such as 12:00AM. Repeats daily unless " + A("oneTime") + " is true; one-time messages can also name a date. Quote multi-word messages.").Also(".announce a");
                    c.Admin("announce change", ".announce change <name> <message> <time> [oneTime]", "Replaces an existing announcement.").Also(".announce c");
                    c.Admin("announce list", ".announce list", "Lists announcements, soonest first.").Also(".announce l");
                    // Only remove is Destructive. change overwrites the message but keeps the
                    // entry.
                    c.Admin("announce remove", ".announce remove <name>", "Deletes an announcement.").Also(".announce r").Destructive();
                });
            });

            s.Detail("World and server", d =>
            {
                d.Commands("World and server", c =>
                {
                    // -1 marks an off-plot position. The territory index printed here is what
                    // .plotinfo and .tpp take.
                    c.Admin("whereami", ".wai", "Shows your coordinates and the territory index you stand on (-1 off-plot).").Also(".whereami");
                    c.Admin("settime", ".st <day> <hour>", "Sets the game day and hour. Affects sunlight, castle hearts and horses.").Also(".settime <day> <hour>");
                    c.Admin("forcerespawn", ".fr [range]", "Makes spawn chains within range (default 10) respawn now, such as plants and nodes.").Also(".forcerespawn [range]");
                    // Also covers players who log in later; settings.json holds the
                    // everyone-daywalker flag.
                    c.Admin("everyonedaywalker", ".ed", "Toggles sun immunity for every player, including new logins.").Also(".everyonedaywalker");
                    c.Admin("globalbatvision", ".gbv", "Toggles letting every player see creatures in bat form.").Also(".globalbatvision");
                    // Destructive, but narrower than .gear destroyallshards: it removes only
                    // shards that are neither in a container nor equipped.
                    c.Admin("cleancontainerlessshards", ".cleancontainerlessshards", "Destroys soul shards that are not in a container or equipped, with their map icons. A clean-up after old mods. Cannot be undone.").Destructive();
                });
            });
        });

        // Last section. Each Detail is titled with a symptom and answers it with steps that refer
        // back to commands in the reference.
        b.Section("trouble", open: false, s =>
        {
            s.Detail("The Kindred tabs are greyed out", d =>
            {
                // The config file, section and key names must match what Garrivo reads. The text
                // says the group greys out only when the setting is Off, so Auto and On both leave
                // it enabled.
                d.P("Garrivo cannot detect these mods, so it assumes they are present. The group greys out only when <b>KindredAvailability</b> is set to Off in <b>BepInEx/config/jalnonix.Garrivo.cfg</b> under <b>[GeneralOptions]</b>. Set it to Auto or On and reopen the panel.");
                // Names the tabs that wait for admin auth and the Re-check admin button that
                // repeats the check once adminauth has been typed.
                d.P("<b>Logistics: Admin</b> and <b>Admin: Players</b> also grey their controls until you are authed as admin. Type <b>adminauth</b> in the F1 console, then press <b>Re-check admin</b> at the top of the tab.");
            });

            s.Detail("Commands are refused with [denied]", d =>
            {
                // The first two bullets cover both ways to fail the admin check: not authed this
                // session, or a list the server has not re-read.
                d.Bullets(
                    "Admin commands need you on the server's admin list and authed this session. Type <b>adminauth</b> in the F1 console after every login, or run <b>.autoadminauth</b> once to be authed automatically.",
                    "If you were just added to the list, an admin can run <b>.reloadadmin</b> so the server re-reads it.",
                    "<b>Admin: Server</b> and <b>Admin: World</b> stay clickable for everyone; the server still refuses non-admins.");
            });

            s.Detail("Nothing happens when I press a button", d =>
            {
                // The third bullet gathers the location rules from the Castles, Servants and
                // revivetarget rows in one place.
                d.Bullets(
                    "The server may not run that mod. Typing the command yourself gives a clearer answer: an unknown command means the mod is missing.",
                    "Some Garrivo controls send commands that do not exist in KindredCommands 2.5.8. See the warning under <b>Garrivo's tabs</b> for the working commands.",
                    "Commands that act on something near you need you there: within 5 m of a castle heart, looking at a servant coffin, or with a player under your cursor for <b>.revivetarget</b>.");
            });

            s.Detail("A Logistics feature does not work", d =>
            {
                // Causes are ordered from quickest to check onward: toggles via .l s, then
                // territory conditions, then chest naming, then Don't Pull Last.
                d.Bullets(
                    "Run <b>.l s</b>. \"Off\" means turn your own toggle on; \"Server Off\" means an admin must turn it on with <b>.lg</b>. Unit Spawner, Brazier and Named braziers start off server-wide.",
                    "Logistics works only inside a castle territory where you are allied with the heart, and not while downed, dead or in PvP combat.",
                    "Chest names must contain the keyword: salvage, spawner, brazier, trash, overflow or spoils. Conveyor groups use s1/r1, s2/r2 and so on in the chest or station name.",
                    "Pull leaves the last item in each chest while <b>Don't Pull Last</b> is on. Turn it off with <b>.l dpl</b> to take everything.");
            });

            s.Detail("A player or item name is not found", d =>
            {
                // Restates the legend's player-argument rule, then points to the search commands
                // for item and unit prefab names.
                d.Bullets(
                    "Player arguments match the character name without case, or a SteamID64. Use quotes around names with spaces.",
                    "Item and unit arguments want prefab names. Find them with <b>.search item</b> and <b>.search npc</b>.",
                    "A blocked spawn says the unit is banned; the ban list is nospawn.json.");
            });

            s.Detail("Multiple commands match this input", d =>
            {
                // Example: if two mods both register the same short form, typing ".1" runs the
                // first match the reply lists.
                d.P("Another server mod uses the same command or short form. The reply lists the matches; type the number it shows, such as " + C(".1") + ", or use the full command name.");
            });
        });

        // Build runs only after all four sections are declared, and its result is the single entry
        // this method appends.
        list.Add(b.Build());
    }
}
