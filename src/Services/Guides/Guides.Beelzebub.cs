/*
 * Builds the full Beelzebub guide and appends it to the list passed in. One GuideBuilder collects
 * sections in a fixed order: what, quickstart, concepts, tabs, player, admin, config and trouble.
 * Each Section callback receives a block builder b, whose Detail, Commands, Tabs and Settings
 * calls nest further callbacks that add paragraphs, bullets, steps, callouts and table rows.
 * Nothing is read at run time. Every number in the prose is typed by hand and restates a default
 * from the config section's Settings rows, so a changed default has to be edited in both places.
 * Only the built guide reaches the list.
 */
using System.Collections.Generic;
using static Garrivo.Services.Guides.GuideBuilder;
using static Garrivo.Services.Guides.CommandRef;

namespace Garrivo.Services.Guides;

internal static partial class Guides
{
    /// <summary>The full mod guide: overview, quick start, concepts, tabs, commands, configuration and troubleshooting.</summary>
    private static void AddBeelzebub(List<Guide> list)
    {
        // Every Settings table below points at this one path, so renaming the server config file
        // means changing it only here.
        const string cfgPath = "BepInEx/config/jalnonix.Beelzebub.cfg";

        // The id "beelzebub" appears both first and last. Both must keep the same spelling as the
        // id the rest of the guide system looks this guide up by.
        var g = new GuideBuilder("beelzebub", "Beelzebub guide",
            "Capture enemy abilities, build your own action bar and take the forms of the bosses you defeat.",
            "Beelzebub 0.137.7", GuideKind.FullMod, "beelzebub");

        // The second argument to Section is true only for "what" and "quickstart". Every later
        // section passes false.
        g.Section("what", true, b =>
        {
            // These bullets describe the mod from the player's side. The server-only point here is
            // what the tab and troubleshooting text builds on: the tab group depends on detection,
            // so any change to detection must also be reflected in the Connection tab row and in
            // the first troubleshooting entry.
            b.Bullets(
                "Every kill can teach you one of the enemy's abilities. A rare <b>Devour</b> teaches a unit's whole kit at once.",
                "Put what you collect on your spell slots (for every weapon, one weapon, a shapeshift form or your horse), bind extras to on-screen hotkey buttons, and transform into the bosses you defeat.",
                "Beelzebub (\"Lord of Gluttony\") runs on the <b>server</b>. Garrivo is the client UI: the <b>Beelzebub</b> tab group appears only when the server has the mod. It is separate from Bloodcraft; a server can run either, both or neither.",
                "Drop chances, limits, transform rules and which abilities can drop are set by the server admin, so your server's numbers may differ from the defaults on this page.");
            // This callout and the defaults warning in the admin section both say the shipped
            // values suit testing. Keep them in step if the defaults change.
            b.Callout(CalloutKind.Experimental, "Beelzebub is a pre-1.0 alpha meant for test servers. Some captured abilities still misbehave when a player casts them; the admin can switch any of them off.");
            b.Links(("Beelzebub source and issue tracker", "https://code.example/beelzebub"));
        });

        // Steps receives the six quick-start lines in reading order: detection, first kills,
        // binding, hotkeys, transforms and recovery. Each step names a control that the tabs
        // section describes in full, so renaming a button means editing both places. The 5% in the
        // second step is DropChance_Ability_Regular's 0.05 written as a percent.
        g.Section("quickstart", true, b => b.Steps(
            "Open the <b>Beelzebub</b> tab group. If it is greyed, click its header and press <b>Re-check now</b>.",
            "Kill anything. Each kill rolls for each of the unit's abilities (5% each by default). Chat tells you what you captured. <b>Bestiary</b> → <b>My odds</b> shows your current chances.",
            "Open <b>Loadout</b>, pick a set in the <b>Editing</b> dropdown (<b>Universal</b> works on every weapon), then click a slot button (LM, Q, Sp, Sh, E, R, C, T) next to a captured ability. It shows on your bar at once.",
            "Want more than the bar holds? Open <b>Hotkeys</b>, press <b>Bind</b> on an ability, then <b>Show Action Bar</b> and click its tile to cast it.",
            "Unlocked a boss form? Open <b>Transforms</b> and press <b>Transform</b>. Use <b>Phase</b>, <b>Summon</b> and <b>Detonate</b> while in it, and <b>Revert</b> to leave.",
            "Bar looks wrong? On <b>Loadout</b> press <b>Fix bar</b>. If that is not enough, press <b>Reset bar</b>: it puts your normal skills back and keeps everything you collected."));

        // Concepts nests one Detail per idea. Each Detail takes a title and a callback with its
        // own builder d, which accepts the same P, Bullets, Steps, Callout and Commands calls that
        // the section builder b uses.
        g.Section("concepts", false, b =>
        {
            // Each ability rolls on its own, so units with bigger kits give more captures per
            // kill. For example, at the default 0.05 a unit with 10 eligible abilities yields 10 ×
            // 0.05 = 0.5 expected captures per kill, before pity and tier multipliers are added.
            b.Detail("Capturing abilities", d =>
            {
                // "5% per ability" restates the 0.05 defaults of both ability drop-chance rows.
                d.P("When a unit dies, every eligible ability in its kit (all of its phases) rolls on its own. The default chance is 5% per ability for ordinary units and for V Bloods. An ability you already have can roll but adds nothing.");
                // The 30 and 60 thresholds restate Capture_TierMidThreshold and
                // Capture_TierHighThreshold. A level 29 unit is Low, levels 30 to 59 are Mid, and
                // 60 and above is High. The inclusive-mode and freeze bullets mirror
                // Capture_InclusiveMode and CaptureOnKill, both true by default.
                d.Bullets(
                    "<b>Who rolls:</b> by default only the killer. An admin can switch to Proximity, where every online player near the kill rolls separately.",
                    "<b>Unit level:</b> units are Low, Mid (level 30+) or High (level 60+) tier, and each tier can scale the chance. All three multipliers are 1.0 by default.",
                    "<b>Filler is skipped:</b> idle, spawn, death and similar stub abilities never drop. Abilities an admin disabled, Blocked or Hidden never drop either.",
                    "<b>Inclusive mode</b> (on by default) ignores the deny lists and the Basic/Brutal gate, so almost every ability in the game can drop. A curated server turns it off.",
                    "Admins can pause all captures server-wide (<b>Freeze on</b>).");
            });
            // Worked example for the paragraph below: from a 5% base, four dry kills give 0.05 + 4
            // × 0.0025 = 0.06, so the fifth kill rolls at 6% per ability, and any drop returns the
            // next roll to 0.05. With Capture_PityMaxBonus lowered to 0.5, the chance stops at
            // 0.55 instead of reaching a certain drop.
            b.Detail("Bad-luck protection (pity)", d =>
            {
                // The 0.25 percentage points equals Capture_PityIncrementPerKill = 0.0025, and
                // +100% equals Capture_PityMaxBonus = 1.0. With the 5% base, about 380 dry kills
                // reach the cap, because 0.95 / 0.0025 = 380.
                d.P("Each kill whose rolls give you nothing raises your next chance by 0.25 percentage points. It resets to the base chance the moment something drops. The bonus can climb by up to +100% (so a long dry streak ends in a guaranteed drop).");
                // The three separate pity tracks match the three increment and max pairs in the
                // Capture.Pity table. The logout bullet matches Capture_PitySessionBased, which is
                // false by default. Changing a bullet means checking the matching row.
                d.Bullets(
                    "Ability captures, Devour and transformation unlocks each keep their own pity, tracked separately for ordinary units and V Bloods.",
                    "Pity is permanent across sessions by default. An admin can make it reset when you log out.",
                    "Press <b>My odds</b> on the Bestiary tab (.beelz odds) to see your current chances and pity bonus.");
            });
            // At 0.0025, a Devour hits on average once every 400 kills (1 / 0.0025 = 400). Its
            // pity step, Capture_PityIncrement_Devour, is also 0.0025, so one dry kill raises the
            // next Devour roll to 0.005, twice the base.
            b.Detail("Devour", d =>
            {
                // 0.25% per kill is the DropChance_Devour rows' 0.0025.
                d.P("Devour is the rare jackpot: one roll per kill that, when it hits, gives you every eligible ability of that unit at once. The default chance is 0.25% per kill. If you already knew all of them, chat says so; mute that line with <b>Mute repeat-devour msg</b> on the Settings tab (.beelz silent on).");
                // This sentence and the DropChance_Devour_VBlood row both say that Devour gives
                // abilities but never the form. The form comes only from the separate unlock roll
                // described in the next Detail.
                d.P("Devouring a boss gives its abilities, never its form. The form is a separate roll.");
            });
            // Transform_ShardBossNames lists many more boss names than the five forms here. Those
            // names only choose which mode, duration and cooldown settings a form uses; they do
            // not make more forms renderable.
            b.Detail("Transformation unlocks", d =>
            {
                // These forms must match the renderable list under give-transform and the boss
                // list in DropChance_TransformUnlock_VBlood, including the pairing of Golem with
                // the Geomancer and Gargoyle with the Tailor.
                d.P("Only units the game can draw as a player form can be transformed into: <b>Dracula</b>, <b>Morgana</b>, and the test forms <b>Werewolf</b> (Werewolf Chieftain or the common werewolf), <b>Golem</b> (Terah the Geomancer) and <b>Gargoyle</b> (the Tailor). Every other unit is collected for its abilities instead.");
                // 100% corresponds to the 1.0 default of both DropChance_TransformUnlock rows.
                d.P("Killing one of these units rolls its own transformation chance, separate from captures and Devour. The shipped default is 100% (every kill unlocks the form) so testers get forms reliably; most servers lower it.");
            });
            // The leaderboard and completion statements depend on the top command row and on
            // Broadcast_CollectionComplete_Enabled being true. The bullet about Blocked and Hidden
            // abilities leaving the catalog holds while Curation_EnforceReviewStatus is true, as
            // that row's text describes.
            b.Detail("The bestiary and your 100%", d => d.Bullets(
                "Your collection counts toward 100% of the server's collectible catalog. <b>Bestiary</b> shows it as a checklist.",
                "Abilities you captured that are outside the curated catalog show as <b>(off-catalog)</b>. They count as yours but not toward the 100% target. This is common while inclusive mode is on.",
                "When an admin marks abilities Blocked or Hidden, they leave the catalog and the 100% target shrinks. A lower total after a server update is curation, not lost captures.",
                "Collecting everything posts a server-wide announcement (on by default). .beelz top shows the leaderboard; admins are left out of it."));
            b.Detail("Slots and keys", d =>
            {
                // The number labels P, 1-6 and U are the same slots 0 to 7. P and U stand in for
                // the primary and ultimate tokens.
                d.P("Beelzebub uses the eight slots of the V Rising bar. Garrivo's slot buttons show the key; turn off <b>Label slot buttons with keys</b> on the Settings tab to see numbers (P, 1-6, U) instead.");
                // The bullets run in slot order 0 to 7. Each one pairs a slot with its key and the
                // button label that the quick-start step lists in the same order (LM, Q, Sp, Sh,
                // E, R, C, T). Slots 1 to 6 get no chat word because players type the digit
                // itself.
                d.Bullets(
                    "<b>Primary</b> (left mouse, button LM) = slot 0. In chat, type primary.",
                    "<b>Slot 1</b> (Q, button Q).",
                    "<b>Slot 2</b> = Travel (Space, button Sp).",
                    "<b>Slot 3</b> = Shift (button Sh).",
                    "<b>Slot 4</b> = Heavy (E, button E).",
                    "<b>Slot 5</b> = Spell 1 (R, button R).",
                    "<b>Slot 6</b> = Spell 2 (C, button C).",
                    "<b>Ultimate</b> (T, button T) = slot 7. In chat, type ultimate.");
                // Player commands use 1-6 plus the words primary and ultimate. Admin commands and
                // the tform editor use the numbers 0 to 7. Keep this split consistent with the
                // tform set row and with set-slot.
                d.P("Player commands take 1-6, primary or ultimate. Admin slot commands and the transform editor use the numbers 0-7.");
            });
            // Sets are layered: Universal is the base, a weapon set overrides it slot by slot, and
            // a form or mounted set loads while that state lasts. For example, if Universal binds
            // slot 5 and the Sword set binds only slot 6, holding a sword shows the Universal
            // ability on 5 and the Sword ability on 6.
            b.Detail("Ability sets: universal, weapon, form and mounted", d =>
            {
                // The form bullet's "by default a form with no binds keeps its own kit" holds
                // while Forms_AutoFillFromCaptures is false. When that setting is true, such a
                // form gets the player's first six captures instead.
                d.Bullets(
                    "<b>Universal</b> applies on every weapon. It is your baseline.",
                    "A <b>per-weapon</b> set applies only while you hold that weapon family and overrides Universal on the slots it fills. The server switches sets when you swap weapons. You can edit a weapon's set without holding it.",
                    "A <b>per-form</b> set loads when you enter Wolf, Bear, Rat, Spider or Toad from the shapeshift wheel, and your weapon bar returns when you leave. A form has only a few ability slots, so your form binds fill them in slot order. By default a form with no binds keeps its own kit.",
                    "The <b>Mounted</b> set loads while you ride and takes only R, C and T (slots 5, 6 and 7). The horse uses the other keys.",
                    "Empty slots keep your normal abilities. Picking a vanilla spell for a slot in the spellbook (J) hands that slot back to your spell.",
                    "Binds show on the bar at once. Made while you are in a form, transformed or riding, they apply when that ends.");
                // These seventeen family names and the word auto are what players type as
                // weaponStr in weapon-grant and weapon-unslot. Keep this list in step with the
                // placeholder paragraph in the player section.
                d.P("Weapon families: Sword, GreatSword, Axe, Mace, Spear, Daggers, Crossbow, Longbow, Pistols, Reaper, Whip, Claws, Pollaxe, Slashers, TwinBlades, Unarmed and FishingPole. Unarmed is its own family. In chat, auto means the weapon you are holding (or the form you are in).");
                d.P("Use <b>Copy from</b> on the Loadout tab to clone one set onto another, and <b>Clear set</b> to empty the set you are editing.");
            });
            b.Detail("Magic, Weapon and Form abilities", d =>
            {
                // The Magic, Weapon and Form tags exist only after a scan. The Scanning the
                // catalog detail says the same when it lists this filter among the things a scan
                // powers.
                d.P("After a catalog scan, abilities are tagged <b>Magic</b> (works on any weapon), <b>Weapon</b> (tied to a weapon family's animation) or <b>Form</b> (only in a specific form). Loadout, Hotkeys and Bestiary can filter and group by these.");
                // The last sentence refers to Grant_EnforceWeaponMatch, which is off by default.
                // The OffByDefault callout and the Abilities table row say the same, so all three
                // move together.
                d.P("A weapon-tied ability shows on the live bar only while you hold its weapon and are not transformed. Chat names the weapon when you grant one. Bind it into that weapon's set, equip the weapon, then press <b>Fix bar</b>. An admin can make the server refuse such abilities in the Universal set.");
            });
            b.Detail("Hotkeys and the action bar overlay", d =>
            {
                // The text says tiles cast through chat; the cast row names them as its users and
                // takes a hotkey name or list number. The cooldown ring is only the client's
                // estimate, and the server still applies the real cooldown.
                d.P("Hotkeys are named extra abilities beyond your bar. Each one becomes a tile on the draggable <b>Beelz Action Bar</b> overlay. Click a tile (or <b>Cast</b> on the Hotkeys tab) to cast it. The ring on a tile is Garrivo's estimate of the cooldown.");
                // The 5-hotkey default here restates Hotkeys_MaxPerPlayer and appears again in the
                // hotkey set row. With Hotkeys_Enabled set to false, no new hotkey can be created,
                // and the "Other messages" troubleshooting entry quotes that refusal.
                d.Bullets(
                    "They are on-screen buttons, not native ability keys. Press <b>+ key</b> on a hotkey to give it a keyboard shortcut; it casts through chat, so it is convenient rather than frame-perfect, and it does nothing while you type in a text field.",
                    "Cooldowns still apply. The default limit is 5 hotkeys per player.",
                    "Lock and transparency for the overlay are in Garrivo's overlay controls.");
            });
            b.Detail("Presets", d =>
            {
                // Presets hold only slot assignments. The resetbar and purge rows say presets
                // survive a reset, while .beelz clear and wipe-all remove them, so any change to
                // what a preset stores touches those rows too.
                d.P("A preset saves your current slot assignments under a name, so you can swap whole loadouts later. Use the <b>Loadout presets</b> card on the Loadout tab (Save, Load, List) or .beelz preset.");
            });
            // These bullets restate Transformation table defaults: Timed 60 s comes from the
            // Transform_DurationSeconds rows, the 12 s and 5 s from
            // Transform_SummonCooldownSeconds and Transform_ManualDetonateCooldownSeconds, and 90
            // seconds from Transform_ReconnectGraceSeconds. "Toggle with no cooldown" matches the
            // three Transform_Mode rows and the zero Transform_CooldownSeconds rows.
            b.Detail("Transforms and phases", d => d.Bullets(
                "Transforming replaces your bar with the boss's kit. A form takes a moment to appear; until it does, Phase and Fix bar reply \"Still transforming\". If a form never finishes, Revert clears it.",
                $"Every form has two or more phases (ability sets). By default you switch them yourself (.beelz phase {A("n")}). An admin can make phases advance as you lose health in combat and reset when combat ends.",
                "Bosses have more abilities than slots. The <b>Customize transform loadout</b> card on the Transforms tab lets you pick which of its abilities sit on each slot, per phase. Reset form returns to the curated kit.",
                "<b>Summon</b> force-casts the form's signature adds (12 s cooldown by default). <b>Detonate</b> fires its signature area attack (5 s cooldown by default). Not every form has them.",
                "Default mode is Toggle: you stay transformed until you revert, with no cooldown. An admin can make forms Timed (60 s by default) or Disabled, and add cooldowns.",
                "To switch forms, revert first. Garrivo's Transform button does this for you.",
                "If you disconnect while transformed, your form and summons are kept for 90 seconds by default and come back if you reconnect in time."));
            // These bullets restate Transform_MaxStacksPerSummonAbility (3),
            // Transform_SummonLifetimeSeconds (30), Transform_SummonLeashRadius (30) and
            // Transform_SummonMatchPlayerLevel (true). The cap counts per ability: a player with
            // two different summon abilities can have up to 2 × 3 = 6 live uses at once.
            b.Detail("Summons", d => d.Bullets(
                "Captured summon abilities raise allies that fight for you, transformed or not. They match your level by default.",
                "Each summon ability can have at most 3 live uses at once by default; more casts are refused until some die.",
                "Summons despawn after 30 seconds by default and are pulled back if they wander more than 30 units away.",
                "Stash them before a waygate or bat form (<b>Stash summons</b>, or .beelz tp). They come back at your destination, or with <b>Restore</b>.",
                "Mounting a horse stashes them by default and dismounting restores them.",
                "Unlocking a form also adds its signature summons to your captures, so you can use them without transforming."));
            // The three controls are ordered from least to most destructive. The same ladder
            // returns in the stuck-bar troubleshooting steps and in the admin recovery steps, so
            // renaming or reordering one means updating all three lists.
            b.Detail("Fixing the bar", d =>
            {
                d.P("Three controls on the Loadout tab, from mild to strong:");
                // The chat commands in parentheses are the refresh, clearbar and resetbar rows in
                // the player section. CONFIRM is the literal token that resetbar's row asks for.
                d.Bullets(
                    "<b>Fix bar</b> re-applies your saved binds (.beelz refresh). Use it after reverting, leaving a travel form or a weapon quirk.",
                    "<b>Clear bar</b> (every set) or <b>Clear set</b> (the set you are editing) removes binds. Your captures are kept.",
                    "<b>Reset bar</b> clears every saved bind and every Beelzebub change on the live bar, so your weapon skills return without a weapon swap. It keeps your captures, unlocks, hotkeys, presets and spellbook (J) spells (.beelz resetbar CONFIRM).");
                // Diagnose bar is the read-only admin bar command, so it comes before any reset.
                // The admin ladder in the admin section starts from the same step.
                d.P("Clearing or resetting while riding dismounts you. While transformed, it ends the transform. Still stuck? Ask an admin to press <b>Diagnose bar</b> on the Admin: Players tab.");
            });
            b.Detail("Scanning the catalog", d =>
            {
                // The three places in bold are the tabs whose rows offer Scan all abilities. The
                // Admin: Abilities row sends the abilities-all catalog command instead of
                // abilities, which is why the third bullet says it includes disabled ones.
                d.P("<b>Scan all abilities</b> (Bestiary, Loadout, Admin: Abilities) loads the server's full ability list. It powers the checklist, the extra columns and the Magic/Weapon/Form filter. You do not need it to bind abilities.");
                // The catalog API rows page at 40, so about 1,700 abilities span 43 pages (1,700 /
                // 40 = 42.5, rounded up). The same count and timing appear again in the "Scan all
                // is slow" troubleshooting entry.
                d.Bullets(
                    "The full scan is heavy (around 1,700 abilities; up to a minute on a big server) but runs in the background and is one-time: Garrivo caches it until the server updates Beelzebub.",
                    "In a hurry, pick a slice in <b>Quick scan</b> (Summons, Spells, Projectiles, AoE, Buffs, Travel, Weapon spells, V-Bloods, a form or a weapon) and press <b>Scan</b>. It merges that slice into what you have.",
                    "The Admin: Abilities scan loads every ability, including disabled ones, for configuration.");
            });
            b.Detail("Incompatibility locks", d =>
            {
                // "None ship by default" stays true until an admin creates a group with lock add.
                // New groups start at max 1, as the admin Incompatibility locks detail says.
                d.P("An admin can group abilities that should not be used together and cap how many of the group you may have on your bar and hotkeys at once. A locked bind is never deleted: the slot shows its normal ability until you unslot the other one. Chat names the lock when it blocks a grant. None ship by default.");
            });
            // Worked case of the rule above: for a player with 12 captures, the numbers 0 to 11
            // pick list entries, while 12 or anything larger, such as a full ability ID, is read
            // as an ID.
            b.Detail("List numbers and ability IDs", d =>
            {
                // Under this rule, a number at or past the length of a player's list is read as an
                // ability ID. The "beelz cast" row differs because it accepts list numbers but not
                // IDs.
                d.P("Commands that take an ability accept its number in .beelz list (counting from 0) or its stable ability ID. When the number is larger than your list, it is read as an ID. IDs are safer: list numbers shift as you capture more. Turn on <b>Diagnostics</b> on the Settings tab to see IDs in Garrivo's tables.");
            });
            b.Detail("Chat messages", d =>
            {
                // The three levels are also the values of DefaultVerbosity in the Notifications
                // row, with Summary as the default in both places. The troubleshooting note about
                // Silent hiding capture messages relies on this list.
                d.Bullets(
                    "<b>Silent</b>: no capture messages.",
                    "<b>Summary</b> (the default): one line per kill that captured something.",
                    "<b>Verbose</b>: a line per captured ability and per cast confirmation.");
                d.P($"Set yours with .beelz verbosity {A("level")}. The admin sets the default for new players.");
            });
        });

        // Tab names written here (Loadout, Bestiary, Hotkeys, Transforms, Settings and the three
        // Admin tabs) are used by name throughout the concept and troubleshooting text. A renamed
        // tab needs a text search across the whole method.
        g.Section("tabs", false, b =>
        {
            // The admin-gating sentence comes back in the Getting admin steps and in the "Admin
            // tabs are greyed out" entry, so all three must describe the same sequence.
            b.P("The Beelzebub group in the left rail. Admin tabs are visible to everyone, but their controls stay greyed until you are authed as an admin, and the server checks permission on every command.");
            // In each Tabs row, the first text is the screen description and the second is the
            // commands that screen sends. Overlays passes null because it sends no listed command.
            b.Tabs(t =>
            {
                // The command column condenses the grant, unslot, refresh, clearbar, resetbar and
                // preset rows of the player section into one string. A new Loadout command needs
                // adding both here and there.
                t.Row("Loadout", "Your ability sets. Pick a set in <b>Editing</b>, click a slot button on a captured ability to bind it, <b>Clear</b> a slot, <b>Clear set</b>, <b>Copy from</b> another set, and save <b>Loadout presets</b>. Top buttons: <b>Fix bar</b>, <b>Clear bar</b>, <b>Reset bar</b>. Search, group and filter the list; <b>Scan all abilities</b> fills in the extra columns.",
                  ".beelz grant / weapon-grant / form-grant <slot token> <index>, .beelz unslot, .beelz refresh, .beelz clearbar, .beelz resetbar CONFIRM, .beelz preset save|load|list");
                // Wipe abilities is the same action as .beelz clear CONFIRM. The clear row and the
                // closing Warning callout describe the same wipe, so all three must agree on what
                // it deletes.
                t.Row("Bestiary", "Your collector's checklist toward 100%. <b>Scan all abilities</b> or <b>Quick scan</b> loads the catalog; filter by Captured / Missing, category and kind, group, and <b>Copy</b> a name. <b>Leaderboard</b> and <b>My odds</b> reply in chat. The <b>Danger zone</b> card's <b>Wipe abilities</b> (type confirm first) deletes all your Beelzebub data.",
                  ".beelz api catalog abilities, .beelz top, .beelz odds, .beelz clear CONFIRM");
                // Stash summons appears here with summons stash and again in the tp row. Both
                // describe stowing summons before a waygate, so they must stay consistent.
                t.Row("Hotkeys", "Bind extra abilities beyond the bar (<b>Bind</b>), <b>Cast</b> or <b>Clear</b> them, give each a <b>+ key</b> shortcut, and <b>Show Action Bar</b>. The <b>Summons</b> card: <b>Stash summons</b>, <b>Restore</b>, <b>Clear summons</b> and <b>Show Summons Overlay</b>.",
                  ".beelz hotkey set <name> <index>, .beelz hotkey clear <name>, .beelz cast <name>, .beelz summons stash|restore|clear");
                // The tform set, clear and defaults verbs listed here are the four tform rows in
                // the player section. Their slot numbers run 0 to 7, as the Slots and keys detail
                // explains.
                t.Row("Transforms", "Your unlocked forms with <b>Transform</b> and <b>Preview</b>. While transformed: <b>Revert</b>, <b>Phase</b> (switches to the next phase), <b>Summon</b>, <b>Detonate</b>. <b>Customize transform loadout</b> binds a boss ability per phase and slot (<b>Bind here</b>, <b>Clear slot</b>, <b>Reset form</b>). Also shows the server's transform settings and cooldowns, and <b>Show Transforms Overlay</b>.",
                  ".beelz transform <index>, .beelz revert, .beelz phase <n>, .beelz summon, .beelz detonate, .beelz preview <index>, .beelz tform <unit> set|clear|defaults");
                // The text calls these options Garrivo-side, and the only command listed is .beelz
                // silent, the one option on the row that is sent to the server.
                t.Row("Settings", "Garrivo-side options: <b>Diagnostics</b> (show ability IDs and log every Beelzebub command and reply), connection state, the action bar overlay, <b>Mute repeat-devour msg</b> / <b>Unmute</b>, key labels on slot buttons, and auto-refresh after a grant.",
                  ".beelz silent on|off");
                // Admin: Config reads every setting through api config and writes through admin
                // set. The "live" marker in the configuration tables refers to this same write
                // path.
                t.Row("Admin: Config", "Every server setting, read live and editable (new settings appear on their own). <b>Announcements</b>: <b>Status</b>, <b>Test</b>, <b>Leaderboard on/off</b>. <b>Capture filters</b>: Deny / Allow by name, by GUID, transform-only, <b>Show rules</b>, <b>Reload rules</b>.",
                  ".beelz api config, .beelz admin set <key> <value>, .beelz admin broadcast ..., .beelz admin deny|allow|denyguid|allowguid|transformonly ..., .beelz admin rules, .beelz admin reload");
                // This row lists only a sample of the Admin: Players commands and points to the
                // Admin guide for the rest. The recovery buttons inside the brackets follow the
                // stuck-bar ladder order.
                t.Row("Admin: Players", "Type a player, unit and ability (searchable), then: <b>Inspect</b>, <b>Progress</b>, <b>Snapshot</b>, <b>Buffs</b>; transforms (<b>Force</b>, <b>Clear</b>, <b>Grant unlock</b>, <b>Revoke unlock</b>); <b>Devour</b>, <b>Give</b>, <b>Revoke</b>; ability shaping; incompatibility locks; reseed; per-unit transform tuning; the recovery ladder (<b>Diagnose bar</b>, <b>Reset player's bar</b>, <b>Purge bar</b>, <b>Respawn</b>, <b>Cleanse stuck buffs</b>, <b>Copy</b> / <b>Paste collection</b>); <b>Freeze on/off</b>, <b>Desummon</b>; and the <b>Danger zone</b>.",
                  ".beelz admin inspect|progress|give|devour|force-transform|bar|reset-loadouts|purge|respawn ... (see Admin guide)");
                // The escaped quotes put literal quote marks around the field=value text in the
                // displayed string, which is the quoting the ability-set row asks for.
                t.Row("Admin: Abilities", "Mass ability config: <b>Scan all abilities</b> (every ability, enabled or not), filter by name, category, enabled, review status and tier, expand a row, edit, and <b>Save changes</b>. <b>Copy config → clipboard</b> exports every non-default setting.",
                  ".beelz api catalog abilities-all, .beelz admin ability-set <ability> \"(field=value)...\", .beelz admin reload");
                // A null second argument means the row shows no commands.
                t.Row("Overlays", "<b>Beelz Action Bar</b> (a tile per hotkey with a cooldown ring), <b>Summons</b> (stash/restore toggle, recall, clear) and <b>Transforms</b> (double-click a form to transform; Phase 1, Phase 2, Revert). Drag them anywhere; quick toggles also sit in the panel footer.",
                  null);
                // This row belongs to Settings and Help rather than the Beelzebub group, which is
                // why it stays reachable when the group is hidden. api version is the detection
                // handshake named in the Machine API rows.
                t.Row("Settings and Help → Connection", "<b>Re-detect Beelzebub</b> restarts detection. Reachable even when the Beelzebub group is hidden.",
                  ".beelz api version");
            });
        });

        // Rows added with c.Player are player commands; the admin section uses c.Admin with the
        // same three arguments: name, usage and description. In the usage strings, angle brackets
        // mark required arguments and square brackets optional ones.
        g.Section("player", false, b =>
        {
            b.P("Any player can use these. They act on you. Garrivo's tabs send them for you, so you rarely need to type them. Replies appear in chat.");
            // beelz commands points at admin help, api help and hotkey help, and each of those
            // also has its own row further down. Renaming a help verb means changing both places.
            b.Commands("Help", c =>
            {
                c.Player("beelz", ".beelz", "A short overview of the mod and how to start.");
                c.Player("beelz help", ".beelz help", "A walkthrough of how Beelzebub works.");
                c.Player("beelz commands", ".beelz commands", "Lists every player command. For the other groups: .beelz admin help, .beelz api help, .beelz hotkey help.");
            });
            b.Detail("Collection", d =>
            {
                // Page sizes differ per command: 15 for list, 10 for catalog, up to 25 search
                // matches, and 40 in the API bestiary and catalog rows. For example, with 31
                // captures, .beelz list spans three pages of 15, 15 and 1.
                d.Commands("Collection", c =>
                {
                    // The vblood, shard and regular filters are the same three sources used by the
                    // transforms filter and by the regular, V Blood and shard-boss split in the
                    // Transformation settings.
                    c.Player("beelz list", ".beelz list [arg] [page]", $"Your captured abilities and where each is slotted, 15 per page. {A("arg")} filters by source: vblood, shard or regular.");
                    c.Player("beelz search", ".beelz search <term>", "Finds your captures whose ability or unit name contains the text. Up to 25 matches.");
                    // info takes a list number for the caller's own captures, or a name that
                    // searches every known ability. With a name it can describe abilities the
                    // player has not captured yet.
                    c.Player("beelz info", ".beelz info <arg>", $"Full info for one ability: description, school, type, cooldown, cast time and the units it comes from. {A("arg")} is a list number, or a name to search every known ability.");
                    // X/Y counts captured abilities against the unit's total; for example, 3/8
                    // means three of that unit's eight abilities are in the collection.
                    c.Player("beelz bestiary", ".beelz bestiary [page]", "Your collection book: per unit, how many of its abilities you have (X/Y) and whether its form is unlocked.");
                    c.Player("beelz bestiary unit", ".beelz bestiary unit <name>", "Which of one unit's abilities you have and which you are missing.");
                    c.Player("beelz progress", ".beelz progress", "Your collection: % of the catalog captured and transforms unlocked.");
                    c.Player("beelz catalog", ".beelz catalog [page]", "The curated boss list with tier and difficulty, 10 per page, lowest tier first.");
                    // The concepts text also says admins are left out of the leaderboard. Both
                    // describe this same top command, and the Bestiary row names its Leaderboard
                    // button.
                    c.Player("beelz top", ".beelz top", "The server leaderboard by abilities collected. Admins are left out. (Bestiary → Leaderboard.)");
                    c.Player("beelz odds", ".beelz odds", "Your current capture and Devour chances and your pity bonus. (Bestiary → My odds.)");
                    // forget accepts an index or an ID like the grant commands, while
                    // forget-transform takes only a number from .beelz transforms. Both rows are
                    // marked Destructive, and their text says the only way back is a new capture
                    // or unlock.
                    c.Player("beelz forget", ".beelz forget <index or id>", "Deletes one captured ability and any hotkey bound to it. To get it back you must capture it again.").Destructive();
                    c.Player("beelz forget-transform", ".beelz forget-transform <index>", "Deletes one transform unlock (number from .beelz transforms). To get it back you must unlock it again.").Destructive();
                    // Without CONFIRM, clear only lists what would be lost. The Bestiary danger
                    // zone and the closing Warning callout describe the same wipe.
                    c.Player("beelz clear", ".beelz clear [confirm]", $"Wipes ALL your Beelzebub data: captures, transform unlocks, every bind, hotkey and preset. Cannot be undone. Type CONFIRM as {A("confirm")}; without it you only see what would be lost. To fix just the bar, use .beelz resetbar.").Destructive();
                });
            });

            b.Detail("Action bar and loadouts", d =>
            {
                // This paragraph defines the placeholders used by the rows below. Slot tokens stop
                // at 1-6 plus primary and ultimate, while tform and the admin slot rows use 0 to
                // 7. formStr includes mounted, which is how form-grant covers riding.
                d.P($"{A("slot token")} is 1-6, primary or ultimate. {A("index or id")} and {A("index")} take a .beelz list number or an ability ID. {A("weaponStr")} is a weapon family or auto. {A("formStr")} is wolf, bear, rat, spider, toad, mounted or auto.");
                d.Commands("Slots and sets", c =>
                {
                    // grant writes only the Universal set, and weapon-grant and form-grant write
                    // the other two kinds of set. These are the buckets clearbar can name:
                    // universal, a weapon, a form, or all of them.
                    c.Player("beelz grant", ".beelz grant <slot token> <index or id>", "Binds a captured ability to a slot in your Universal set (every weapon). Weapon-tied abilities only appear on their weapon.");
                    // The string passed to Also is a second spelling of this command. The admin
                    // clear-slot and clear-weapon-slot rows pair their commands with unslot
                    // spellings in the same way.
                    c.Player("beelz unslot", ".beelz unslot <slot token>", "Clears one slot of your Universal set.").Also(".beelz clear-slot <slot token>");
                    c.Player("beelz weapon-grant", ".beelz weapon-grant <weaponStr> <slot token> <index>", "Binds a captured ability to a slot for one weapon family. It overrides Universal on that slot while you hold the weapon.");
                    c.Player("beelz weapon-unslot", ".beelz weapon-unslot <weaponStr> <slot token>", "Clears one slot of a weapon set.").Also(".beelz clear-weapon-slot <weaponStr> <slot token>");
                    // "Slots 5, 6 and ultimate" are the R, C and T keys of the Slots and keys
                    // detail, the same three that the Mounted bullet in the sets detail names.
                    c.Player("beelz form-grant", ".beelz form-grant <formStr> <slot token> <index>", "Binds a captured ability for a shapeshift form or for riding. It loads when you enter the form. Mounted takes only slots 5, 6 and ultimate.");
                    c.Player("beelz form-unslot", ".beelz form-unslot <formStr> <slot token>", "Clears one slot of a form set.");
                    c.Player("beelz loadouts", ".beelz loadouts", "Shows your Universal set, each weapon set, and which one is active for the weapon in your hands.");
                    // current and active both read the live bar. current is the one that the
                    // troubleshooting entry for a missing bind recommends.
                    c.Player("beelz current", ".beelz current", "What is really on your bar right now, transform-aware. Useful when a bind does not show.");
                    c.Player("beelz active", ".beelz active", "Your current bar with full info per slot (name, school, cooldown, description). Handy while transformed.");
                });
                d.Commands("Fixing and resetting", c =>
                {
                    c.Player("beelz refresh", ".beelz refresh", "Re-applies your bar. Fixes a blank or wrong bar after reverting, leaving a travel form or a weapon quirk. (Loadout → Fix bar.)");
                    // refresh changes no saved data, clearbar removes binds without asking, and
                    // resetbar needs CONFIRM. Only the last two carry Destructive.
                    c.Player("beelz clearbar", ".beelz clearbar [bucket]", $"Clears the binds of one set, no confirmation. {A("bucket")}: all (or nothing) = every set, universal, a weapon, or a form. Captures are kept; re-bind any time. (Loadout → Clear bar.)").Destructive();
                    // resetbar and the admin reset-loadouts row describe the same reset and keep
                    // the same data: captures, unlocks, hotkeys and presets. purge differs only in
                    // that it also clears hotkeys.
                    c.Player("beelz resetbar", ".beelz resetbar [confirm]", $"Puts your bar back to vanilla: ends any transform, removes every bind (universal, weapon and form) and every Beelzebub change on the live bar. Keeps captures, unlocks, hotkeys and presets. Type CONFIRM as {A("confirm")}. (Loadout → Reset bar.)").Destructive();
                });
                d.Commands("Presets", c =>
                {
                    c.Player("beelz preset save", ".beelz preset save <name>", "Saves your current slot assignments under a name.");
                    c.Player("beelz preset load", ".beelz preset load <name>", "Loads a saved preset onto your slots.");
                    c.Player("beelz preset list", ".beelz preset list", "Lists your saved presets.");
                    // Only delete carries Destructive among the preset rows. save and load leave
                    // the stored presets in place.
                    c.Player("beelz preset delete", ".beelz preset delete <name>", "Deletes a saved preset. It cannot be restored.").Destructive();
                });
            });

            b.Commands("Hotkeys and casting", c =>
            {
                // Hotkey names are what the cast row accepts. The "limit 5" here is the
                // Hotkeys_MaxPerPlayer default, repeated in the hotkeys concept bullet.
                c.Player("beelz hotkey set", ".beelz hotkey set <name> <index or id>", "Binds a captured ability to a named hotkey (a tile on the action bar overlay). Reusing a name replaces it. Limit: 5 per player by default.");
                c.Player("beelz hotkey clear", ".beelz hotkey clear <name>", "Removes one hotkey.");
                c.Player("beelz hotkey list", ".beelz hotkey list", "Lists your hotkeys.");
                c.Player("beelz hotkey help", ".beelz hotkey help", "Lists the hotkey commands.");
                // The cooldown mentioned here is enforced by the server. The ring on Action Bar
                // tiles that call this command is only the client's estimate, as the hotkeys
                // concept says.
                c.Player("beelz cast", ".beelz cast <name or index>", "Casts a captured ability now, beyond your bar, respecting its cooldown. Takes a hotkey name or a .beelz list number (not an ID). Garrivo's tiles use this.");
            });

            b.Detail("Transforms", d =>
            {
                d.Commands("Transforms", c =>
                {
                    c.Player("beelz transforms", ".beelz transforms [filter]", $"Lists your transform unlocks. {A("filter")}: vblood, shard or regular.");
                    // The five refusal reasons here return in the "Transform refused or stuck"
                    // entry, which adds transforms being switched off, meaning Transform_Enabled
                    // set to false.
                    c.Player("beelz transform", ".beelz transform <unit or index>", "Transforms you. Refused if the form is not unlocked, on cooldown, disabled, Brutal-only on a Basic server, or if you are already transformed (revert first).");
                    c.Player("beelz revert", ".beelz revert", "Ends your transform. Your bar comes back at once.");
                    c.Player("beelz preview", ".beelz preview <unit or index>", "Shows the abilities a form would give you, per phase, without transforming.");
                    // With no number, phase only reports. When Transform_PhaseMode is Auto, phases
                    // also advance as health drops, so a manual switch is not the only way phases
                    // change.
                    c.Player("beelz phase", ".beelz phase [n]", "With no number, shows your current and available phases. With a number, switches to that phase.");
                    // Override carries a note naming the source of the usage text, so that it is
                    // not derived from the default. The four tform rows share one command name and
                    // differ only in their usage string.
                    c.Player("beelz tform", ".beelz tform <unit> abilities", "Lists the boss's full kit, numbered, for binding.").Override("action verbs from TransformCommands.cs tform switch");
                    c.Player("beelz tform", ".beelz tform <unit> set <phase> <slot> <index>", "Puts one of the boss's abilities on a slot (0 = primary, 1-6, 7 = ultimate) for that phase. Updates live if you are in that form and phase.").Override("action verbs from TransformCommands.cs tform switch");
                    c.Player("beelz tform", ".beelz tform <unit> clear <phase> <slot>", "Returns one phase slot to the curated default.").Override("action verbs from TransformCommands.cs tform switch");
                    // defaults here and Reset form on the Transforms tab both return the whole
                    // form to its curated kit, while clear returns only one phase slot.
                    c.Player("beelz tform", ".beelz tform <unit> defaults", "Returns the whole form to its curated kit.").Override("action verbs from TransformCommands.cs tform switch");
                    // The 5 s and 12 s cooldowns restate Transform_ManualDetonateCooldownSeconds
                    // and Transform_SummonCooldownSeconds. Setting either of them to 0 removes the
                    // cooldown named here.
                    c.Player("beelz detonate", ".beelz detonate", "Fires your form's signature area attack, if it has one. 5 s cooldown by default.");
                    c.Player("beelz summon", ".beelz summon [n]", "Casts your form's signature adds (for example the Toad King's frogs). With no number it lists the options, or casts the only one. 12 s cooldown by default.");
                });
            });

            b.Commands("Summons", c =>
            {
                // off and on are accepted as other words for stash and restore, and status runs
                // when no action is given. tp is the travel shortcut for the stash action.
                c.Player("beelz summons", ".beelz summons [action]", $"Manages your summons, transformed or not. {A("action")}: status (default, shows counts), stash (stow them so you can use waygates; off does the same), restore (bring them back; on does the same), clear (despawn all).");
                c.Player("beelz tp", ".beelz tp", "Stashes your summons before a waygate or bat form. They come back at your destination. (Hotkeys → Stash summons.)");
            });

            b.Commands("Messages", c =>
            {
                c.Player("beelz verbosity", ".beelz verbosity <level>", "Sets your chat messages: silent, summary or verbose.");
                // silent toggles only the repeat-Devour line. It is separate from verbosity
                // silent, which hides capture messages.
                c.Player("beelz silent", ".beelz silent [state]", "on hides the \"you already knew all of its abilities\" Devour message; off shows it again.");
            });
        });

        // The admin section first explains rights, defaults, data files, rules and filters in
        // Detail blocks, then lists every admin command by group with c.Admin. The paragraph
        // "Every admin command, grouped" marks the change from one part to the other.
        g.Section("admin", false, b =>
        {
            b.Detail("Getting admin", d =>
            {
                // The steps must run in this order: the owner's edit to adminlist.txt, then
                // adminauth in game, then Re-check admin. Without the last step the tabs stay
                // greyed, as the troubleshooting entry says.
                d.Steps(
                    "The server owner adds your Steam ID to the server's adminlist.txt (vanilla V Rising; usually in VRisingServer_Data/StreamingAssets/Settings).",
                    "In game, press F1 to open the console and type adminauth.",
                    "On any Beelzebub admin tab, press <b>Re-check admin</b>. The controls light up.");
                // Because names match loosely, a command meant for one player can reach another
                // with a similar name. Checking the reply matters most for the Destructive admin
                // rows further down.
                d.P("Every .beelz admin command is checked by the server; a non-admin gets a rejection. Admin actions are written to the server log as [Beelz AUDIT] lines. Player names match loosely, so check the reply names the right person.");
            });
            b.Detail("Defaults to review on a new server", d =>
            {
                // Both settings named here carry the same test-friendly wording in their rows
                // below. The note about an existing .cfg holds because BepInEx keeps values
                // already written in a file when a default changes.
                d.Callout(CalloutKind.Warning, "The shipped defaults are tuned for testing: <b>Capture_InclusiveMode</b> is on (almost every ability can drop) and both <b>DropChance_TransformUnlock</b> settings are 1.0 (every transform-boss kill unlocks its form). Lower these for a balanced server. An existing .cfg keeps its values until you change them.");
                // Each item matches a row below with a false, Off or zero default: Damage_Mode
                // Off, Broadcast_Leaderboard_Enabled false, Grant_EnforceTransformOnly false,
                // Grant_EnforceWeaponMatch false, Forms_AutoFillFromCaptures false,
                // Transform_SummonCounterBuffGuid 0 and VerboseLogging false.
                d.Callout(CalloutKind.OffByDefault, "Off by default: per-hit damage scaling (Damage_Mode), the periodic leaderboard broadcast, transform-only enforcement (Grant_EnforceTransformOnly), blocking weapon-tied abilities in the Universal set (Grant_EnforceWeaponMatch), filling a form's bar from captures (Forms_AutoFillFromCaptures), the summon counter buff, and verbose logging.");
            });
            // These bullets write the config paths as literal text, apart from cfgPath. A renamed
            // file or folder needs these strings edited as well as the constant.
            b.Detail("Where the server keeps its data", d => d.Bullets(
                "<b>BepInEx/config/jalnonix.Beelzebub.cfg</b>: global settings (see Server configuration).",
                "<b>BepInEx/config/jalnonix.Beelzebub/ability_rules.json</b>: deny/allow lists, transform-only lists, global scaling defaults, per-ability rules (AbilityMap), per-unit transform rules (TransformMap) and drop-rate overrides. Created on first start. The admin commands edit it live; after a hand edit run .beelz admin reload.",
                "<b>BepInEx/config/jalnonix.Beelzebub/ability_metadata_overrides.json</b>: optional display name, description, school, type and category fixes. Hand-edit, then reload.",
                "<b>BepInEx/config/jalnonix.Beelzebub/state.json</b>: every player's captures, unlocks, binds, hotkeys and presets, keyed by Steam ID. Back it up.",
                "Diagnostic dumps (discovered_abilities.json, inspect_export.csv) are written to the same folder."));
            b.Detail("Ability rules and shaping", d =>
            {
                d.P($"Each ability has a rule you can read and change live with .beelz admin ability {A("ability")} (name or ID). Changes save to ability_rules.json. Garrivo's <b>Ability shaping</b> card (Admin: Players) and the Admin: Abilities table send the same commands.");
                // The groups sort fields by effect: curation and the status fields decide whether
                // an ability is available, runtime fields change only player casts, and baked
                // fields edit the ability itself, so its boss changes too. A new field belongs in
                // the group that matches its effect.
                d.Bullets(
                    "<b>Curation:</b> enabled (the hard on/off), weapons and forms (a comma list to allow, !X to exclude, any to clear; for example forms !mounted), transformonly, difficulty, phase, allowdenied, category, notes.",
                    "<b>Review:</b> reviewstatus (Unreviewed, Reviewed, Approved, Blocked, Hidden; Blocked and Hidden stop it dropping and remove it from the catalog), reviewtag, condition (Aimed, CloseRange, Summon, SelfCast, Movement or clear).",
                    "<b>Runtime (player casts only, nothing baked):</b> cooldown, cooldownscale, damagescale, forcetimeout (makes otherwise endless effects expire), powerwindow, summoncap, summontimeout, summonunits, summonpower.",
                    "<b>Baked (edits the ability itself, so the boss that owns it changes too):</b> range, charges, chargetime, aoe, projspeed, leapheight, duration, healing, maxstacks, projcount, knockback, lifetime, casttime, interruptible, interruptonhit, freemove, freelymove, castspeed. Applied while Abilities_ApplyConfig is on (default). Skipped on parts shared with other abilities unless you set allowglobalsharededit.");
                // defaults resets shaping only and leaves curation, as the admin ability defaults
                // row also says. reseed merge keeps edits, while replace needs CONFIRM and
                // discards them.
                d.P($".beelz admin ability-inspect {A("ability")} shows every number behind an ability before you change it. .beelz admin ability {A("id")} defaults (or all defaults) returns shaping to the shipped baseline. .beelz admin reseed merge brings the rules file up to a new Beelzebub version's defaults while keeping your edits.");
            });
            // Patterns match part of the prefab name, so a short pattern reaches widely. For
            // example, a deny pattern of Summon blocks every ability whose prefab name contains
            // that text.
            b.Detail("Capture filters", d => d.Bullets(
                "<b>Deny</b> patterns and GUIDs block abilities from dropping. They are ignored while Capture_InclusiveMode is on.",
                "<b>Allow</b> patterns and GUIDs: when any exist, only matching abilities can drop.",
                "<b>Transform-only</b> reserves abilities for a real transform. Enforced only when Grant_EnforceTransformOnly is on.",
                "Patterns match part of the ability's prefab name. All of these save to ability_rules.json."));
            // New groups start at max 1, so a fresh group with two members lets only one be active
            // until lock max raises the cap. cat: members take one of the nine category names
            // listed here.
            b.Detail("Incompatibility locks", d => d.P($"A lock group caps how many of its members one player may have on their bar and hotkeys at once. New groups start at max 1. Members are ability names or IDs, or cat:{A("Category")} (Travel, Aoe, Projectile, Summon, Buff, WeaponSpell, Spell, Melee, Other), comma-separated and wrapped in quotes. A locked bind is kept but shows the normal ability until the lock is lifted. Garrivo's <b>Incompatibility locks</b> card builds these commands."));
            // Grants bypass the capture rolls. set-slot and set-weapon-slot also skip the bind
            // checks, which the Grants and bar edits rows repeat.
            b.Detail("Grants", d => d.P("Grant commands take the player's name and integer PrefabGUIDs. Garrivo's Admin: Players fields search units and abilities by name and fill in the GUID. give and revoke handle one ability; devour grants a unit's whole kit. Transform unlocks work only for the renderable forms. set-slot and set-weapon-slot put an ability straight on a player's bar and skip the normal checks; the reply carries a warning."));
            b.Detail("Player diagnostics and the stuck-bar ladder", d =>
            {
                // The four steps climb from a read-only view to rebuilding the character. Each
                // step names both the button and the chat command; the second and third need
                // CONFIRM, the first and last do not.
                d.Steps(
                    $"<b>Diagnose bar</b> (.beelz admin bar {A("player")}): read-only. Shows each slot's ability, saved bind, override buffs and slot changes. Start here.",
                    $"<b>Reset player's bar</b> (.beelz admin reset-loadouts {A("player")} CONFIRM): the same reset as the player's own Reset bar. Keeps captures, unlocks and hotkeys.",
                    $"<b>Purge bar</b> (.beelz admin purge {A("player")} CONFIRM): the same reset and clears hotkeys too.",
                    $"<b>Respawn</b> (.beelz admin respawn {A("player")}): rebuilds the character in place, keeping inventory, progress and binds.");
                d.P("Reset and purge work on offline players: the saved binds clear now and the live bar resets at next login. Other fixes: cleanse for a player stuck invisible or phased, unmount for a player stuck on a summoned mount, desummon for stray summons. The old rebuildslots and clearslotmods are legacy; rebuildbar is now the same as bar.");
            });
            // Slots 1, 3 and 4, as claimed by the other mod, are repeated in the
            // Interop_SlotInjectionPriority row and in the missing-bind troubleshooting bullet, so
            // the three must change together.
            b.Detail("Running with Bloodcraft", d => d.P("Bloodcraft can write slot 3 (its class or shift spell) and slots 1 and 4 (unarmed spells). On a slot both mods claim, the winner depends on load order. Either set <b>Interop_SlotInjectionPriority</b> to 1 so Beelzebub always wins (negative makes Beelzebub yield), or set Bloodcraft's ShiftSlot and UnarmedSlots to false to hand those slots to Beelzebub. While a player is transformed, Beelzebub owns the bar and Bloodcraft's spells return on revert."));
            b.P("Every admin command, grouped. All start with .beelz admin.");
            // Most groups wrap their Commands table in a Detail with the same title.
            // Incompatibility locks and Transform settings call Commands directly on b instead.
            b.Detail("Help and inspection", d => d.Commands("Help and inspection", c =>
            {
                c.Admin("beelz admin help", ".beelz admin help", "Lists every admin command, grouped by purpose.");
                c.Admin("beelz admin rules", ".beelz admin rules", "Shows the loaded filter rules and global scaling. (Admin: Config → Show rules.)");
                c.Admin("beelz admin inspect", ".beelz admin inspect <player>", "Shows a player's full Beelzebub state.");
                c.Admin("beelz admin progress", ".beelz admin progress <player>", "Shows a player's collection progress.");
                c.Admin("beelz admin snapshot", ".beelz admin snapshot", "Server summary in chat: player counts, active transforms and more.");
                // scan-abilities and ability-inspect export write their files into the data folder
                // named in "Where the server keeps its data", alongside state.json.
                c.Admin("beelz admin scan-abilities", ".beelz admin scan-abilities", "Writes every ability's metadata (shipped, game-derived and your policy) to discovered_abilities.json, so you can find abilities with no curated description.");
            }));
            b.Detail("Ability rules and tuning", d => d.Commands("Ability rules and tuning", c =>
            {
                // The usage lists five field-value pairs because one call sets up to five fields;
                // with none given, it reads the rule. For example, .beelz admin ability <ability>
                // cooldown 30 range 50 sets two fields in one call.
                c.Admin("beelz admin ability", ".beelz admin ability <ability> [field] [value] [field2] [value2] [field3] [value3] [field4] [value4] [field5] [value5]", "Sets up to five rule fields of one ability (name or ID) live. Leave out the fields to read its current rule. See Ability rules and shaping for the fields.");
                // This row and the one above both describe "beelz admin ability". They differ only
                // by the defaults keyword in the field position, which the Override note records.
                c.Admin("beelz admin ability", ".beelz admin ability <ability> defaults", $"Returns one ability's shaping to the shipped baseline. Use all as {A("ability")} to reset every ability. Curation (enabled, weapons, forms) is untouched.").Override("defaults is a keyword in the field position (AdminCommands.cs ability)");
                // ability-set accepts two layouts for the same data.
                // "(cooldown=30)(weapons=sword,axe)" sets a cooldown of 30 and allows two weapon
                // families, and "cooldown=30; range=50" uses semicolons instead.
                c.Admin("beelz admin ability-set", ".beelz admin ability-set <ability> <configs>", $"Sets many fields in one command. Write {A("configs")} as \"(cooldown=30)(weapons=sword,axe)\" or \"cooldown=30; range=50\", in quotes when a value has spaces.");
                c.Admin("beelz admin ability-inspect", ".beelz admin ability-inspect <ability>", $"Read-only: every tunable number in the ability's chain, including damage factors, and which parts it shares. Use export as {A("ability")} to write all abilities to inspect_export.csv.");
                c.Admin("beelz admin tune", ".beelz admin tune <ability> <knob> <value>", $"Sets one shaping field. Use clear as {A("value")} to remove it.");
                c.Admin("beelz admin tune-list", ".beelz admin tune-list", "Lists every ability with any shaping or tuning set.");
                // default applies only to abilities without their own rule, so an ability whose
                // rule sets damagescale keeps that value whatever the server-wide default says.
                c.Admin("beelz admin default", ".beelz admin default <field> <value>", "Sets the server-wide damagescale or cooldownscale for abilities with no rule of their own.");
                // transform-set takes prefab names, while give-transform and force-transform take
                // unit GUIDs. duration and cooldown also accept inherit, unlike the other fields.
                c.Admin("beelz admin transform-set", ".beelz admin transform-set <unit> <field> <value>", "Sets a per-form rule live, by prefab name (for example CHAR_Vampire_Dracula_VBlood). Fields: enabled, difficulty, tier, damagescale, cooldownscale, healthscale, speedscale, fullreplace, powerscalingmode, notes, plus per-form duration and cooldown (seconds, or inherit).");
                c.Admin("beelz admin reload", ".beelz admin reload", "Re-reads ability_rules.json from disk after a hand edit. No restart.");
                c.Admin("beelz admin reseed", ".beelz admin reseed <mode> [confirm]", $"Updates ability_rules.json to this build's shipped defaults. {A("mode")}: preview (changes nothing), merge (keeps your edits, takes shipped changes you never touched) or replace with CONFIRM (overwrites; your curation is lost). A backup is kept either way.").Destructive();
                c.Admin("beelz admin damage-stats", ".beelz admin damage-stats [ability]", $"Per-hit damage counters for Damage_Mode, overall or for one ability. Use reset as {A("ability")} to zero them.");
                // damage-trace is not saved, so a restart always turns it off. VerboseLogging in
                // the config is the logging switch that persists.
                c.Admin("beelz admin damage-trace", ".beelz admin damage-trace <onOff>", "Logs every attributed captured-ability hit and the target's health change. Not saved; off after a restart.");
            }));
            b.Detail("Capture filters and gating", d => d.Commands("Capture filters and gating", c =>
            {
                c.Admin("beelz admin deny", ".beelz admin deny <pattern>", "Adds a name pattern to the deny list.");
                c.Admin("beelz admin undeny", ".beelz admin undeny <pattern>", "Removes a name pattern from the deny list.");
                c.Admin("beelz admin allow", ".beelz admin allow <pattern>", "Adds a name pattern to the allow list. While the list has entries, only matching abilities drop.");
                c.Admin("beelz admin unallow", ".beelz admin unallow <pattern>", "Removes a name pattern from the allow list.");
                c.Admin("beelz admin denyguid", ".beelz admin denyguid <action> <guid>", $"{A("action")}: add or remove an ability GUID on the deny list.");
                c.Admin("beelz admin allowguid", ".beelz admin allowguid <action> <guid>", $"{A("action")}: add or remove an ability GUID on the allow list.");
                c.Admin("beelz admin transformonly", ".beelz admin transformonly <action> <value>", "Adds or removes a transform-only reservation. A number targets the GUID list, text the pattern list. Enforced only when Grant_EnforceTransformOnly is on.");
                // freeze-captures and the CaptureOnKill row are one switch with opposite wording:
                // mode on sets CaptureOnKill to false, and off sets it back to true.
                c.Admin("beelz admin freeze-captures", ".beelz admin freeze-captures [mode]", $"{A("mode")}: on stops all captures server-wide, off resumes, status shows. Sets CaptureOnKill.");
                // This command sets the value behind Server_DifficultyMode. On basic, abilities
                // tagged Brutal or with _Hard_ in the name are blocked unless inclusive mode is
                // on.
                c.Admin("beelz admin difficulty", ".beelz admin difficulty [mode]", "Shows or sets the server difficulty used for gating: basic or brutal. Brutal-only abilities and forms are blocked on Basic.");
            }));
            b.Commands("Incompatibility locks", c =>
            {
                // Members are comma-separated inside quotes; for example, "cat:Travel,cat:Summon"
                // adds two whole categories to a group in one call.
                c.Admin("beelz admin lock add", ".beelz admin lock add <group> <members>", $"Creates a lock group or adds members. Wrap {A("members")} in quotes, comma-separated (names, IDs or cat:Category).");
                c.Admin("beelz admin lock max", ".beelz admin lock max <group> <max>", "Sets how many members may be active at once.");
                c.Admin("beelz admin lock remove", ".beelz admin lock remove <group> [member]", "Removes one member, or the whole group when no member is given.");
                c.Admin("beelz admin lock list", ".beelz admin lock list", "Shows every lock group and its members.");
                c.Admin("beelz admin lock check", ".beelz admin lock check <player>", "Shows which of a player's active abilities are locked right now, and why.");
            });
            b.Commands("Transform settings", c =>
            {
                // These rows name only the regular and vblood sources. In this guide, the
                // shard-boss mode, duration and cooldown appear only as keys in the Transformation
                // table.
                c.Admin("beelz admin transform mode", ".beelz admin transform mode <source> <mode>", $"{A("source")}: regular or vblood. {A("mode")}: toggle, timed or disabled.");
                c.Admin("beelz admin transform duration", ".beelz admin transform duration <source> <seconds>", "Sets how long a Timed transform lasts.");
                c.Admin("beelz admin transform cooldown", ".beelz admin transform cooldown <source> <seconds>", "Sets the cooldown after a transform ends.");
                c.Admin("beelz admin transform show", ".beelz admin transform show", "Shows the current transform modes, durations and cooldowns.");
            });
            b.Detail("Grants and bar edits", d => d.Commands("Grants and bar edits", c =>
            {
                // give, revoke and devour take unit and ability GUIDs as integers, which the
                // Admin: Players fields fill in from a name search. revoke's optional reason goes
                // only to the audit log.
                c.Admin("beelz admin give", ".beelz admin give <player> <unit guid> <ability guid>", "Grants one captured ability. (Admin: Players → Give.)");
                c.Admin("beelz admin revoke", ".beelz admin revoke <player> <unit guid> <ability guid> [reason]", "Removes one captured ability. The reason goes to the audit log.").Destructive();
                c.Admin("beelz admin devour", ".beelz admin devour <player> <unit guid>", "Grants all of a unit's eligible abilities at once.");
                c.Admin("beelz admin give-transform", ".beelz admin give-transform <player> <unit guid>", "Grants a transform unlock. Only renderable forms: Dracula, Morgana, Werewolf Chieftain or basic werewolf, Geomancer (Golem), Tailor (Gargoyle).");
                c.Admin("beelz admin revoke-transform", ".beelz admin revoke-transform <player> <unit guid> [reason]", "Removes a transform unlock.").Destructive();
                // force-transform ignores unlock and cooldown but not a current transform, so
                // clear-transform must run first. revert-all ends every transform on the server at
                // once.
                c.Admin("beelz admin force-transform", ".beelz admin force-transform <player> <unit guid>", "Transforms a player now, ignoring unlock and cooldown. If they are already transformed, clear it first.");
                c.Admin("beelz admin clear-transform", ".beelz admin clear-transform <player>", "Ends a player's transform.");
                c.Admin("beelz admin revert-all", ".beelz admin revert-all", "Ends every active transform on the server.");
                // set-slot numbers slots 0 to 7 and writes the Universal set; set-weapon-slot adds
                // weaponStr to target one family's set.
                c.Admin("beelz admin set-slot", ".beelz admin set-slot <player> <slot> <ability guid>", "Binds a player's Universal slot (0 = primary, 7 = ultimate). Skips the normal checks.");
                c.Admin("beelz admin clear-slot", ".beelz admin clear-slot <player> <slot>", "Clears a player's Universal slot.").Also(".beelz admin unslot <player> <slot>");
                c.Admin("beelz admin set-weapon-slot", ".beelz admin set-weapon-slot <player> <weaponStr> <slot> <ability guid>", "Binds a player's slot for one weapon family.");
                c.Admin("beelz admin clear-weapon-slot", ".beelz admin clear-weapon-slot <player> <weaponStr> <slot>", "Clears a player's weapon slot.").Also(".beelz admin weapon-unslot <player> <weaponStr> <slot>");
            }));
            b.Detail("Recovery and diagnostics", d => d.Commands("Recovery and diagnostics", c =>
            {
                // bar is read-only and also works offline from saved data, which makes it the
                // first rung of the recovery ladder. rebuildbar, listed next, is the same readout.
                c.Admin("beelz admin bar", ".beelz admin bar [player]", "Read-only per-slot readout of a player's bar (you when no name). Offline: their saved sets, transform record and hotkeys. (Diagnose bar.)");
                c.Admin("beelz admin rebuildbar", ".beelz admin rebuildbar [player]", "Same as .beelz admin bar. Kept for old habits.");
                // bar-raw writes to LogOutput.log, and buffs writes there plus a chat summary.
                // modleak lists the leftover helpers behind the startup message that the last
                // troubleshooting bullet calls harmless.
                c.Admin("beelz admin bar-raw", ".beelz admin bar-raw [player]", "Read-only: logs each slot's raw engine data to LogOutput.log as [Beelz BARRAW] lines.");
                c.Admin("beelz admin modleak", ".beelz admin modleak [player]", "Read-only: lists leftover slot helpers for a player (or all) and whether any are stale. These cause the harmless startup \"Couldn't remap old Modification Id\" errors and are cleaned up on their own.");
                c.Admin("beelz admin buffs", ".beelz admin buffs [player]", "Logs a player's buffs and which ones override slots, with a chat summary.");
                c.Admin("beelz admin dump", ".beelz admin dump <target>", "Logs diagnostics: an ability GUID's full chain, form (your current form buff) or forms (every form buff and how Beelzebub maps it).");
                // reset-loadouts needs CONFIRM. For an offline player, the saved binds clear at
                // once and the live bar resets at the next login, as the ladder detail explains.
                c.Admin("beelz admin reset-loadouts", ".beelz admin reset-loadouts <player> [confirm]", "Resets a player's bar to vanilla: clears every bind and custom transform loadout and ends any transform. Keeps captures, unlocks, hotkeys and presets. Type CONFIRM. Works offline.").Destructive();
                // Here the usage string shows CONFIRM as required even though the dispatcher
                // signature has it optional. The Override note points at that signature.
                c.Admin("beelz admin purge", ".beelz admin purge <player> CONFIRM", "The same reset as reset-loadouts, and clears all hotkeys. Keeps captures, unlocks and presets. Use you for yourself. Works offline.").Destructive().Override("verb-dispatch signature (optional player and confirm) in AdminCommands.cs Purge");
                // respawn keeps inventory and binds, so it follows purge on the ladder as the step
                // that rebuilds the character without touching data.
                c.Admin("beelz admin respawn", ".beelz admin respawn [player]", "Respawns a character where they stand. Inventory, equipment, blood, progress and binds are kept, as with dying.");
                c.Admin("beelz admin unmount", ".beelz admin unmount [player]", "Frees a player stuck on a summoned mount: strips mount buffs, removes the stray steed and re-applies their binds. Safe to repeat.");
                // With no buff argument, cleanse strips every listed stuck state. A buff argument
                // narrows it to one, matched by part of its name or its GUID.
                c.Admin("beelz admin cleanse", ".beelz admin cleanse [player] [buff]", "Strips stuck state buffs (invisible, phased, immaterial, corpse, stealth) that survive respawn and relog. Name a buff (part of its name or GUID) to strip only that one.").Override("verb-dispatch signature (optional player and buff) in AdminCommands.cs Cleanse");
                c.Admin("beelz admin rebuildslots", ".beelz admin rebuildslots [player]", "Legacy: re-syncs a player's slots to their base abilities. Use purge instead.");
                c.Admin("beelz admin clearslotmods", ".beelz admin clearslotmods [player]", "Legacy: clears orphaned slot changes and rebuilds the slots. Use purge instead.");
                c.Admin("beelz admin desummon", ".beelz admin desummon <player>", "Removes every Beelzebub summon following a player, including leftovers from earlier sessions.");
                // desummon reaches one player's followers, including leftovers from earlier
                // sessions, while desummon-all reaches every Beelzebub summon on the map whoever
                // owns it.
                c.Admin("beelz admin desummon-all", ".beelz admin desummon-all", "Removes every Beelzebub summon on the map, whoever owns it.");
                // There is one admin clipboard, so a second copy replaces the first before it is
                // pasted. paste adds to the target's collection rather than replacing it.
                c.Admin("beelz admin copy-collection", ".beelz admin copy-collection <player>", "Copies a player's captures and unlocks to the admin clipboard (one clipboard).");
                c.Admin("beelz admin paste-collection", ".beelz admin paste-collection <player>", "Adds the clipboard's captures and unlocks to a player. Keeps what they already have.");
            }));
            b.Detail("Server config and broadcasts", d => d.Commands("Server config and broadcasts", c =>
            {
                // set applies at once and writes to the .cfg. That is what every "live" marker in
                // the configuration tables promises.
                c.Admin("beelz admin set", ".beelz admin set <key> <value>", "Sets any setting from Server configuration by its key. Applies live and saves to the .cfg. (Admin: Config does this for you.)");
                // All six broadcast rows share one command name and are told apart only by their
                // verb. Each carries the same Override note.
                c.Admin("beelz admin broadcast", ".beelz admin broadcast status", "Shows the announcement settings.").Override("verbs from AdminCommands.cs Broadcast switch");
                c.Admin("beelz admin broadcast", ".beelz admin broadcast leaderboard <on|off>", "Turns the periodic leaderboard on or off.").Override("verbs from AdminCommands.cs Broadcast switch");
                // The interval is in minutes, so 60 posts hourly and 1440 daily (24 × 60). The
                // Announcements row sets a minimum of 1.
                c.Admin("beelz admin broadcast", ".beelz admin broadcast interval <minutes>", "Minutes between leaderboards (60 = hourly, 1440 = daily).").Override("verbs from AdminCommands.cs Broadcast switch");
                // top accepts 1 to 5, the same range as Broadcast_Leaderboard_TopN in the
                // Announcements table.
                c.Admin("beelz admin broadcast", ".beelz admin broadcast top <n>", "How many players the leaderboard lists, 1-5.").Override("verbs from AdminCommands.cs Broadcast switch");
                c.Admin("beelz admin broadcast", ".beelz admin broadcast complete <on|off>", "Turns the 100%-collection announcement on or off.").Override("verbs from AdminCommands.cs Broadcast switch");
                c.Admin("beelz admin broadcast", ".beelz admin broadcast test", "Sends one leaderboard broadcast now.").Override("verbs from AdminCommands.cs Broadcast switch");
                // Pool messages are stored separated by |, as the message-pools paragraph says, so
                // a message cannot contain that character. %player% belongs to the complete pool,
                // and %top% and %count% to the leaderboard pool.
                c.Admin("beelz admin broadcast-msg", ".beelz admin broadcast-msg <pool> [action] [arg1] [arg2]", $"Edits a message pool. {A("pool")}: complete or leaderboard. {A("action")}: list, add \"text\", remove {A("n")}, edit {A("n")} \"text\". Tokens: %player% (complete), %top% and %count% (leaderboard). A message cannot contain |.");
            }));
            b.Detail("Tests and danger zone", d => d.Commands("Tests and danger zone", c =>
            {
                c.Admin("beelz admin testform", ".beelz admin testform <form>", "Test: drops you into wolf or bear form with your loadout's abilities; off leaves it.");
                c.Admin("beelz admin testmount", ".beelz admin testmount [on|off] [player]", "Test: spawns a rideable horse by a player to check that riding with Beelzebub abilities is stable. off removes it.").Override("verb-dispatch signature (mode then player) in AdminCommands.cs TestMount");
                // The confirm tokens grow with the danger: reset-character wants CONFIRM-RESET and
                // wipe-all wants CONFIRM-WIPE, while the lesser resets take plain CONFIRM.
                c.Admin("beelz admin reset-character", ".beelz admin reset-character <player> [confirm]", "Unbinds and kicks the player so they make a new character next login. The old body stays, unplayable. Their Beelzebub collection is kept. Type CONFIRM-RESET.").Destructive();
                c.Admin("beelz admin wipe-all", ".beelz admin wipe-all <confirm token>", "Wipes ALL player data on the server: captures, transforms, binds, hotkeys, presets and cooldowns. Cannot be undone. Type CONFIRM-WIPE.").Destructive();
            }));
            b.Detail("Machine API (Garrivo uses these)", d =>
            {
                // Most API rows use c.Player because they act on the caller. abilities-all and
                // broadcast-msgs use c.Admin, matching the admin-only tasks their text names.
                d.P("Garrivo sends these behind the scenes and reads the [BEELZ:*] lines they return. You never need them by hand. Turn on <b>Diagnostics</b> on the Settings tab to see the traffic in the log.");
                d.Commands("Machine API", c =>
                {
                    c.Player("beelz api version", ".beelz api version", "The API and plugin version. Garrivo's detection handshake.");
                    c.Player("beelz api help", ".beelz api help", "Lists the API commands.");
                    c.Player("beelz api bch", ".beelz api bch <mode>", "on, off or status: the live event stream for you. Garrivo turns it on at load.");
                    c.Player("beelz api list", ".beelz api list", "Your captured abilities.");
                    c.Player("beelz api slots", ".beelz api slots", "Your slot assignments: universal, weapon and form sets.");
                    c.Player("beelz api transforms", ".beelz api transforms", "Your transform unlocks.");
                    c.Player("beelz api active", ".beelz api active", "Your active transform, if any.");
                    c.Player("beelz api hotkeys", ".beelz api hotkeys", "Your hotkeys.");
                    c.Player("beelz api info", ".beelz api info <index>", "Tooltip data for one captured ability by list number.");
                    c.Player("beelz api info-guid", ".beelz api info-guid <ability guid>", "Tooltip data for any ability by GUID.");
                    c.Player("beelz api progress", ".beelz api progress", "Your collection progress.");
                    c.Player("beelz api bestiary", ".beelz api bestiary [page]", "Your collection book, 40 per page.");
                    c.Player("beelz api catalog", ".beelz api catalog", "Counts of what is in the curated catalog.");
                    // Every catalog API row pages at 40. abilities-all differs from abilities in
                    // including disabled abilities and in being an admin row.
                    c.Player("beelz api catalog units", ".beelz api catalog units [page]", "Every curated transform unit, 40 per page.");
                    c.Player("beelz api catalog abilities", ".beelz api catalog abilities [page] [filter] [value]", "The collectible ability catalog, 40 per page. Filters: weapon, cat, unit, form, search, tag, reviewstatus, tier, vblood. (Scan all and Quick scan.)");
                    c.Admin("beelz api catalog abilities-all", ".beelz api catalog abilities-all [page] [filter] [value]", "Every ability, enabled or not, for configuration. Same filters. (Admin: Abilities scan.)");
                    c.Player("beelz api rules", ".beelz api rules", "The loaded ability rules.");
                    c.Player("beelz api config", ".beelz api config", "Every Beelzebub setting. (Admin: Config.)");
                    c.Player("beelz api cooldowns", ".beelz api cooldowns", "Your remaining transform cooldowns.");
                    c.Player("beelz api transform-config", ".beelz api transform-config", "Transform mode, duration and cooldown per source.");
                    c.Player("beelz api tform-kit", ".beelz api tform-kit <unit>", "A form's full bindable kit.");
                    c.Player("beelz api tform-binds", ".beelz api tform-binds <unit>", "Your custom loadout for one form and its phase count.");
                    c.Player("beelz api locks", ".beelz api locks", "The server's lock groups.");
                    c.Player("beelz api verbosity", ".beelz api verbosity", "Your chat message level.");
                    c.Admin("beelz api broadcast-msgs", ".beelz api broadcast-msgs <pool>", "A broadcast message pool's messages, numbered for edit and remove.");
                });
            });
        });

        // Each Detail wraps a d.Settings call that takes a table title, the cfgPath constant and a
        // row callback. In the "Other sections" table every row names its own section, which is
        // why rows carry a section besides the table title.
        g.Section("config", false, b =>
        {
            // Like the data-file bullets in the admin section, this paragraph writes the path as
            // literal text rather than through cfgPath.
            b.P("All settings live in <b>BepInEx/config/jalnonix.Beelzebub.cfg</b> on the server. The file is created on first start.");
            // These bullets define the marker used by the rows below. A live row applies through
            // .beelz admin set, and a null row takes effect as its own text describes, at load,
            // start or reload.
            b.Bullets(
                $"<b>live</b>: change it with .beelz admin set {A("key")} {A("value")} or the Admin: Config tab and it applies at once and saves to the file.",
                "Hand edits to the file need a server restart (or a set command) to take effect.",
                "Rules for single abilities and forms are in ability_rules.json, not here (see Admin guide).");

            b.Detail("Capture", d => d.Settings("Capture", cfgPath, s =>
            {
                // The final argument is "live" for settings that apply at once through .beelz
                // admin set, and null otherwise. This matches the legend in the bullets above.
                s.Row("Capture", "CaptureOnKill", "true", "Master switch. false = no ability captures from kills. Same as .beelz admin freeze-captures.", "live");
                // Inclusive mode still applies the junk filter and each ability's enabled switch.
                // With Curation_EnforceReviewStatus true, Blocked and Hidden abilities stay out
                // even in this mode.
                s.Row("Capture", "Capture_InclusiveMode", "true", "Testing mode: captures and Devour ignore the deny lists and the Basic/Brutal gate, so almost every ability can drop. The junk filter and each ability's enabled switch still apply. Set false for a curated server.", "live");
                s.Row("Capture", "Curation_EnforceReviewStatus", "true", "Abilities marked Blocked or Hidden cannot drop or be granted and leave the catalog, even in inclusive mode. Set false to test a blocked ability.", "live");
                s.Row("Capture", "Grant_EnforceTransformOnly", "false", "true = abilities reserved as transform-only can be used only in a real transform. false = every ability can be slotted.", "live");
                // KillerOnly gives one set of rolls per kill. In Proximity, three players inside
                // Capture_ShareCreditRadius each roll separately, so one kill produces three
                // independent sets of rolls.
                s.Row("Capture", "Capture_ShareCreditMode", "KillerOnly", "Who rolls when a unit dies: KillerOnly, or Proximity (every online player within Capture_ShareCreditRadius rolls separately).", "live");
                s.Row("Capture", "Capture_ShareCreditRadius", "30", "Radius in world units (about metres) for Proximity mode.", "live");
                // This row is null because the setting is applied to existing unlocks at load, not
                // live.
                s.Row("Capture", "Capture_GrantSignatureSummons", "true", "Unlocking a form also adds its signature summons to the player's captures, usable without transforming. Applied to existing unlocks at load. Cast outside the form, the animation may look off and a few scripted summons may do nothing.", null);
            }));
            b.Detail("Drop chances", d =>
            {
                d.Settings("Capture.DropChance", cfgPath, s =>
                {
                    // Chances are fractions from 0 to 1, while the concept prose shows percents:
                    // 0.05 is 5%, 0.0025 is 0.25% and 1.0 is 100%. A change here means editing the
                    // percents in Capturing abilities, Devour and Transformation unlocks.
                    s.Row("Capture.DropChance", "DropChance_Ability_Regular", "0.05", "Chance (0-1) per eligible ability on an ordinary kill. 1.0 = always.", "live");
                    s.Row("Capture.DropChance", "DropChance_Ability_VBlood", "0.05", "Chance (0-1) per eligible ability on a V Blood kill.", "live");
                    s.Row("Capture.DropChance", "DropChance_Devour_Regular", "0.0025", "Devour chance (0-1) per ordinary kill: the whole kit at once. A fresh file takes its value from the retired DropChance_Transform_Regular.", "live");
                    s.Row("Capture.DropChance", "DropChance_Devour_VBlood", "0.0025", "Devour chance (0-1) per V Blood kill. Gives abilities, never the form. A fresh file takes its value from the retired DropChance_Transform_VBlood.", "live");
                    s.Row("Capture.DropChance", "DropChance_TransformUnlock_Regular", "1.0", "Chance (0-1) that killing a non-V Blood transform unit (the common werewolf) unlocks its form. Test-friendly default; lower it for a balanced server.", "live");
                    // The VBlood unlock row names the same five bosses as the Transformation
                    // unlocks detail. The Regular row covers the common werewolf, the one non-V
                    // Blood form listed there.
                    s.Row("Capture.DropChance", "DropChance_TransformUnlock_VBlood", "1.0", "Chance (0-1) that killing a transform boss (Dracula, Morgana, Werewolf Chieftain, Geomancer, Tailor) unlocks its form. Test-friendly default (it was 0.0015); lower it for a balanced server.", "live");
                });
                d.Settings("Capture.Tier", cfgPath, s =>
                {
                    // Thresholds are inclusive. With Mid at 30 and High at 60, a level 30 unit is
                    // Mid and a level 60 unit High, matching the "30+" and "60+" in the concepts
                    // text.
                    s.Row("Capture.Tier", "Capture_TierMidThreshold", "30", "Unit level at which a unit moves from Low to Mid tier.", "live");
                    s.Row("Capture.Tier", "Capture_TierHighThreshold", "60", "Unit level at which a unit moves from Mid to High tier.", "live");
                    // A multiplier scales the drop chance for its tier. At the default 1.0 nothing
                    // changes, while a Mid value of 2.0 would turn the 0.05 base into 0.10 for
                    // units of level 30 to 59.
                    s.Row("Capture.Tier", "Capture_TierMultiplier_Low", "1.0", "Drop-chance multiplier for Low-tier units. 1.0 = no change.", "live");
                    s.Row("Capture.Tier", "Capture_TierMultiplier_Mid", "1.0", "Drop-chance multiplier for Mid-tier units.", "live");
                    s.Row("Capture.Tier", "Capture_TierMultiplier_High", "1.0", "Drop-chance multiplier for High-tier units.", "live");
                });
            });
            b.Detail("Bad-luck protection", d => d.Settings("Capture.Pity", cfgPath, s =>
            {
                // In this table 0 has opposite meanings: on an increment row it switches pity off,
                // and on a max row it removes the cap.
                s.Row("Capture.Pity", "Capture_PityIncrementPerKill", "0.0025", "Added to the ability-capture chance after each dry kill (0.0025 = +0.25 points), reset on a drop. Ordinary and V Blood tracked separately. 0 = off.", "live");
                s.Row("Capture.Pity", "Capture_PityMaxBonus", "1.0", "Cap on the ability pity bonus. 1.0 = +100% (a long streak ends in a sure drop); 0.5 keeps rare drops rare. 0 = no cap.", "live");
                // The Devour and Transform pity rows copy the ability rows only in a fresh file.
                // Once written, each row keeps its own value.
                s.Row("Capture.Pity", "Capture_PityIncrement_Devour", "0.0025", "Pity step for the Devour roll. A fresh file copies Capture_PityIncrementPerKill. 0 = off.", "live");
                s.Row("Capture.Pity", "Capture_PityMax_Devour", "1.0", "Cap on the Devour pity bonus. A fresh file copies Capture_PityMaxBonus. 0 = no cap.", "live");
                s.Row("Capture.Pity", "Capture_PityIncrement_Transform", "0.0025", "Pity step for the transformation-unlock roll. A fresh file copies Capture_PityIncrementPerKill. 0 = off.", "live");
                s.Row("Capture.Pity", "Capture_PityMax_Transform", "1.0", "Cap on the transformation pity bonus. A fresh file copies Capture_PityMaxBonus. 0 = no cap.", "live");
                // false, the default, is what the pity concept calls permanent across sessions.
                // true resets pity at logout.
                s.Row("Capture.Pity", "Capture_PitySessionBased", "false", "true = a player's pity resets when they log out. false = pity carries across sessions.", "live");
            }));
            b.Detail("Abilities and damage", d =>
            {
                d.Settings("Abilities", cfgPath, s =>
                {
                    // This row is null because baked edits apply only at server start and on
                    // reload, as its own text says.
                    s.Row("Abilities", "Abilities_ApplyConfig", "true", "Master switch for baked ability edits (range, charges, interrupt, cast speed and so on). The edits are server-wide and change the boss's copy too. Set false only to turn every baked edit off. Applied at server start and on .beelz admin reload.", null);
                    // When true, a Universal grant of a weapon-tied ability is refused and the
                    // player is sent to weapon-grant. The weapon hint in the concepts text shows
                    // in both cases.
                    s.Row("Abilities", "Grant_EnforceWeaponMatch", "false", "true = refuse a Universal grant of a weapon-tied ability and point the player to .beelz weapon-grant. The weapon hint shows either way.", "live");
                    // This acts as a floor. With it at 3, an ability whose own cooldown is 1
                    // second waits 3, and one with 8 seconds still waits 8; charge-based abilities
                    // are not affected.
                    s.Row("Abilities", "Grant_MinimumCooldownSeconds", "0", "Minimum cooldown in seconds for captured abilities cast from a player's bar. Stops spam. Applied after the ability's own cooldown rules; charge-based abilities are not affected. 0 = off.", "live");
                    s.Row("Abilities", "Grant_PowerScalingMode", "PlayerScaled", "PlayerScaled: captured abilities scale with the player's own power, as vanilla. Boosted: also multiply by Grant_PowerScalingFactor. Does not affect transforms.", "live");
                    // Boosted mode applies this factor through a short buff around the cast, so
                    // 1.5 also raises other actions within about 1.5 s. In PlayerScaled mode the
                    // factor is not used.
                    s.Row("Abilities", "Grant_PowerScalingFactor", "1.0", "Multiplier used in Boosted mode (1.5 = +50%, 0.75 = -25%). Applied as a short power buff around the cast, so other actions in about 1.5 s are boosted too.", "live");
                });
                d.Settings("Damage", cfgPath, s =>
                {
                    // The modes step from Off through Telemetry to Scale. Scale falls back to
                    // Telemetry on its own if the game refuses, so a file reading Scale may leave
                    // only the counters running.
                    s.Row("Damage", "Damage_Mode", "Off", "How damage scaling reaches captured abilities. Off: the short power buff. Telemetry: also count what per-hit scaling would do, changing nothing (see .beelz admin damage-stats). Scale: scale each hit from a captured cast; bosses stay vanilla. Falls back to Telemetry by itself if the game refuses.", "live");
                    // Min and Max clamp the final factor in Scale mode: with Min 0.5 and Max 2, a
                    // factor of 3 becomes 2 and 0.2 becomes 0.5. A Min above Max turns both off.
                    s.Row("Damage", "Damage_MinFactor", "0", "Floor on the final power factor in Scale mode. 0 = off. Must not exceed Damage_MaxFactor, or both are ignored.", "live");
                    s.Row("Damage", "Damage_MaxFactor", "0", "Cap on the final power factor in Scale mode. Tames outlier boss abilities. 0 = off.", "live");
                    s.Row("Damage", "Damage_FlatPolicy", "Unchanged", "The flat (non-power) part of a scaled hit: Unchanged or Scaled. Percent-of-health damage is never scaled.", "live");
                    // The row sets a minimum of 30 seconds. Longer retention keeps late
                    // projectiles and zones matched to their cast, at the cost of memory.
                    s.Row("Damage", "Damage_ProvenanceRetentionSeconds", "120", "How long a cast can still be matched to new damage sources (late projectiles, zones). Minimum 30. Longer uses more memory.", "live");
                    // OwnerRelative example: with Transform_SummonPowerFactor at 1.0 and an
                    // ability summonpower of 1.5, a summon gets 1.0 × 1.5 = 1.5 times its owner's
                    // power, with health unchanged.
                    s.Row("Damage", "Summon_PowerMode", "OwnerRelative", "OwnerRelative: a summon's power = your power × Transform_SummonPowerFactor × the ability's summonpower; health untouched. Legacy: the unit's own stats × the factor. A server whose .cfg predates this setting is switched to Legacy.", "live");
                });
            });
            b.Detail("Transformation", d => d.Settings("Transformation", cfgPath, s =>
            {
                // false refuses only the transform command. Unlocks still drop, so players keep
                // earning forms while transforms are switched off.
                s.Row("Transformation", "Transform_Enabled", "true", "Master switch for all transforms. false = unlocks still drop but .beelz transform is refused.", "live");
                s.Row("Transformation", "Transform_Mode_Regular", "Toggle", "Mode for non-V Blood forms: Toggle (until revert), Timed (auto-revert after the duration) or Disabled.", "live");
                s.Row("Transformation", "Transform_Mode_VBlood", "Toggle", "Mode for V Blood forms: Toggle, Timed or Disabled.", "live");
                // Shard-boss rows apply to forms whose display or prefab name contains a
                // Transform_ShardBossNames part; those forms use the ShardBoss settings rather
                // than the V Blood ones.
                s.Row("Transformation", "Transform_Mode_ShardBoss", "Toggle", "Mode for shard-boss forms: Toggle, Timed or Disabled.", "live");
                s.Row("Transformation", "Transform_DurationSeconds_Regular", "60", "Seconds a Timed non-V Blood transform lasts.", "live");
                s.Row("Transformation", "Transform_DurationSeconds_VBlood", "60", "Seconds a Timed V Blood transform lasts.", "live");
                s.Row("Transformation", "Transform_DurationSeconds_ShardBoss", "60", "Seconds a Timed shard-boss transform lasts.", "live");
                s.Row("Transformation", "Transform_CooldownSeconds_Regular", "0", "Cooldown after a non-V Blood transform ends. 0 = none.", "live");
                s.Row("Transformation", "Transform_CooldownSeconds_VBlood", "0", "Cooldown after a V Blood transform ends. 0 = none.", "live");
                s.Row("Transformation", "Transform_CooldownSeconds_ShardBoss", "0", "Cooldown after a shard-boss transform ends, in its own bucket. 0 = none.", "live");
                // Under PerCategory, Dracula's cooldown blocks the other shard-boss forms but not
                // regular ones. PerTransformation would block only Dracula, and Global would block
                // every form.
                s.Row("Transformation", "Transform_CooldownScope", "PerCategory", "How cooldowns are shared: PerCategory (one bucket each for regular, V Blood and shard boss), PerTransformation (each form its own) or Global (one for all).", "live");
                // Matching is by name part and ignores case, so an entry such as Morgana matches
                // any display or prefab name that contains it.
                s.Row("Transformation", "Transform_ShardBossNames", "Dracula,Adam,Solarus,Talzur,Winged Horror,Megara,Morgana,Gorecrusher", "Name parts that mark a form as a shard boss (matched against display or prefab name, any case). Shard bosses use the ShardBoss settings.", "live");
                // With three phases, Auto advances at 66% and 33% health, so each phase covers
                // about a third of the health bar.
                s.Row("Transformation", "Transform_PhaseMode", "Manual", "Manual: players switch phases with .beelz phase. Auto: phases advance as the player loses health in combat (3 phases: at 66% and 33%) and reset when combat ends.", "live");
                // A form's own powerscalingmode, set with transform-set, overrides this
                // server-wide choice, as the row's last sentence says.
                s.Row("Transformation", "Transform_PowerScalingMode", "CuratedScales", "Where transform power comes from: CuratedScales (each form's curated scales), PrefabAbsolute (full boss stats), PlayerScaled (the player's own stats, including Bloodcraft bonuses) or PlayerLeveled (boss stats scaled by player level). A form's own rule overrides this.", "live");
                // Worked example: with the default of 90, a level 45 player gets 45 / 90 = 0.5 of
                // boss stats. Level 90 and above is capped at 1.
                s.Row("Transformation", "Transform_PlayerLeveled_MaxLevel", "90", "Level at which PlayerLeveled gives full boss stats (factor = level / this, capped at 1). Raise it on servers with a higher level cap.", "live");
                s.Row("Transformation", "Transform_ManualDetonateCooldownSeconds", "5", "Cooldown between .beelz detonate uses per player. 0 = none.", "live");
                s.Row("Transformation", "Transform_SummonCooldownSeconds", "12", "Cooldown between .beelz summon uses per player. 0 = none.", "live");
                // The value has three meanings: 0 reverts at once on disconnect, -1 keeps the form
                // until a manual revert, and a positive value such as the default 90 keeps it for
                // that many seconds.
                s.Row("Transformation", "Transform_ReconnectGraceSeconds", "90", "Seconds a disconnected player's transform and summons are kept for a reconnect. 0 = revert at once. -1 = keep until a manual revert.", "live");
                // Transform_MountedSummonMode needs this row to be true, as its own text says.
                // Despawning summons on revert also comes only with true.
                s.Row("Transformation", "Transform_SummonsAreAllies", "true", "Summons spawned by a player's abilities fight for that player and despawn on revert. false leaves spawning to the game; some chained summons then spawn nothing.", "live");
                // An ability's own summoncap overrides the 3 here, and 0 removes the cap; the
                // concept and troubleshooting text quote the 3.
                s.Row("Transformation", "Transform_MaxStacksPerSummonAbility", "3", "Most live uses one summon ability may have per player, transformed or not. Further casts are refused. An ability's own summoncap overrides it. 0 = no cap.", "live");
                s.Row("Transformation", "Transform_SummonLifetimeSeconds", "30", "Seconds before a summon cast's minions despawn. An ability's own summontimeout overrides it. 0 = never.", "live");
                s.Row("Transformation", "Transform_SummonLeashRadius", "30", "Distance (world units) a summon may wander before it is teleported back. 0 = no leash.", "live");
                s.Row("Transformation", "Transform_SummonMatchPlayerLevel", "true", "A summon takes its owner's level when it spawns, so it stays useful.", "live");
                // In OwnerRelative mode the factor scales summon power only; in Legacy mode it
                // scales both power and health, as Summon_PowerMode describes.
                s.Row("Transformation", "Transform_SummonPowerFactor", "1.0", "Multiplier on a summon's power (and health in Legacy mode). 1.5 = +50%.", "live");
                s.Row("Transformation", "Transform_MountedSummonMode", "Stash", "When a transformed player mounts: Stash (summons wait and return on dismount) or Follow (they keep up and keep fighting). Needs Transform_SummonsAreAllies.", "live");
                // 0 means no counter buff, so the feature stays off until an admin supplies a buff
                // GUID.
                s.Row("Transformation", "Transform_SummonCounterBuffGuid", "0", "GUID of a buff shown as a live summon counter (its icon and stack count; its effects are stripped). 0 = off.", "live");
                // This applies to players who are not transformed. For a transformed player the
                // grace row decides instead, so by default their summons last up to 90 seconds
                // after a disconnect.
                s.Row("Transformation", "Transform_DespawnSummonsOnDisconnect", "true", "Despawn a player's summons when they disconnect. While transformed, Transform_ReconnectGraceSeconds decides instead.", "live");
                // The budget of 5 per frame keeps each frame well under the roughly 36
                // destructions this row warns about. Removing 36 summons therefore spreads over 8
                // frames.
                s.Row("Transformation", "Transform_DespawnBudgetPerFrame", "5", "Most summons removed per frame during cleanup. The server can crash if about 36 or more are destroyed at once; lower is safer but slower.", "live");
                // The two retired rows pass null because they no longer do anything.
                s.Row("Transformation", "Transform_RealFormWhenAvailable", "true", "Retired: has no effect now. Dracula and Morgana always use their real form.", null);
                s.Row("Transformation", "Transform_NativeShapeshift_Enabled", "false", "Retired: has no effect now. Only the renderable forms transform.", null);
            }));
            b.Detail("Forms, hotkeys and other sections", d => d.Settings("Other sections", cfgPath, s =>
            {
                // false returns every player to stock forms, overriding the per-form and mounted
                // sets described in the concepts section.
                s.Row("Forms", "Forms_CustomAbilities_Enabled", "true", "Per-form and mounted sets: entering Wolf or Bear (and the other wheel forms) loads the player's form binds and keeps the form while they cast. false restores stock vanilla forms for everyone.", "live");
                // Auto-fill uses the first six captures only when a form has neither form nor
                // universal binds. Captures survive a bar reset, so they come back on the next
                // form entry.
                s.Row("Forms", "Forms_AutoFillFromCaptures", "false", "true = a form with no form or universal binds gets the player's first six captures. With it on, captures return on the next form enter even after a bar reset.", "live");
                s.Row("Hotkeys", "Hotkeys_Enabled", "true", "Allows .beelz hotkey commands. false blocks creating hotkeys.", "live");
                // Here 0 means no hotkey can be stored at all, unlike the pity, cap and cooldown
                // rows, where 0 means off or no limit.
                s.Row("Hotkeys", "Hotkeys_MaxPerPlayer", "5", "Most hotkeys per player. 0 = none can be stored.", "live");
                s.Row("Interop", "Interop_SlotInjectionPriority", "0", "Priority of Beelzebub's slot binds when another mod writes the same slot (Bloodcraft: slots 1, 3, 4). 0 = tie (load order decides), 1 = Beelzebub wins, negative = Beelzebub yields.", "live");
                s.Row("Notifications", "DefaultVerbosity", "Summary", "Chat level for new players: Silent, Summary or Verbose. Players change theirs with .beelz verbosity.", "live");
                // On Basic, an ability is blocked if it is tagged Brutal or its name contains
                // _Hard_, unless inclusive mode is on. The difficulty admin command changes this
                // same value.
                s.Row("Server", "Server_DifficultyMode", "Basic", "Basic or Brutal. On Basic, abilities and forms tagged Brutal (and abilities with _Hard_ in the name) are blocked unless inclusive mode is on. Match your server's difficulty.", "live");
                s.Row("Diagnostics", "VerboseLogging", "false", "Logs every capture and filter decision to BepInEx/LogOutput.log. Noisy; for debugging.", "live");
            }));
            b.Detail("Announcements", d =>
            {
                d.Settings("Announcements", cfgPath, s =>
                {
                    // The completion announcement is on by default and the leaderboard off. Both
                    // pick their text from the message pools described in the paragraph after this
                    // table.
                    s.Row("Announcements", "Broadcast_CollectionComplete_Enabled", "true", "Announce to the server when a player collects every ability.", "live");
                    s.Row("Announcements", "Broadcast_Leaderboard_Enabled", "false", "Post the top collectors periodically.", "live");
                    s.Row("Announcements", "Broadcast_Leaderboard_IntervalMinutes", "60", "Minutes between leaderboards. Minimum 1.", "live");
                    s.Row("Announcements", "Broadcast_Leaderboard_TopN", "3", "How many players the leaderboard lists, 1-5.", "live");
                });
                d.P("<b>Broadcast_CollectionComplete_Messages</b> and <b>Broadcast_Leaderboard_Messages</b> are message pools: several messages separated by |, one picked at random each time. Tokens: %player% in the completion pool; %top% (the ranked list) and %count% (number of collectors) in the leaderboard pool. The shipped defaults are three themed lines each. Edit them one at a time with .beelz admin broadcast-msg (or the editor on the Admin: Config tab) rather than by hand.");
            });
            b.Detail("Retired keys", d =>
            {
                d.P("Beelzebub removes these from the file at startup. They are listed so an old .cfg makes sense.");
                // These rows pass null because the keys are removed from the file at startup, so
                // no set command reaches them.
                d.Settings("Retired", cfgPath, s =>
                {
                    // The old 0.0025 values are shown so that they match the Devour defaults they
                    // were copied into.
                    s.Row("Capture.DropChance", "DropChance_Transform_Regular", "0.0025", "Renamed to DropChance_Devour_Regular; the value is copied over.", null);
                    s.Row("Capture.DropChance", "DropChance_Transform_VBlood", "0.0025", "Renamed to DropChance_Devour_VBlood; the value is copied over.", null);
                    // AbilityTuning_Enabled is shown with its false value, while its replacement,
                    // Abilities_ApplyConfig, defaults to true.
                    s.Row("AbilityTuning", "AbilityTuning_Enabled", "false", "Replaced by Abilities_ApplyConfig, which is on for every server.", null);
                });
            });
        });

        // Each troubleshooting Detail is titled by a symptom and answers with bullets, steps or
        // one paragraph. The answers refer to controls and commands described earlier, so renaming
        // any of them means searching this section too.
        g.Section("trouble", false, b =>
        {
            b.Detail("The Beelzebub tabs are missing or greyed", d =>
            {
                // Force-enable lasts for the session only, while the tab-group setting in Settings
                // and Help keeps the tabs shown. Re-check now and Re-detect Beelzebub both restart
                // the same detection.
                d.P("They appear only after Garrivo confirms Beelzebub on the server, which can lag a few seconds after you switch servers.");
                d.Bullets(
                    "Click the greyed <b>BEELZEBUB</b> header. Press <b>Re-check now</b> to restart detection, or <b>Force-enable tabs</b> to show them anyway for this session.",
                    "Or open <b>Settings and Help → Connection</b> and press <b>Re-detect Beelzebub</b>.",
                    "To always show them, set the Beelzebub tab group to On in <b>Settings and Help → Settings</b> (or BeelzebubAvailability = On in jalnonix.Garrivo.cfg).",
                    "If detection keeps failing, the server probably does not run Beelzebub.");
            });
            // This entry restates the Getting admin steps in short form, so both must list the
            // same commands and button.
            b.Detail("Admin tabs are greyed out", d => d.P("You are not authed as an admin. Press F1, type adminauth, then press <b>Re-check admin</b>. If adminauth fails, your Steam ID is not in the server's adminlist.txt."));
            b.Detail("No reply in chat", d => d.Bullets(
                "\"Beelzebub not yet initialized\": the server is still loading the world. Wait and try again.",
                "No reply at all: check that the tab group is detected (above). Turn on <b>Diagnostics</b> on the Settings tab and look for [Beelz] lines in BepInEx/LogOutput.log.",
                "Your chat level is Silent: capture messages are hidden. Use .beelz verbosity summary."));
            // The causes map to settings: CaptureOnKill, the allow list, Capture_InclusiveMode,
            // Curation_EnforceReviewStatus and Capture_ShareCreditMode. VerboseLogging is the one
            // for diagnosing which cause applies.
            b.Detail("I am not capturing anything", d => d.Bullets(
                "The chance is per ability and low by default (5%). Check <b>My odds</b>; pity raises it with every dry kill.",
                "An admin may have paused captures (freeze-captures) or set CaptureOnKill to false.",
                "An allow list with entries lets only matching abilities drop. Ask the admin to check <b>Show rules</b>.",
                "With inclusive mode off, the deny lists and the Basic/Brutal gate apply. Blocked and Hidden abilities never drop.",
                "In Proximity share mode you must be near the kill; in KillerOnly mode only the killer rolls.",
                "Admins can turn on VerboseLogging to see why each ability was skipped."));
            // Each bullet is a separate cause. The last one, .beelz current, shows the server's
            // view when none of the others fits.
            b.Detail("A bound ability does not show on my bar", d => d.Bullets(
                "It is weapon-tied: equip its weapon, then press <b>Fix bar</b>. Chat named the weapon when you granted it.",
                "You were in a form, transformed or riding when you bound it: it applies when that ends.",
                "You picked a vanilla spell for that slot in the spellbook (J), which took the slot back.",
                "A lock blocks it: another ability in the same lock group is active. Unslot the other one.",
                "Another mod (Bloodcraft) claims the slot. Ask the admin about Interop_SlotInjectionPriority.",
                "Run .beelz current to see what the server thinks is on your bar."));
            // The three steps follow the mild-to-strong ladder of the Fixing the bar detail and
            // end at the admin ladder.
            b.Detail("My bar is stuck on a creature's or form's abilities", d => d.Steps(
                "Press <b>Fix bar</b> (.beelz refresh).",
                "Press <b>Reset bar</b> (.beelz resetbar CONFIRM). It keeps your captures, unlocks and hotkeys.",
                "Still stuck: ask an admin to run <b>Diagnose bar</b>, then <b>Purge bar</b> or <b>Respawn</b> (see the Admin guide)."));
            // These refusal reasons must match the transform command row. "Transforms switched
            // off" means Transform_Enabled is false.
            b.Detail("Transform refused or stuck", d => d.Bullets(
                "The reply says why: not unlocked, on cooldown, disabled by the admin, Brutal-only on a Basic server, or transforms switched off.",
                "You are already transformed: revert first. Garrivo's <b>Transform</b> button does this for you.",
                "\"Still transforming\": the form is still appearing. Wait a moment. If it never finishes, press <b>Revert</b>.",
                "A Timed form reverts on its own after its duration."));
            // The quoted messages are what players see. The 3 and 30 are the
            // Transform_MaxStacksPerSummonAbility and Transform_SummonLifetimeSeconds defaults.
            b.Detail("Summon problems", d => d.Bullets(
                "\"Summon use limit reached\": the ability has its maximum live uses (3 by default). Wait for some minions to die.",
                "Summons vanish after 30 seconds by default. That is the server's summon lifetime.",
                "Cannot use a waygate: stash your summons first (<b>Stash summons</b> or .beelz tp).",
                "\"You have no active summons\": cast a captured summon ability first."));
            // This repeats the figures from the Scanning the catalog detail, so both must give the
            // same ability count and timing.
            b.Detail("Scan all is slow", d => d.P("The full scan loads about 1,700 abilities and can take up to a minute on a big server. It runs in the background and is cached until the server updates Beelzebub. For a quick look, use <b>Quick scan</b> with one slice."));
            // The first two quoted messages come from Hotkeys_MaxPerPlayer and Hotkeys_Enabled.
            // The rest point to the admin commands unmount and cleanse and to curation.
            b.Detail("Other messages", d => d.Bullets(
                "\"Hotkey limit reached\": clear a hotkey, or ask the admin to raise Hotkeys_MaxPerPlayer.",
                "\"Hotkey bindings are disabled by the server admin\": Hotkeys_Enabled is false.",
                "Collection total dropped after a server update: the admin curated abilities out of the catalog. Your captures are not lost.",
                "A player is stuck invisible or phased after an ability: an admin runs Cleanse stuck buffs.",
                "A player is stuck on a summoned mount: an admin runs .beelz admin unmount.",
                "\"Couldn't remap old Modification Id\" in the server log at startup: harmless leftovers, cleaned up on their own."));
            // The closing Warning callout is added on b rather than inside a Detail, so it follows
            // the last entry. It repeats that Wipe abilities and clear CONFIRM also delete
            // transform unlocks.
            b.Callout(CalloutKind.Warning, "<b>Wipe abilities</b> (Bestiary danger zone) and .beelz clear CONFIRM delete everything, transform unlocks included, and cannot be undone. To fix the bar, use <b>Reset bar</b> instead.");
        });

        // DefaultsNote and then Build must run after every Section call, so that the built guide
        // contains all of them before it is added to the list.
        g.DefaultsNote(null);
        // Build runs once and its result is the only thing added to the list; g is not used
        // afterwards.
        list.Add(g.Build());
    }
}
