/*
 * Builds the in-app guide for a server-side RPG mod as one Guide object and appends it to a list
 * the caller supplies. AddBloodcraft creates a GuideBuilder, then declares eight sections in turn:
 * intro, quick start, concepts, tab reference, player commands, admin commands, config settings
 * and troubleshooting. Each section is filled through a callback that gets a nested builder for
 * paragraphs, bullets, steps, callouts, collapsible details, command tables, tab tables and
 * settings tables. All content is literal text and nothing is read from the server, so every
 * number here is a hard-coded default that must be kept in step wherever it repeats across
 * sections. The guide ends with a defaults note and Build, and the built result is added to the
 * list.
 */
using System.Collections.Generic;
using static Garrivo.Services.Guides.CommandRef;

namespace Garrivo.Services.Guides
{
    internal static partial class Guides
    {
        /// <summary>
        /// Appends exactly one Guide to the caller's list and returns nothing. The list is only
        /// touched by the Add at the end, which runs after all content is built. Nothing here
        /// checks the list for an existing entry, so each call adds another guide with the same
        /// identifier.
        /// </summary>
        private static void AddBloodcraft(List<Guide> list)
        {
            // The constructor takes, in order, the guide identifier, its title, a one-line
            // summary, a version label, the guide kind and a string array, whose single entry is
            // the same lowercase word as the identifier. Every later call in this method goes to
            // this one builder, g, up to the Build at the end.
            var g = new GuideBuilder("bloodcraft",
                "Bloodcraft guide",
                "Levels, classes, weapon expertise, blood legacies, prestige, familiars, professions and quests, and how Garrivo drives them.",
                "Bloodcraft 1.13.26", GuideKind.FullMod, new[] { "bloodcraft" });

            // Only this section and the quick start below are passed open: true; all six later
            // sections are passed open: false. The claim that every system is off out of the box
            // matches the config tables further down, where each system switch row has the default
            // false.
            g.Section("what", open: true, s => s.Bullets(
                "Bloodcraft adds an RPG layer to V Rising: character levels, weapon expertise, blood legacies, classes, prestige, familiars, professions and daily and weekly quests.",
                "It is a <b>server-side</b> mod. Garrivo is the client UI for it: the <b>Bloodcraft</b> tab group shows your progress live and sends the chat commands for you.",
                "Every system is switched on separately by the server admin. Out of the box all of them are off, so your server may have only some of them.",
                "It is for players who want to use those systems without memorising commands, and for admins who set them up.",
                "Every command still works typed in chat. This page lists them all, with every server setting and its default."));

            // A block-bodied lambda is used here because the section needs two calls, the numbered
            // steps and then a note callout. Most later Detail callbacks make a single call and
            // use expression lambdas instead.
            g.Section("quickstart", open: true, s =>
            {
                // The seven steps follow the order a new player meets the tabs: Levels, Class,
                // Weapon Expertise and Blood Legacy, Boxes, Daily Quests, then Prestige. Each step
                // names tab and button labels (Select first class, Change class, Set bonus stat,
                // Track) that also appear in the tab reference table, so renaming a tab or button
                // means editing both places. The limit of 3 bonus stats matches the
                // ExpertiseStatChoices and LegacyStatChoices defaults.
                s.Steps(
                    $"Open the <b>Bloodcraft</b> group in the left rail. It lights up once the server confirms Bloodcraft, usually a few seconds after you join. If it stays grey, see Troubleshooting.",
                    $"Open <b>Levels</b>. It shows your level, the blood legacy and weapon expertise you are using, your familiar and your professions. You earn experience by killing enemies.",
                    $"Open <b>Class</b>, pick a class in <b>Select first class</b> and press Submit. The first pick is free. Changing it later costs items: use <b>Change class</b> on the same tab ({C(".class c <class>")}).",
                    $"Open <b>Weapon Expertise</b> and <b>Blood Legacy</b>. Use <b>List Stats</b>, then <b>Set bonus stat</b> to choose up to 3 bonus stats per weapon and per blood. Bonuses grow as that weapon or blood levels up.",
                    $"Open <b>Boxes</b>, click a box, then click a familiar to summon it. Use <b>Familiars</b> to call or dismiss it, toggle combat and prestige it.",
                    $"Open <b>Daily Quests</b>. Press <b>Refresh</b> to see your daily and weekly quest and <b>Track</b> to get directions to the target.",
                    $"At the level cap, open <b>Prestige</b> and use <b>Prestige in a system</b> to reset that level for permanent bonuses.");
                // The quoted reply fragment "... is not enabled" is repeated word for word in the
                // admin off-by-default callout and in the troubleshooting detail about missing
                // replies. Keeping the three identical lets a player find the text they saw in
                // chat.
                s.Callout(CalloutKind.Note, "If a button replies \"... is not enabled\", your server has that system turned off. Only the admin can turn it on.");
            });

            // Concepts explain each system's rules and default numbers. Almost every figure here
            // reappears as a default in the config tables, so a changed default has to be edited
            // in both sections, and often in the command rows too.
            g.Section("concepts", open: false, s =>
            {
                // Detail takes a title and a callback that fills it. This callback is block-bodied
                // because it needs a paragraph, then a bullet list, then a closing paragraph, in
                // that order.
                s.Detail("Which systems are on", d =>
                {
                    d.P("Each system has its own switch in the server config, and every switch is off by default:");
                    // The six bullets name fifteen switches in all, and each one has the default
                    // false in its config table below. For example, LevelingSystem and
                    // RestedXPSystem sit under Leveling, and ExpertiseSystem, UnarmedSlots and
                    // ShiftSlot sit under Expertise. The PrestigeSystem dependency on
                    // LevelingSystem is stated again in the Prestige config row.
                    d.Bullets(
                        "Levels: <b>LevelingSystem</b>. Rested experience: <b>RestedXPSystem</b>.",
                        "Weapon expertise: <b>ExpertiseSystem</b>. Extra unarmed spells: <b>UnarmedSlots</b>. Class spell on Shift: <b>ShiftSlot</b>.",
                        "Blood legacies: <b>LegacySystem</b>. Classes: <b>ClassSystem</b>.",
                        "Prestige: <b>PrestigeSystem</b> (needs LevelingSystem too). Exo prestige: <b>ExoPrestiging</b>.",
                        "Familiars: <b>FamiliarSystem</b>. Familiar prestige: <b>FamiliarPrestige</b>. Battles: <b>FamiliarBattles</b>.",
                        "Professions: <b>ProfessionSystem</b>. Quests: <b>QuestSystem</b>. Starter kit: <b>StarterKit</b>.");
                    // Of the switches listed above, only levels, legacies, expertise, classes and
                    // familiars make the server answer the handshake; quests and professions alone
                    // leave the tabs grey. The troubleshooting detail on greyed-out tabs repeats
                    // this rule and must say the same thing.
                    d.P("Garrivo's live readouts need at least one of levels, legacies, expertise, classes or familiars to be on. With only quests or professions on, the server never answers Garrivo's handshake and the tabs stay grey.");
                });

                // The numbers here mirror the Leveling config rows. Cap 90 is MaxLevel and start
                // 10 is StartingLevel. The four multipliers are UnitLevelingMultiplier,
                // VBloodLevelingMultiplier, DocileUnitMultiplier and WarEventMultiplier, and
                // spawners giving none is UnitSpawnerMultiplier 0. The 25 units and 10 levels are
                // ExpShareDistance and ExpShareLevelRange. The rested bank of 5 levels filled by
                // 5% every 120 minutes comes from RestedXPMax, RestedXPRate and RestedXPTickRate.
                s.Detail("Levels and rested experience", d => d.Bullets(
                    "You gain experience from kills. The level cap is <b>90</b>, and new characters start at level <b>10</b>.",
                    "Experience multipliers: normal units ×7.5, V Bloods ×15, docile units ×0.15, war event spawns ×0.2. Unit spawners (vermin nests, tombs) give none by default.",
                    "Kills far below your level give less experience. LevelScalingMultiplier (default 0.05) sets how much less.",
                    "Shared experience: nearby players in combat share kill experience if they are within 25 units and 10 levels of each other. Players who have prestiged at least once ignore the level gap on PvE servers. On PvP servers only clan members share.",
                    "Rested experience (off by default): log out in a coffin to bank bonus experience. A stone coffin gives the full rate, a wooden one half. The bank holds up to 5 levels' worth and fills by 5% of that every 120 minutes, so about 20 offline hours fill it. Prestiging resets the bank.",
                    $"Check progress with {C(".lvl get")}, or watch the <b>Levels</b> tab and the XP overlay."));

                // The sixteen weapon types fix two other counts in this guide. The reset card
                // sends one .wep set per weapon, 16 of its 63 commands, and the weapons are 16 of
                // the 28 prestige types. The twelve stat caps are listed in the same order as the
                // Expertise config rows. With the ×1.5 synergy cap, a Blood Knight's PhysicalPower
                // cap goes from 20 to 30, and a Demon Hunter's PhysicalCritDamage cap goes from
                // 50% to 75%.
                s.Detail("Weapon expertise", d => d.Bullets(
                    "Each of the 16 weapon types levels on its own: Sword, Axe, Mace, Spear, Crossbow, GreatSword, Slashers, Pistols, Reaper, Longbow, Whip, Unarmed, FishingPole, TwinBlades, Daggers and Claws.",
                    "A weapon gains expertise when it is equipped for the killing blow. Normal units ×2, V Bloods ×5. The cap is level <b>100</b>.",
                    "Pick up to <b>3 bonus stats</b> per weapon. Each grows from 0 to its full cap as that weapon reaches level 100.",
                    "Weapon stats and their base caps: MaxHealth 250, MovementSpeed 25%, PrimaryAttackSpeed 10%, PhysicalLifeLeech 10%, SpellLifeLeech 10%, PrimaryLifeLeech 15%, PhysicalPower 20, SpellPower 10, PhysicalCritChance 10%, PhysicalCritDamage 50%, SpellCritChance 10%, SpellCritDamage 50%.",
                    "A stat that matches your class's synergies gets a ×1.5 cap.",
                    $"Clearing a weapon's stat choices costs 500 Greater Stygian Shards by default ({C(".wep rst")}, current weapon only).",
                    "Garrivo only receives the equipped weapon's expertise. Swap weapons to see each one."));

                // The Shift choices 0 to 5 line up with the six entries of
                // PrestigeLevelsToUnlockClassSpells (0,1,2,3,4,5). Entry 0 gates the shared
                // default spell and entries 1 to 5 gate the class's five spells. With the
                // defaults, a player at Experience prestige 3 can pick choices 0 to 3. Duality and
                // FishingSlots are the Expertise config rows of the same names.
                s.Detail("Unarmed spells and the Shift slot", d => d.Bullets(
                    $"With <b>UnarmedSlots</b> on, you can keep spells in your weapon-skill slots while unarmed. Run {C(".wep locksp")}, equip the spells you want, then run it again to lock them. It doesn't work in exoform.",
                    "<b>Duality</b> (default on) gives both unarmed slots; off gives one. <b>FishingSlots</b> does the same for the fishing pole.",
                    $"With <b>ShiftSlot</b> and classes on, {C(".class shift")} puts a class spell on Shift in place of your travel form. Pick which spell with {C(".class csp <choice>")}: 0 is the shared default (Veil of Shadow), 1 to 5 are your class's spells.",
                    "Class spells unlock at Experience prestige levels 0, 1, 2, 3, 4 and 5 by default (one more per prestige). When prestige is off, all of them are open.",
                    "Both commands need one free inventory slot, because jewels are moved while switching."));

                // The ten blood types give the reset card its 10 .bl set commands and make up the
                // ten Legacy entries among the 28 prestige types. The twelve blood stat caps
                // follow the Legacies config rows in order, and the 500-shard reset cost is
                // ResetLegacyItemQuantity. Unlike .wep get, .bl get takes a blood argument, which
                // the Blood Legacy tab uses for Show blood info.
                s.Detail("Blood legacies", d => d.Bullets(
                    "Each of the 10 blood types levels on its own: Worker, Warrior, Scholar, Rogue, Mutant, Draculin, Immortal, Creature, Brute and Corruption.",
                    "A blood gains legacy when you feed (executes and completed feeds). Normal units ×1, V Bloods ×5. The cap is level <b>100</b>.",
                    "Pick up to <b>3 bonus stats</b> per blood, scaling with that blood's level like weapon stats.",
                    "Blood stats and their base caps: HealingReceived 15%, DamageReduction 5%, PhysicalResistance 10%, SpellResistance 10%, ResourceYield 25%, ReducedBloodDrain 50%, SpellCooldownRecoveryRate 10%, WeaponCooldownRecoveryRate 10%, UltimateCooldownRecoveryRate 20%, MinionDamage 25%, AbilityAttackSpeed 10%, CorruptionDamageReduction 10%.",
                    $"Clearing a blood's stat choices costs 500 Greater Stygian Shards by default ({C(".bl rst")}, the blood you are using).",
                    $"{C(".bl get <blood>")} can show any blood's progress, not only the one you are using."));

                // A block-bodied callback, because the class detail needs two paragraphs, then the
                // per-class bullets, then a closing paragraph.
                s.Detail("Classes", d =>
                {
                    // The 750-shard change cost is ChangeClassQuantity. It appears again in the
                    // tab table, the .class c command row and the troubleshooting detail on
                    // already having a class, so all four must change together.
                    d.P($"There are six classes. Your first pick ({C(".class s <class>")}) is free. Changing later ({C(".class c <class>")}) costs 750 Greater Stygian Shards by default. You can type the class name or its number from {C(".class l")}.");
                    // 7.5% is OnHitProcChance 0.075 and ×1.5 is SynergyMultiplier. The second-tier
                    // effect, used when the debuff is already present, is the ClassOnHitEffects
                    // rule. Shiny familiars reuse the same proc chance, as the shiny concepts
                    // detail states.
                    d.P("A class gives three things: a ×1.5 cap on its synergy stats, a 7.5% chance on hit to apply its spell school's debuff (if the debuff is already there, a second-tier effect applies instead), and spells for the Shift slot.");
                    // Each class bullet lists four weapon synergies and four blood synergies,
                    // copied in the same order from that class's WeaponSynergies and
                    // BloodSynergies config rows, plus its on-hit debuff. Admins can rewrite those
                    // rows, so this list shows only the defaults.
                    d.Bullets(
                        "<b>Blood Knight</b>: weapon MaxHealth, PrimaryAttackSpeed, PrimaryLifeLeech, PhysicalPower. Blood DamageReduction, ReducedBloodDrain, WeaponCooldownRecoveryRate, AbilityAttackSpeed. On hit: Leech.",
                        "<b>Demon Hunter</b>: weapon MovementSpeed, PrimaryAttackSpeed, PhysicalCritChance, PhysicalCritDamage. Blood PhysicalResistance, ReducedBloodDrain, WeaponCooldownRecoveryRate, MinionDamage. On hit: Static.",
                        "<b>Vampire Lord</b>: weapon MaxHealth, SpellLifeLeech, PhysicalPower, SpellPower. Blood DamageReduction, SpellResistance, UltimateCooldownRecoveryRate, CorruptionDamageReduction. On hit: Chill.",
                        "<b>Shadow Blade</b>: weapon MovementSpeed, PrimaryAttackSpeed, PhysicalPower, PhysicalCritDamage. Blood SpellResistance, ReducedBloodDrain, WeaponCooldownRecoveryRate, AbilityAttackSpeed. On hit: Ignite.",
                        "<b>Arcane Sorcerer</b>: weapon SpellLifeLeech, SpellPower, SpellCritChance, SpellCritDamage. Blood HealingReceived, SpellCooldownRecoveryRate, UltimateCooldownRecoveryRate, AbilityAttackSpeed. On hit: Weaken.",
                        "<b>Death Mage</b>: weapon MaxHealth, SpellLifeLeech, SpellPower, SpellCritDamage. Blood PhysicalResistance, SpellResistance, SpellCooldownRecoveryRate, MinionDamage. On hit: Condemn.");
                    // Points players at .class lst because the bullets above show defaults; a
                    // server that edits the synergy rows will differ from them.
                    d.P($"Synergies are server settings, so {C(".class lst")} shows your server's real list.");
                });

                // Block-bodied: an opening paragraph that counts the prestige types, then the
                // bullet rules for each kind of prestige.
                s.Detail("Prestige", d =>
                {
                    // The 28 prestige types are Experience, plus Exo, plus one per weapon (16),
                    // plus one per blood (10). Adding a weapon or a blood to the earlier lists
                    // changes this count, the .prestige l row and the reset card's total. Partial
                    // names resolve to the first match, so a fragment shared by two types reaches
                    // only the first one.
                    d.P($"Prestige resets one system's level in exchange for permanent bonuses. There are 28 prestige types: Experience, Exo, one per weapon (SwordExpertise, AxeExpertise ...) and one per blood (WorkerLegacy, WarriorLegacy ...). {C(".prestige l")} lists them. A partial name works (sword finds SwordExpertise); the first match wins.");
                    // The rates are the Prestige config defaults: LevelingPrestigeReducer 0.05,
                    // PrestigeRateMultiplier 0.1, PrestigeRatesReducer 0.1 and
                    // PrestigeStatMultiplier 0.1. The prestige caps of 10 are
                    // MaxLevelingPrestiges, MaxExpertisePrestiges and MaxLegacyPrestiges. Worked
                    // example of the stacking rule: with 3 Experience prestiges (+30% gain) and 2
                    // sword prestiges (−20% sword gain), the sword's net gain bonus is +10%, while
                    // kill experience is down 15%.
                    d.Bullets(
                        $"<b>Experience</b>: needs max level (90). Your level goes back to 0. Each prestige cuts experience from kills by 5% and raises expertise and legacy gain by 10%. Up to 10 prestiges.",
                        $"Experience prestige 1 also grants the permanent shroud buff by default. Toggle it with {C(".prestige shroud")}. If prestige buffs go missing, {C(".prestige sb")} reapplies them.",
                        $"<b>Weapon or blood</b>: needs that weapon or blood at level 100. It goes back to 0. Each prestige lowers its gain rate by 10% and raises its stat bonuses by 10%. Up to 10 prestiges each.",
                        $"The rates stack: a weapon's real gain rate is your Experience prestige bonus minus its own prestige penalty. {C(".prestige get <prestigeType>")} shows the totals.",
                        $"Leaderboards ({C(".prestige lb <prestigeType>")}) show the top 10 for each type.");
                });

                // Exo has its own detail because it has a separate switch and requirements that
                // the general prestige rules above don't cover.
                s.Detail("Exo prestige and exoforms", d =>
                {
                    // Exo is gated twice. The ExoPrestiging switch must be on, and the player must
                    // already hold the maximum Experience prestige, which is MaxLevelingPrestiges
                    // (10 by default).
                    d.P("Exo is the endgame prestige. It is off unless the admin turns on <b>ExoPrestiging</b>.");
                    // The reward of 500 is ExoPrestigeRewardQuantity, which is also the base of
                    // the echoes price in the familiar shiny detail. Form time reaches its cap
                    // because 15 + 1.65 × 100 = 180 seconds. This taunt trigger is the same Taunt
                    // listed among the familiar emote actions, and it only acts as the exoform
                    // trigger after .prestige exoform has turned it on.
                    d.Bullets(
                        $"To Exo prestige you need maxed Experience prestige (10 by default) and max level. Run {C(".prestige me Exo")}.",
                        $"Each Exo prestige sets your level back to <b>0</b>, so you level to the cap again before the next one. Up to 100 Exo prestiges.",
                        $"Each one also pays a reward: by default 500 Primal Stygian Shards. If your inventory is full, they drop on the ground. The admin can change or remove the reward.",
                        $"Exo unlocks two shapeshift forms. Evolved Vampire needs Dracula's primordial essence consumed; Corrupted Serpent needs Megara's. Choose one with {C(".prestige sf <shapeshift>")}.",
                        $"{C(".prestige exoform")} turns the <b>taunt</b> emote into your exoform trigger (run it again to turn that off). Then taunt to enter the form, and taunt again to leave early.",
                        $"Form time: 15 seconds at Exo 1, then 15 + 1.65 seconds per Exo level, up to 180 seconds at Exo 100. The charge refills from empty to full over 24 hours. A 5-second countdown warns you before the form ends.",
                        $"With <b>TrueImmortal</b> on, your blood becomes Immortal while in the form.");
                });

                // The chances are UnitUnlockChance 0.05 and VBloodUnlockChance 0.01, and V Bloods
                // and minions also need AllowVBloods and AllowMinions. With 50 boxes of 10, a
                // player holds at most 500 familiars. The binding order cb, then l, then b by
                // number is the sequence the Boxes tab row writes as ".fam cb <name> + .fam l".
                s.Detail("Familiars: unlocking and boxes", d => d.Bullets(
                    $"Enemies you kill can unlock as familiars: 5% for normal units and 1% for V Bloods by default. V Bloods and minions are excluded unless the admin allows them.",
                    $"Unlocks go into named <b>boxes</b> of up to 10 familiars each. You can have up to 50 boxes. You need at least one unlock before you can add a box.",
                    $"To summon one: choose a box ({C(".fam cb <name>")}), list it ({C(".fam l")}), then bind by number ({C(".fam b <boxIndex>")}). {C(".fam sb <name>")} searches all boxes and binds in one step.",
                    $"Only one familiar can be out. Unbind ({C(".fam ub")}) before binding another. Unbinding keeps the familiar in its box; {C(".fam r <choice>")} deletes it for good.",
                    "Familiars level from kills up to level 90 (normal units ×7.5, V Bloods ×15).",
                    $"With <b>ShareUnlocks</b> on, clan or party members within shared-experience range can receive the same unlock.",
                    $"With <b>FamiliarPvP</b> off, your familiar is unbound when you enter PvP combat."));

                // Worked costs with the defaults: making a familiar shiny costs 100 Vampiric Dust
                // and changing its school costs 25, which is 25% of 100. Prestige adds 10% per
                // level, so 10 prestiges give +100% stats. Echoes cost 500 × 1 = 500 at the bottom
                // of the boss-level range and 500 × 25 = 12,500 at the top with EchoesFactor 1. At
                // the clamped maximum factor of 4, the top becomes 50,000.
                s.Detail("Familiars: shiny, prestige and echoes", d => d.Bullets(
                    $"<b>Shiny</b>: a new unlock has a 20% chance to be shiny, and unlocking the same unit again always is. A shiny familiar has a visual effect and the same chance as class on-hit effects to apply its spell school's debuff.",
                    $"Make the active familiar shiny with {C(".fam shiny <spellSchool>")} (blood, storm, unholy, chaos, frost or illusion). It costs 100 Vampiric Dust by default; changing an existing shiny costs 25% of that. Rebind to see it. {C(".fam option shiny")} hides shiny effects (and their on-hit debuff).",
                    "Vampiric Dust is refined at an Advanced Grinder when the admin turns on <b>ExtraRecipes</b>.",
                    $"<b>Prestige</b> (off by default): {C(".fam pr")} prestiges the active familiar. At max level it goes back to level 1 with +10% stats per prestige, up to 10 prestiges. If you carry the schematic cost (1000 Schematics by default), that is used first and the familiar prestiges at once.",
                    $"<b>Echoes</b>: with <b>PrimalEchoes</b> and <b>AllowVBloods</b> on, {C(".fam echoes <vBlood>")} buys a V Blood familiar with the Exo reward item. The cost is the Exo reward amount times 1 to 25 by the boss's level, times EchoesFactor. With defaults that is 500 to 12,500 Primal Stygian Shards."));

                // Block-bodied: an intro line, the emote bullets, the battles paragraph and an
                // experimental callout, in that order.
                s.Detail("Familiars: emotes, equipment and battles", d =>
                {
                    // Emote actions stay off until .fam e is run. The Familiars tab's List Emotes
                    // button sends .fam actions to get the server's own list.
                    d.P($"Turn emote actions on with {C(".fam e")}. Then:");
                    // Five emotes; Taunt is listed here even though it belongs to the exoform
                    // feature, because the same emote serves both.
                    d.Bullets(
                        $"<b>Wave</b> calls or dismisses your familiar.",
                        $"<b>Salute</b> toggles its combat mode.",
                        $"<b>Clap</b> binds or unbinds it.",
                        $"<b>Beckon</b> enters interact mode, so you can open the familiar like a servant and give it gear. With <b>EquipmentOnly</b> on it has equipment slots only, no inventory.",
                        $"<b>Taunt</b> is the exoform trigger when you turned that on.");
                    // The battle group size of 3 matches the slots 1, 2 or 3 accepted by .fam sbg
                    // in the battle command table. .fam sba appears again in the admin Familiars
                    // table.
                    d.P($"Familiar battles let players fight each other's familiar teams in an arena an admin sets with {C(".fam sba")}. Build a battle group of 3 familiars, then {C(".fam challenge <name>")}; the other player emotes <b>yes</b> to accept or <b>no</b> to decline.");
                    // This warning is repeated as a shorter callout before the battle command
                    // table and in the FamiliarBattles config row; the three should agree.
                    d.Callout(CalloutKind.Experimental, "Bloodcraft's own config warns that familiar battles are most likely not working since V Rising 1.1. Use at your own risk.");
                });

                // Block-bodied so the profession list paragraph comes before the per-profession
                // bullets.
                s.Detail("Professions", d =>
                {
                    // The eight professions give the reset card its 8 .prof set commands, and the
                    // cap of 100 matches the 0 to 100 range of the admin .prof set command.
                    d.P("Eight professions level from gathering and crafting: Enchanting, Alchemy, Harvesting, Blacksmithing, Tailoring, Woodcutting, Mining and Fishing. The cap is level 100.");
                    // With an extra fish every 20 levels, Fishing level 100 gives 5 extra fish.
                    // DisabledProfessions takes a comma-separated list, as its config row shows.
                    d.Bullets(
                        "Mining, Woodcutting and Harvesting: extra resources per node, rising with level, plus bonus drops (gold ore, saplings and seeds).",
                        "Fishing: an extra fish every 20 levels.",
                        "Alchemy: stronger and longer potions, up to double duration at max. Holy potions only get the longer duration.",
                        "Blacksmithing, Tailoring and Enchanting: crafted gear gets up to +10% base stats and double durability at max.",
                        "The admin can turn single professions off with <b>DisabledProfessions</b>.");
                });

                // With the default QuestRewardAmounts of 50, 250 and 50, the ×5 weekly multiplier
                // gives 250, 1,250 and 250, and the ×3 V Blood multiplier gives 150, 750 and 150.
                // The 10% perfect-gem chance is DailyPerfectChance 0.1, and the 50-coin reroll is
                // RerollDailyAmount and RerollWeeklyAmount.
                s.Detail("Quests", d => d.Bullets(
                    "You get one daily and one weekly quest: kill, gather or craft targets for experience and an item reward.",
                    "Rewards come from a pool (by default tier 3 and tier 2 Stygian shards and crystals). Weekly rewards are ×5 and V Blood kill quests ×3.",
                    $"Each daily also has a 10% chance to give a random perfect gem, which steers the spell school of a Primal Jewel.",
                    $"View a quest with {C(".quest p <questType>")} and get directions with {C(".quest t <questType>")}. Type daily or weekly (d or w also work).",
                    $"Reroll with {C(".quest r <questType>")}. Each costs 50 Silver Coins by default. You can't reroll a quest you already completed this day or week.",
                    "With <b>InfiniteDailies</b> on, a new daily starts as soon as you finish one."));

                // The kit amounts are the four KitQuantities defaults, paired by position with the
                // four KitPrefabs. The optional familiar is KitFamiliar, where 0 gives none.
                s.Detail("Starter kit and server extras", d => d.Bullets(
                    $"<b>Starter kit</b>: {C(".misc kitme")} gives a one-time kit (by default 500 Blood Essence, 1000 Stone, 1000 Wood and 250 Bone) and optionally a familiar.",
                    $"<b>Extra recipes</b>: new salvage and refining recipes, including Vampiric Dust, Primal Stygian Shards and Primal Jewels (random tier 4 jewels refined from Demon Fragments at the gem cutter).",
                    $"<b>Bleeding edge</b>: optional weapon changes for Slashers (bleed every 3rd chained hit), Crossbow (faster bolts), TwinBlades (shield on V Bloods), Pistols (25% more range) and Daggers (stacks persist).",
                    $"<b>Elite shard bearers</b>, <b>elite primal rifts</b> and <b>Nightmare mode</b> make PvE harder. <b>Primal arsenal</b> adds experimental weapons."));

                // Explains the data path behind every live readout the tab reference describes, so
                // it sits last among the concepts.
                s.Detail("How Garrivo gets your stats", d =>
                {
                    // The 2.5-second and 0.1-second send intervals are the two values of the
                    // Eclipsed config row. Stat messages are hidden by the client, so only replies
                    // to typed or button-sent commands reach the Last server response panel.
                    d.P("When you join, Garrivo registers with Bloodcraft. The server then sends your progress every 2.5 seconds (0.1 seconds with <b>Eclipsed</b> on) as signed chat messages that Garrivo reads and hides. Replies to typed commands show in chat and in Garrivo's <b>Last server response</b> panel.");
                    // Ties to the UseEmberglassEclipseBridge config row and to the "My stats never
                    // show up" troubleshooting detail, which tells players what to switch on.
                    d.P("Since Bloodcraft 1.13.22 a server can send these stats over the Emberglass mod instead (<b>UseEmberglassEclipseBridge</b>). See Troubleshooting if your stats never show up.");
                    // The same rule appears as a troubleshooting bullet. Readouts are turned off,
                    // but command buttons keep working.
                    d.P("If the Eclipse client mod is installed, Garrivo turns its live readouts off so the two don't clash. Eclipse's HUD shows your stats, and Garrivo's buttons still send commands.");
                });
            });

            // The tab reference; each row's last column holds the commands its buttons send, and
            // those strings must match the usage strings in the player and admin command tables.
            g.Section("tabs", open: false, s =>
            {
                // Sets the shared rule for every row below: replies appear in chat and in the
                // response panel, not in the tab itself.
                s.P("All tabs are in the <b>Bloodcraft</b> group. Buttons send the command shown; replies appear in chat and the <b>Last server response</b> panel.");
                // Row takes the tab name, a description and a plain comma-separated command
                // string, and it returns something that accepts another Row, so all twelve rows
                // chain off one call. In the command string, a plus sign joins commands the tab
                // sends one after another, such as choosing a box and then listing it.
                s.Tabs(t =>
                {
                    // The Familiars row's .fam reset is the command behind the Force-unbind button
                    // named in its description, and again in the stuck-familiar troubleshooting
                    // detail.
                    t.Row("Familiars", $"Your active familiar's level, prestige and stats. Buttons: <b>Recall / Dismiss</b>, <b>Toggle Combat</b>, <b>Toggle Emotes</b>, <b>List Emotes</b>, <b>Prestige</b>, <b>Unbind</b>. <b>More Familiar Actions</b> has search, smart bind, shiny, options, echoes and <b>Force-unbind</b>.",
                          ".fam t, .fam c, .fam e, .fam actions, .fam pr, .fam ub, .fam s, .fam sb, .fam shiny, .fam option, .fam echoes, .fam reset")
                     .Row("Boxes", $"Lists your boxes. Click one to open it, then click a familiar to bind it. If one is already out, click the same familiar again to confirm the swap. Also create, delete, rename, move and permanently delete.",
                          ".fam boxes, .fam cb <name> + .fam l, .fam ub + .fam b <#>, .fam ab, .fam db, .fam rb, .fam mb, .fam r")
                     .Row("V-Bloods", $"Your V Blood collection by variant (basic, shiny, primal). Fills in as you open boxes; <b>Scan all</b> walks every box (30 to 60 seconds) and restores your active box. Filters and sort; <b>Summon</b> binds one.",
                          ".fam boxes, .fam cb, .fam l, .fam b")
                     .Row("All Familiars", $"Every familiar from every box in one list, with search and sort. Click a row to bind it; <b>Delete</b> removes it for good (two clicks). <b>Quick Spawn slots</b> pins familiars to the Quick Spawn overlay.",
                          ".fam cb + .fam b, .fam r, .fam sb")
                     .Row("Class", $"Your class. <b>List Classes</b>, <b>List Spells</b>, <b>List Stats</b>, <b>Toggle Shift</b>; <b>Select first class</b>, <b>Change class</b> and <b>Choose class shift spell</b> forms; <b>Compare all classes</b>. Select first class makes the free first pick; Change class switches later and costs 750 Greater Stygian Shards by default.",
                          ".class l, .class lsp, .class lst, .class shift, .class s <class>, .class c <class>, .class csp <#>")
                     .Row("Weapon Expertise", $"The equipped weapon's level and bonus stats, with class synergy hints. <b>Refresh</b>, <b>List Weps</b>, <b>List Stats</b>, <b>Reset Stats</b>, <b>Lock Spells</b>, and <b>Set bonus stat</b>.",
                          ".wep get, .wep l, .wep lst, .wep rst, .wep locksp, .wep cst <weapon> <stat>")
                     .Row("Blood Legacy", $"Your current blood's level and bonus stats. <b>Refresh</b>, <b>List Bloods</b>, <b>List Stats</b>, <b>Reset Stats</b>, <b>Set bonus stat</b> and <b>Show blood info</b> for any blood.",
                          ".bl get, .bl l, .bl lst, .bl rst, .bl cst <blood> <stat>, .bl get <blood>")
                     .Row("Unarmed + Shift", $"Your Shift spell and unarmed expertise. <b>Toggle Shift</b>, <b>Lock Spells</b>, <b>Refresh</b>. Choose the Shift spell on the <b>Class</b> tab (<b>Choose class shift spell</b>).",
                          $".class shift, .wep locksp, .wep get")
                     .Row("Prestige", $"Your prestige levels and Exo charge (asks for .prestige get Exo when opened). <b>List</b>, <b>Sync Buffs</b>, <b>Exoform</b>, <b>Shroud</b>; forms to prestige, show info, view a leaderboard and select an exoform.",
                          ".prestige l, .prestige sb, .prestige exoform, .prestige shroud, .prestige me, .prestige get, .prestige lb, .prestige sf")
                     .Row("Levels", $"Everything at a glance: experience, legacy, expertise, familiar and professions. <b>Profession Tools</b> and <b>Player Tools</b> (user stats, logs, reminders, music fix, starter kit, prepare for the hunt, scrolling text).",
                          $".wep l, .prof l, .prof log, .prof get, .misc userstats, .lvl log, .misc remindme, .misc silence, .misc kitme, .misc prepare, .misc sct")
                     .Row("Daily Quests", $"Your daily and weekly quest. <b>Refresh</b>, <b>Track</b> and <b>Reroll</b> for each, and <b>Toggle Quest Log</b>.",
                          $".quest p d, .quest t d, .quest r d, .quest p w, .quest t w, .quest r w, .quest log")
                     .Row("Admin", $"Admin only. <b>Server Health</b>, forms for every set, reset and toggle command, and the <b>Reset Bloodcraft progress</b> card (see Admin guide).",
                          $".misc health, .lvl set, .lvl ignore, .prof set, .prestige set, .prestige r, .prestige ignore, .quest c, .quest rf, .bl set, .wep set, .fam sl");
                });
                // Lists the six footer overlays; the XP overlay is also the one named in the
                // levels concept detail.
                s.P("Footer toggles open the draggable overlays: XP, Familiar, Familiar Browser, Daily Quest, Professions and Quick Spawn.");
            });

            // The player section groups commands by system in broadly the same order as the
            // concepts section, and puts the confusable short forms before any table.
            g.Section("player", open: false, s =>
            {
                // The conventions set here, angle brackets for required and square brackets for
                // optional, hold for every usage string in the player and admin tables below. A
                // new command's usage has to follow them.
                s.P($"Arguments in {A("angle brackets")} are required, those in [square brackets] optional. Put names with spaces in double quotes. Names and types ignore case.");

                // The troubleshooting detail on "Invalid ..." replies points back to this detail
                // by its exact title, so renaming it breaks that reference.
                s.Detail("Short forms that look alike", d =>
                {
                    // The same letter means different things in different groups, so each bullet
                    // below pairs short forms that are easy to confuse.
                    d.P("The same short letter means different things in different groups. Check the group before you press Enter:");
                    // Every command named in these bullets also has its own row in a command
                    // table. A changed short form must be updated here as well as in its table and
                    // in the tab reference.
                    d.Bullets(
                        $"{C(".fam c")} toggles familiar combat. {C(".class c")} changes your class (costs items). {C(".quest c")} is the admin's force-complete.",
                        $"{C(".fam r")} <b>deletes</b> a familiar for good. {C(".quest r")} rerolls a quest. {C(".prestige r")} is the admin's prestige reset.",
                        $"{C(".fam s")} searches your boxes. {C(".class s")} selects your first class.",
                        $"{C(".fam sb")} is smart bind. {C(".prestige sb")} reapplies prestige buffs.",
                        $"{C(".fam ub")} unbinds and keeps the familiar. {C(".fam reset")} clears a stuck familiar. Neither deletes anything.",
                        $"{C(".fam l")} lists the familiars in your box; {C(".fam boxes")} lists the boxes; {C(".fam bgs")} lists battle groups.",
                        $"{C(".wep l")} / {C(".bl l")} list weapon or blood types; {C(".wep lst")} / {C(".bl lst")} list stats; {C(".class lst")} lists class synergies; {C(".class lsp")} lists class spells.",
                        $"{C(".fam shiny")} buys a shiny; {C(".fam option shiny")} only hides or shows shiny effects.",
                        $"{C(".prestige sf")} picks the exoform; {C(".prestige exoform")} turns the taunt trigger on or off.");
                });

                // Commands takes a table title, here the same as the Detail title, and a callback.
                // Player adds one row from a long name, the usage string and a description. Also
                // is given a longer spelling of the same command, such as .level get for .lvl get.
                s.Detail("Levels and general", d => d.Commands("Levels and general", c =>
                {
                    c.Player("level get", ".lvl get", "Shows your level, prestige and progress, and any rested experience left.").Also(".level get");
                    c.Player("level log", ".lvl log", "Turns chat messages for experience gains on or off.");
                    c.Player("miscellaneous userstats", ".misc userstats", "Shows V Bloods slain, units killed, deaths, time online, distance travelled and blood consumed.");
                    c.Player("miscellaneous reminders", ".misc remindme", "Turns Bloodcraft's feature reminders on or off.").Also(".misc reminders");
                    // The six scrolling-text kinds can also be given as 1 to 6 in the listed
                    // order, so PlayerXP is 1 and ProfessionYields is 6.
                    c.Player("miscellaneous sct", ".misc sct [input]", $"Turns one kind of scrolling combat text on or off: PlayerXP, ExpertiseXP, LegacyXP, FamiliarXP, ProfessionXP or ProfessionYields (or 1 to 6). With no argument it lists them.");
                    c.Player("miscellaneous silence", ".misc silence", "Clears stuck combat music. Refused while you are in combat.");
                    // One kit per character. It needs the StarterKit switch, whose config default
                    // is false, so a server left at defaults reports the command as not enabled.
                    c.Player("miscellaneous starterkit", ".misc kitme", "Gives the starter kit once per character. Needs StarterKit on.").Also(".misc starterkit");
                    c.Player("miscellaneous prepareforthehunt", ".misc prepare", "Completes the Getting Ready for the Hunt journal step if you haven't. Needs leveling on.").Also(".misc prepareforthehunt");
                }));

                s.Detail("Weapon expertise", d => d.Commands("Weapon expertise", c =>
                {
                    // Only the equipped weapon is reported, matching the concept note that the
                    // client only receives the equipped weapon's expertise.
                    c.Player("weapon get", ".wep get", "Shows the equipped weapon's expertise level, prestige, progress and current bonus values.");
                    c.Player("weapon log", ".wep log", "Turns chat messages for expertise gains on or off.");
                    c.Player("weapon list", ".wep l", "Lists the weapon types.");
                    c.Player("weapon liststats", ".wep lst", "Lists the weapon stats with their numbers and base caps.");
                    // The stat number in the example comes from the numbered list that .wep lst
                    // prints, and the one-argument form applies that number to the equipped
                    // weapon. The limit of 3 is ExpertiseStatChoices.
                    c.Player("weapon choosestat", ".wep cst <weaponOrStat> [statType]", $"Adds a bonus stat. Type a weapon and a stat number ({C(".wep cst Sword 7")}), or only a stat number for the equipped weapon. Up to 3 per weapon by default.");
                    // The 500-shard cost is ResetExpertiseItemQuantity. Its item row says that
                    // setting ResetExpertiseItem to 0 makes the reset free.
                    c.Player("weapon resetstats", ".wep rst", "Clears the equipped weapon's stat choices. Costs 500 Greater Stygian Shards by default.");
                    // Has to be run twice, and each run needs one free inventory slot, per the
                    // unarmed concepts detail.
                    c.Player("weapon lockspells", ".wep locksp", "Run once, equip the spells you want for your unarmed slots, then run again to lock them. Needs UnarmedSlots on.");
                }));

                s.Detail("Blood legacies", d => d.Commands("Blood legacies", c =>
                {
                    // The optional blood argument is what lets the Blood Legacy tab show any
                    // blood; without it, the reply covers the blood in use.
                    c.Player("blood get", ".bl get [blood]", "Shows a blood's legacy level, prestige, progress and bonus values. With no argument, the blood you are using.");
                    c.Player("blood log", ".bl log", "Turns chat messages for legacy gains on or off.");
                    c.Player("blood list", ".bl l", "Lists the blood legacies.");
                    c.Player("blood liststats", ".bl lst", "Lists the blood stats with their numbers and base caps.");
                    // Mirrors .wep cst: give a blood plus a stat number from .bl lst, or a lone
                    // stat number for the current blood. The limit of 3 is LegacyStatChoices.
                    c.Player("blood choosestat", ".bl cst <bloodOrStat> [statType]", $"Adds a bonus stat. Type a blood and a stat number ({C(".bl cst Worker 3")}), or only a stat number for your current blood. Up to 3 per blood by default.");
                    c.Player("blood resetstats", ".bl rst", "Clears your current blood's stat choices. Costs 500 Greater Stygian Shards by default.");
                }));

                s.Detail("Classes", d => d.Commands("Classes", c =>
                {
                    c.Player("class list", ".class l", "Lists the six classes with their numbers.");
                    // Select and change are separate commands. Select refuses once a class is set,
                    // and that refusal is what the troubleshooting detail on "You've already
                    // selected ..." explains.
                    c.Player("class select", ".class s <input>", "Picks your first class, by name or number. Free. If you already have a class it tells you to use .class c.");
                    c.Player("class change", ".class c <input>", "Changes to another class. Costs 750 Greater Stygian Shards by default.");
                    c.Player("class liststats", ".class lst [classType]", "Shows a class's weapon and blood synergies. With no argument, your class.");
                    c.Player("class listspells", ".class lsp [classType]", "Shows a class's Shift spells. With no argument, your class.");
                    c.Player("class lockshift", ".class shift", "Turns your class spell on Shift on or off. Needs ShiftSlot on and a free inventory slot.");
                    // Choices 0 to 5 are gated by PrestigeLevelsToUnlockClassSpells, so a spell
                    // above the player's Experience prestige is refused. .class shift must already
                    // be on.
                    c.Player("class choosespell", ".class csp <choice>", "Puts a class spell on Shift: 0 for the default Veil of Shadow, 1 to 5 for your class's spells. Needs .class shift on and the prestige level for that spell.");
                }));

                s.Detail("Prestige", d => d.Commands("Prestige", c =>
                {
                    // 28 is the count of prestige types worked out in the prestige concepts
                    // detail, and the reset card sends one .prestige r per type.
                    c.Player("prestige list", ".prestige l", "Lists the 28 prestige types.");
                    // Type names take the forms printed by .prestige l, such as SwordExpertise and
                    // WorkerLegacy, though a partial name is also accepted.
                    c.Player("prestige self", ".prestige me <prestigeType>", $"Prestiges you in one type when you meet its level. {C("<prestigeType>")} is Experience, Exo, a weapon (SwordExpertise ...) or a blood (WorkerLegacy ...).");
                    c.Player("prestige get", ".prestige get <prestigeType>", "Shows your prestige level in a type and its effects. For Exo it shows the form time and stored charge.");
                    // Needs the Leaderboard switch, whose config default is true, unlike the
                    // system switches.
                    c.Player("prestige leaderboard", ".prestige lb <prestigeType>", "Shows the top 10 players for a type. Needs Leaderboard on.");
                    c.Player("prestige syncbuffs", ".prestige sb", "Reapplies your Experience prestige buffs if any are missing.");
                    c.Player("prestige permashroud", ".prestige shroud", "Keeps the shroud buff from Experience prestige on (or turns that off).");
                    // Needs Exo prestige 1, so it only applies on servers with ExoPrestiging on.
                    c.Player("prestige exoform", ".prestige exoform", "Turns the taunt emote into your exoform trigger, or back. Needs Exo prestige 1 and Dracula's or Megara's essence consumed.");
                    c.Player("prestige selectform", ".prestige sf <shapeshift>", "Chooses your exoform: EvolvedVampire (needs Dracula's essence) or CorruptedSerpent (needs Megara's).");
                }));

                s.Detail("Familiars: summon and control", d => d.Commands("Familiars: summon and control", c =>
                {
                    c.Player("familiar list", ".fam l", "Lists the familiars in your active box, numbered.");
                    c.Player("familiar bind", ".fam b <boxIndex>", "Summons the familiar with that number from your active box.");
                    // Smart bind searches every box, so it replaces the three-step cb, l, b
                    // sequence. An ambiguous name stops with a request for a more specific one
                    // instead of binding.
                    c.Player("familiar smartbind", ".fam sb <name>", "Finds a familiar by name in any box and binds it. If several match it asks you to be more specific.");
                    c.Player("familiar search", ".fam s <name>", "Lists which boxes hold familiars matching a name.");
                    c.Player("familiar unbind", ".fam ub", "Sends your familiar away. It stays in its box.");
                    c.Player("familiar toggle", ".fam t", "Calls or dismisses your familiar. Not while in bat form or using Dominating Presence.");
                    c.Player("familiar togglecombat", ".fam c", "Turns your familiar's combat on or off. Not in PvP or PvE combat.");
                    c.Player("familiar getlevel", ".fam gl", "Shows your familiar's level, prestige, progress and stats.");
                    c.Player("familiar emotes", ".fam e", "Turns emote actions (wave, salute, clap, beckon) on or off.");
                    c.Player("familiar emoteactions", ".fam actions", "Lists the emote actions.");
                    c.Player("familiar toggleoption", ".fam option <option>", "Turns a familiar setting on or off: Shiny (shiny effects) or VBloodEmotes.");
                    // Refused while the familiar can still be found; the stuck-familiar
                    // troubleshooting detail repeats this and calls the button Force-unbind.
                    // Unlike .fam r, it deletes nothing.
                    c.Player("familiar reset", ".fam reset", "Clears a stuck familiar so you can bind again. Refused if your familiar can still be found; unbind it normally instead. Keeps your boxes.");
                }));

                s.Detail("Familiars: boxes", d => d.Commands("Familiars: boxes", c =>
                {
                    c.Player("familiar listboxes", ".fam boxes", "Lists your boxes.");
                    c.Player("familiar choosebox", ".fam cb <name>", "Makes a box your active box.");
                    c.Player("familiar addbox", ".fam ab <name>", "Adds an empty box. Needs at least one unlock; up to 50 boxes.");
                    c.Player("familiar renamebox", ".fam rb <current> <name>", "Renames a box.");
                    // The box size of 10 is the same figure as in the familiar unlocking concepts.
                    c.Player("familiar movebox", ".fam mb <name>", "Moves your active familiar to another box. A box holds 10.");
                    // Only empty boxes can be deleted, so their familiars must first be moved with
                    // .fam mb or deleted with .fam r.
                    c.Player("familiar deletebox", ".fam db <name>", "Deletes a box. Only empty boxes.");
                    // Destructive is chained onto the rows that delete or reset data for good:
                    // this one, .fam dbg, .prestige r and the global prestige buff purge. .fam ub
                    // and .fam reset are not marked, and neither deletes anything.
                    c.Player("familiar remove", ".fam r <choice>", "Deletes the familiar with that number from your active box. This can't be undone; you would have to unlock it again.").Destructive();
                }));

                s.Detail("Familiars: shiny, prestige and echoes", d => d.Commands("Familiars: shiny, prestige and echoes", c =>
                {
                    // The six spell schools match the shiny concept detail, and the costs come
                    // from ShinyCostItemQuantity, 100 by default.
                    c.Player("familiar shinybuff", ".fam shiny [spellSchool]", "Makes the active familiar shiny with a spell school (blood, storm, unholy, chaos, frost, illusion). Costs 100 Vampiric Dust by default; changing costs 25% of that.");
                    // Takes no stat argument, unlike .wep cst and .bl cst; the "Invalid ..."
                    // troubleshooting detail repeats this.
                    c.Player("familiar prestige", ".fam pr", "Prestiges the active familiar: at max level, or at once if you carry the schematic cost. No stat argument.");
                    // Requires both PrimalEchoes and AllowVBloods. The currency is the
                    // ExoPrestigeReward item, and the base price is ExoPrestigeRewardQuantity.
                    c.Player("familiar echoes", ".fam echoes <vBlood>", "Buys a V Blood familiar with the Exo reward item. Needs PrimalEchoes and AllowVBloods on.");
                }));

                // Block-bodied so a callout can come before the command table in the same detail.
                s.Detail("Familiars: battles", d =>
                {
                    // A shorter copy of the battles warning in the familiar concepts and in the
                    // FamiliarBattles config row.
                    d.Callout(CalloutKind.Experimental, "Familiar battles are off by default and may not work since V Rising 1.1.");
                    d.Commands("Familiars: battles", c =>
                    {
                        c.Player("familiar listbattlegroups", ".fam bgs", "Lists your battle groups.");
                        c.Player("familiar listbattlegroup", ".fam bg [groupName]", "Shows a battle group, or your active one.");
                        c.Player("familiar addbattlegroup", ".fam abg <groupName>", "Creates a battle group.");
                        c.Player("familiar choosebattlegroup", ".fam cbg <groupName>", "Makes a battle group active.");
                        // The first argument is either a group name or a slot. With only a slot
                        // number, the active group is used, and slots run 1 to 3 to match the
                        // group size of 3.
                        c.Player("familiar slotbattlegroup", ".fam sbg <groupOrSlot> [slotIndex]", "Puts your active familiar in slot 1, 2 or 3 of a group. With only a slot number, your active group.");
                        // Marked Destructive like the other permanent deletions.
                        c.Player("familiar deletebattlegroup", ".fam dbg <groupName>", "Deletes a battle group.").Destructive();
                        // With no name it shows the challenge queue instead of challenging anyone.
                        c.Player("familiar challenge", ".fam challenge [name]", "Challenges a player. They emote yes or no. With no name, shows your queue.");
                    });
                });

                s.Detail("Professions", d => d.Commands("Professions", c =>
                {
                    c.Player("profession list", ".prof l", "Lists the professions.");
                    c.Player("profession get", ".prof get <profession>", "Shows your level and progress in a profession.");
                    c.Player("profession log", ".prof log", "Turns chat messages for profession gains on or off.");
                }));

                s.Detail("Quests", d => d.Commands("Quests", c =>
                {
                    // The quest type is an argument to p, t and r, with d and w as its short
                    // forms; there is no .quest d or .quest w command.
                    c.Player("quest progress", ".quest p <questType>", "Shows your daily or weekly quest. Type daily, weekly, d or w. (There is no .quest d or .quest w.)");
                    c.Player("quest track", ".quest t <questType>", "Gives directions to the nearest target of your daily or weekly quest.");
                    // Refused once the quest is completed. The cost is RerollDailyAmount or
                    // RerollWeeklyAmount, both 50 by default.
                    c.Player("quest reroll", ".quest r <questType>", "Rerolls your daily or weekly quest for the reroll cost (50 Silver Coins by default). Not after you completed it.");
                    c.Player("quest log", ".quest log", "Turns quest progress messages on or off.");
                }));
            });

            // Admin commands, the reset card and diagnostics; each table row uses Admin instead of
            // Player.
            g.Section("admin", open: false, s =>
            {
                // The client enables the admin forms only after adminauth and Re-check admin, but
                // the server still checks every admin command itself.
                s.Callout(CalloutKind.AdminOnly, $"You need to be authed as a server admin. Run <b>adminauth</b> in the F1 console, then press <b>Re-check admin</b> at the top of the Bloodcraft <b>Admin</b> tab. The server checks every admin command itself.");
                // Restates the off-by-default rule for admins and adds the restart requirement,
                // matching the config section's statement that every change needs one.
                s.Callout(CalloutKind.OffByDefault, "Every Bloodcraft system is off until you turn it on in the config file, then restart the server. Commands for a system that is off reply \"... is not enabled\".");
                // Offline players are accepted by name, which is what lets the reset card target
                // an offline player by exact name.
                s.P("Player names in admin commands must match the character name, ignoring case. Offline players work.");

                s.Detail("Reset Bloodcraft progress (Admin tab card)", d =>
                {
                    // The card builds a reset out of existing admin commands sent in sequence; no
                    // single server command lies behind it.
                    d.P("Bloodcraft has no single reset command. The <b>Reset Bloodcraft progress</b> card in the <b>Admin</b> tab sends the needed admin commands one after another so they act as one reset.");
                    // Four steps: target, systems, options, confirm. The default level of 10
                    // equals StartingLevel, hence the advice to match it.
                    d.Steps(
                        "Pick an online player, or type an offline player's exact name.",
                        "Choose the systems: Prestige (28 types), Weapon expertise (16), Blood legacies (10), Professions (8) and Level. All are on by default. The level defaults to 10; match it to your server's StartingLevel.",
                        "Optional, off by default: <b>Re-roll daily and weekly quests</b> and <b>Active familiar to level 1</b> (the player must be online with a familiar out).",
                        "Check the review line, then press <b>Start reset</b> twice to confirm.");
                    // Worked count: 28 prestige resets + 16 weapon sets + 10 blood sets + 8
                    // profession sets + 1 level set = 63 commands, and turning on both options
                    // adds .quest rf and .fam sl, for 65. Weapon, blood and profession levels go
                    // to 0 while the level goes to the chosen value. The familiar option uses 1
                    // because .fam sl accepts 1 to MaxFamiliarLevel.
                    d.P($"By default it sends 63 commands: {C(".prestige r <player> <type>")} for all 28 prestige types, {C(".wep set <player> <weapon> 0")} for 16 weapons, {C(".bl set <player> <blood> 0")} for 10 bloods, {C(".prof set <player> <profession> 0")} for 8 professions, then {C(".lvl set <player> <level>")}. The options add {C(".quest rf <player>")} and {C(".fam sl <player> 1")}.");
                    // The card's reply rules. No reply to a prestige reset counts as nothing to
                    // reset, because .prestige r is silent for a type the player never had, and no
                    // reply anywhere else pauses the run. The quest re-roll is handled separately
                    // because running .quest rf again rolls again. Replies up to 30 seconds late
                    // still count.
                    d.Bullets(
                        "A prestige type the player never had gets no reply; that counts as nothing to reset.",
                        $"If any other step gets no reply, the run pauses: <b>Retry this step</b>, <b>Skip</b> or <b>Stop</b>. Nothing else is sent until you choose. A quest re-roll that got no reply offers <b>Re-roll quests again</b> instead, because the first one may have happened.",
                        $"If the server says \"Couldn't find player\" or denies a command, the run pauses with that line shown: <b>Stop</b>, or <b>Continue</b> if the line came from something else you sent.",
                        $"Stop works at once, but a command already sent can't be recalled. At the end, <b>Retry failed and unknown</b> lists exactly what it will resend before you confirm. Replies that arrive up to 30 seconds late still update the report.",
                        "The other Admin forms are disabled while a run is going.");
                    // Lists what the card leaves untouched and which player commands cover part of
                    // it. Stat choices stay because .wep set and .bl set keep them, as their admin
                    // rows state.
                    d.Callout(CalloutKind.Warning, $"This can't be undone. It can't reset class or class spell, weapon and blood stat choices (their bonuses drop to 0 with the levels), familiars, quest history or player toggles. The player resets those: {C(".class c <class>")} (changes class, costs items), {C(".wep rst")} and {C(".bl rst")} (one weapon or blood at a time, cost items), and {C(".fam reset")} (only clears a stuck familiar).");
                });

                s.Detail("Levels and professions", d => d.Commands("Levels and professions", c =>
                {
                    // 0 to MaxLevel, 90 by default; the reset card sends this command last, with
                    // the chosen level.
                    c.Admin("level set", ".lvl set <name> <level>", "Sets a player's level, 0 to MaxLevel.");
                    // Toggles membership in the shared-experience ignore list, so a second run
                    // takes the player off it.
                    c.Admin("level ignoresharedexperience", ".lvl ignore <name>", "Adds a player to, or removes them from, the list that never receives shared experience.").Also(".lvl ignoresharedexperience");
                    // The 0 to 100 range matches the profession cap.
                    c.Admin("profession set", ".prof set <name> <profession> <level>", "Sets a player's profession level, 0 to 100.");
                }));

                s.Detail("Weapons and blood", d => d.Commands("Weapons and blood", c =>
                {
                    // Keeping stat choices is why the reset card's warning says bonuses only drop
                    // to 0 along with the levels.
                    c.Admin("weapon set", ".wep set <name> <weapon> <level>", "Sets a player's expertise in one weapon, 0 to MaxExpertiseLevel. Stat choices are kept.");
                    c.Admin("blood set", ".bl set <name> <blood> <level>", "Sets a player's legacy in one blood, 0 to MaxBloodLevel. Stat choices are kept.");
                    // A testing tool that takes a raw prefab number. With a radius, it acts on
                    // every player within that distance of the named one.
                    c.Admin("weapon setspells", ".wep spell <name> <slot> <ability> [radius]", "Testing tool: puts an ability (prefab number) in unarmed slot 1 or 2. With a radius, applies to every player that close to the named one. Needs UnarmedSlots on.");
                }));

                s.Detail("Prestige", d => d.Commands("Prestige", c =>
                {
                    // Exo levels run 1 to 100, matching the 100 Exo prestiges in the exoform
                    // concepts, and need ExoPrestiging.
                    c.Admin("prestige set", ".prestige set <name> <prestigeType> <level>", "Sets a player's prestige in one type. Exo needs ExoPrestiging on and a level from 1 to 100.");
                    // The silent reply for a never-held type is what the reset card counts as
                    // nothing to reset, and what the no-reply troubleshooting detail cites.
                    c.Admin("prestige reset", ".prestige r <name> <prestigeType>", "Sets one prestige type back to 0. For Experience it removes the prestige buffs; for Exo it clears the form charge. No reply if the player never had that type.").Destructive();
                    // A toggle: running it again puts the player back on the leaderboards.
                    c.Admin("prestige ignoreleaderboard", ".prestige ignore <name>", "Hides a player from the prestige leaderboards, or shows them again. Meant for admin-only accounts.").Also(".prestige ignoreleaderboard");
                    // The command name is itself the full acknowledgement sentence. The
                    // PrestigeBuffs config row tells admins to run this purge before changing that
                    // list, and players restore their buffs with .prestige sb.
                    c.Admin("prestige iacknowledgethiswillremoveallprestigebuffsfromplayersandwantthattohappen", ".prestige iacknowledgethiswillremoveallprestigebuffsfromplayersandwantthattohappen", "Removes the prestige buffs from every player, so you can change PrestigeBuffs in the config. Prestige levels stay; players can reapply buffs with .prestige sb.").Destructive();
                }));

                s.Detail("Familiars", d => d.Commands("Familiars", c =>
                {
                    // Range 1 to MaxFamiliarLevel, 90 by default. The reset card's optional step
                    // sends it with 1, so that option needs the player online with a familiar out.
                    c.Admin("familiar setlevel", ".fam sl <name> <level>", "Sets the level of a player's active familiar, 1 to MaxFamiliarLevel. The player must have a familiar out.");
                    // The unit can be given as either a prefab number or a CHAR_ name.
                    c.Admin("familiar add", ".fam a <name> <unit>", "Testing tool: adds a unit (prefab number or CHAR_ name) to a player's familiar boxes.");
                    // Needs FamiliarBattles, whose default is false.
                    c.Admin("familiar setbattlearena", ".fam sba", "Sets your position as the familiar battle arena centre and starts the battle service. Only one arena. Needs FamiliarBattles on.");
                }));

                s.Detail("Quests and diagnostics", d => d.Commands("Quests and diagnostics", c =>
                {
                    // Running it twice re-rolls twice. That is why the reset card offers "Re-roll
                    // quests again" instead of a plain retry when the first attempt got no reply.
                    c.Admin("quest refresh", ".quest rf <name>", "Gives a player new daily and weekly quests. Running it again re-rolls them again.");
                    // The quest type takes the same daily, weekly, d or w forms as the player
                    // quest commands.
                    c.Admin("quest complete", ".quest c <name> <questTypeName>", "Completes a player's daily or weekly quest (daily, weekly, d or w).");
                    // Sent by the Admin tab's Server Health button.
                    c.Admin("miscellaneous health", ".misc health", "Shows the server's Bloodcraft startup readiness summary.");
                }));
            });

            g.Section("config", open: false, s =>
            {
                // Every config row below passes "restart" as its last argument, consistent with
                // this statement that the file is only read at startup.
                s.P($"Settings live in <b>BepInEx/config/io.zfolmt.Bloodcraft.cfg</b> on the server. Player data is saved under BepInEx/config/Bloodcraft/. Bloodcraft reads the file at startup, so every change needs a server restart.");
                // Worked fractions: OnHitProcChance 0.075 is 7.5% and MovementSpeed 0.25 is 25%,
                // while caps such as MaxHealth 250 and PhysicalPower 20 are flat amounts. Item
                // values are raw PrefabGUID numbers, and their names appear only in the
                // descriptions.
                s.P("Values ending in 0.x are fractions: 0.25 means 25%. Item and unit settings take PrefabGUID numbers; lists are comma-separated.");

                // Settings takes the config section name, the file path and a callback. Each Row
                // repeats the section name, then gives the key, the default as text, the
                // description and the restart marker. Defaults are strings, so an empty list is
                // written as "(empty)".
                s.Detail("[General]", d => d.Settings("General", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    t.Row("General", "LanguageLocalization", "English", "Language for item and unit names in replies. Options: Brazilian, English, French, German, Hungarian, Italian, Japanese, Koreana, Latam, Polish, Russian, SimplifiedChinese, Spanish, TraditionalChinese, Thai, Turkish, Vietnamese.", "restart");
                    // The true and false intervals are the 0.1 s and 2.5 s quoted in the
                    // stats-delivery concept.
                    t.Row("General", "Eclipsed", "false", "How often stats are sent to clients like Garrivo: true every 0.1 s, false every 2.5 s. Sending itself is on whenever a synced system is on.", "restart");
                    // Paired with the client-side bridge setting described in the "My stats never
                    // show up" detail. A player with the bridge client but without that setting
                    // sees no stats.
                    t.Row("General", "UseEmberglassEclipseBridge", "false", "Send client stats over the Emberglass mod instead of chat when Emberglass is installed. Players who have the Emberglass client then need Garrivo's <b>Use Emberglass bridge</b> setting (experimental) or they see no stats. Players without Emberglass still get chat.", "restart");
                    t.Row("General", "ElitePrimalRifts", "false", "Turns on elite primal rifts (stronger primal war events).", "restart");
                    // Ranges from 0 to 24 rifts per day, and only matters when ElitePrimalRifts is
                    // true.
                    t.Row("General", "RiftFrequency", "0", "Primal rifts started per day when they are on. Up to 24.", "restart");
                    t.Row("General", "NightmareMode", "false", "PvE-only extra health, power and movement for enemy units.", "restart");
                    t.Row("General", "EliteShardBearers", "false", "Makes shard bearers much harder.", "restart");
                    // 0 means leave levels unchanged, not level 0.
                    t.Row("General", "ShardBearerLevel", "0", "Sets every shard bearer's level when elite shard bearers are on. 0 leaves them unchanged.", "restart");
                    t.Row("General", "PotionStacking", "false", "Lets tier 1 and tier 2 potion effects stack.", "restart");
                    t.Row("General", "BearFormDash", "false", "Gives bear form a dash.", "restart");
                    // The accepted names are the five weapons whose changes the server extras
                    // concept detail describes.
                    t.Row("General", "BleedingEdge", "(empty)", "Weapons that get experimental changes, comma-separated: Slashers, Crossbow, Pistols, TwinBlades, Daggers.", "restart");
                    t.Row("General", "PrimalArsenal", "false", "Experimental weapons with different models and abilities.", "restart");
                    // Used only with ExtraRecipes on; the description names the default item.
                    t.Row("General", "PrimalJewelCost", "-77477508", "Item refined at the gem cutter into a random enhanced tier 4 jewel when ExtraRecipes is on (default Demon Fragment).", "restart");
                }));

                s.Detail("[StarterKit]", d => d.Settings("StarterKit", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    t.Row("StarterKit", "StarterKit", "false", "Turns on .misc kitme.", "restart");
                    // KitPrefabs and KitQuantities are parallel lists of four items and four
                    // amounts paired by position, so adding an item means adding an amount at the
                    // same index.
                    t.Row("StarterKit", "KitPrefabs", "862477668,-1531666018,-1593377811,1821405450", "Items in the kit (default Blood Essence, Stone, Wood, Bone).", "restart");
                    t.Row("StarterKit", "KitQuantities", "500,1000,1000,250", "Amount of each kit item, in the same order.", "restart");
                    // 0 gives no familiar with the kit.
                    t.Row("StarterKit", "KitFamiliar", "0", "Unit given as a familiar with the kit. 0 gives none.", "restart");
                }));

                s.Detail("[Quests]", d => d.Settings("Quests", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    t.Row("Quests", "QuestSystem", "false", "Turns on daily and weekly quests (kill, gather and craft).", "restart");
                    t.Row("Quests", "InfiniteDailies", "false", "Starts a new daily as soon as one is finished.", "restart");
                    // 0.1 is the 10% perfect-gem chance in the quests concept.
                    t.Row("Quests", "DailyPerfectChance", "0.1", "Chance for a random perfect gem when a daily is completed.", "restart");
                    // Three rewards, paired by position with the three QuestRewardAmounts below.
                    t.Row("Quests", "QuestRewards", "28358550,576389135,-257494203", "Reward item pool (default tier 3 and tier 2 Stygian shards, Crystal).", "restart");
                    // The ×5 weekly and ×3 V Blood multipliers apply to these base amounts; the
                    // worked numbers are in the quests concept.
                    t.Row("Quests", "QuestRewardAmounts", "50,250,50", "Amount of each reward, in the same order. ×5 for weeklies, ×3 for V Blood kill quests.", "restart");
                    t.Row("Quests", "RerollDailyPrefab", "-949672483", "Item paid to reroll a daily (default Silver Coin).", "restart");
                    t.Row("Quests", "RerollDailyAmount", "50", "How many to reroll a daily.", "restart");
                    t.Row("Quests", "RerollWeeklyPrefab", "-949672483", "Item paid to reroll a weekly (default Silver Coin).", "restart");
                    // Both reroll costs use the same item and amount by default, so the single
                    // 50-coin figure in the guide covers daily and weekly.
                    t.Row("Quests", "RerollWeeklyAmount", "50", "How many to reroll a weekly. Not possible once the weekly is done.", "restart");
                }));

                s.Detail("[Leveling]", d => d.Settings("Leveling", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    t.Row("Leveling", "LevelingSystem", "false", "Turns on character levels.", "restart");
                    t.Row("Leveling", "MaxLevel", "90", "Level cap.", "restart");
                    // The reset card's default level of 10 is this StartingLevel value.
                    t.Row("Leveling", "StartingLevel", "10", "Level for a player with no saved data.", "restart");
                    t.Row("Leveling", "UnitLevelingMultiplier", "7.5", "Experience multiplier for normal units.", "restart");
                    t.Row("Leveling", "VBloodLevelingMultiplier", "15", "Experience multiplier for V Bloods.", "restart");
                    t.Row("Leveling", "DocileUnitMultiplier", "0.15", "Experience multiplier for docile units.", "restart");
                    t.Row("Leveling", "WarEventMultiplier", "0.2", "Experience multiplier for war event spawns.", "restart");
                    // Also applies to familiar experience, so spawner kills give familiars nothing
                    // at the default of 0.
                    t.Row("Leveling", "UnitSpawnerMultiplier", "0", "Experience multiplier for unit spawners (vermin nests, tombs). Also applies to familiars.", "restart");
                    t.Row("Leveling", "GroupLevelingMultiplier", "1", "Experience multiplier for group kills.", "restart");
                    // 0 disables the reduction, and larger values cut experience from low-level
                    // kills harder.
                    t.Row("Leveling", "LevelScalingMultiplier", "0.05", "How much a big level gap reduces kill experience. Higher is harsher; 0 turns it off.", "restart");
                    t.Row("Leveling", "ExpShare", "true", "Shares kill experience with nearby players in range and level range. Also shares familiar unlocks when ShareUnlocks is on. PvP servers: clan only.", "restart");
                    // Distance 25 and the range of 10 below are the sharing limits in the levels
                    // concept. A range of 0 removes the level limit.
                    t.Row("Leveling", "ExpShareDistance", "25", "Shared experience range, about 5 floor tiles.", "restart");
                    t.Row("Leveling", "ExpShareLevelRange", "10", "Largest level gap for shared experience. 0 removes the limit. Prestiged players are exempt.", "restart");
                    t.Row("Leveling", "RestedXPSystem", "false", "Rested experience from logging out in a coffin (stone full, wooden half).", "restart");
                    // RestedXPMax, RestedXPRate and RestedXPTickRate together give the bank size
                    // in levels, the share of it added per tick and the tick length in minutes.
                    t.Row("Leveling", "RestedXPMax", "5", "Most rested experience a player can bank, in levels.", "restart");
                    t.Row("Leveling", "RestedXPRate", "0.05", "Share of the maximum banked per tick.", "restart");
                    t.Row("Leveling", "RestedXPTickRate", "120", "Minutes per rested tick.", "restart");
                }));

                s.Detail("[Prestige]", d => d.Settings("Prestige", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    // Depends on LevelingSystem, because Experience prestige needs max level.
                    t.Row("Prestige", "PrestigeSystem", "false", "Turns on prestige. Needs LevelingSystem.", "restart");
                    t.Row("Prestige", "MaxLevelingPrestiges", "10", "Most Experience prestiges. Exo needs this many.", "restart");
                    t.Row("Prestige", "LevelingPrestigeReducer", "0.05", "Kill experience lost per Experience prestige.", "restart");
                    t.Row("Prestige", "PrestigeRateMultiplier", "0.1", "Expertise and legacy gain added per Experience prestige.", "restart");
                    t.Row("Prestige", "PrestigeRatesReducer", "0.1", "Gain lost per weapon or blood prestige, for that weapon or blood.", "restart");
                    t.Row("Prestige", "PrestigeStatMultiplier", "0.1", "Stat bonus added per weapon or blood prestige.", "restart");
                    // Ten entries, one per Experience prestige level up to MaxLevelingPrestiges
                    // 10, and 0 skips a level. Only the first entry is nonzero by default. The
                    // global purge in the admin Prestige table must run before this list changes.
                    t.Row("Prestige", "PrestigeBuffs", "1504279833,0,0,0,0,0,0,0,0,0", "Buff granted at each Experience prestige level, one per level; 0 skips. Default: the shroud buff at prestige 1. Run the global buff purge before changing it.", "restart");
                    // Six entries: the default spell, then the five class spells. They match the
                    // five numbers in each class Spells row and the .class csp choices 0 to 5.
                    t.Row("Prestige", "PrestigeLevelsToUnlockClassSpells", "0,1,2,3,4,5", "Experience prestige needed for each Shift spell: the default spell, then the class's five.", "restart");
                    t.Row("Prestige", "Leaderboard", "true", "Turns on prestige leaderboards.", "restart");
                    // 100 is the Exo cap used by .prestige set and by the form-time worked number.
                    t.Row("Prestige", "ExoPrestiging", "false", "Turns on Exo prestige (100 levels) after maxed Experience prestige.", "restart");
                    // 0 pays nothing. The item also prices .fam echoes, so changing it changes
                    // that currency too.
                    t.Row("Prestige", "ExoPrestigeReward", "28358550", "Item paid per Exo prestige, also the currency for .fam echoes (default tier 3 Stygian shard). 0 pays nothing.", "restart");
                    t.Row("Prestige", "ExoPrestigeRewardQuantity", "500", "Amount paid per Exo prestige, and the base echoes cost.", "restart");
                    t.Row("Prestige", "TrueImmortal", "false", "Gives Immortal blood while in exoform.", "restart");
                }));

                s.Detail("[Expertise]", d => d.Settings("Expertise", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    t.Row("Expertise", "ExpertiseSystem", "false", "Turns on weapon expertise.", "restart");
                    t.Row("Expertise", "MaxExpertiseLevel", "100", "Expertise level cap.", "restart");
                    t.Row("Expertise", "MaxExpertisePrestiges", "10", "Most prestiges per weapon.", "restart");
                    t.Row("Expertise", "UnitExpertiseMultiplier", "2", "Expertise multiplier for normal units.", "restart");
                    t.Row("Expertise", "VBloodExpertiseMultiplier", "5", "Expertise multiplier for V Bloods.", "restart");
                    t.Row("Expertise", "UnitSpawnerExpertiseFactor", "1", "Expertise multiplier for unit spawners (vermin nests, tombs).", "restart");
                    // Clients show at most 3, so raising this above 3 gives choices the client
                    // doesn't display.
                    t.Row("Expertise", "ExpertiseStatChoices", "3", "Bonus stats per weapon. Clients show at most 3.", "restart");
                    // 0 makes the reset free; the quantity row below sets the 500.
                    t.Row("Expertise", "ResetExpertiseItem", "576389135", "Item paid for .wep rst (default tier 2 Stygian shard). 0 makes it free.", "restart");
                    t.Row("Expertise", "ResetExpertiseItemQuantity", "500", "How many for .wep rst.", "restart");
                    t.Row("Expertise", "UnarmedSlots", "false", "Extra spells while unarmed (.wep locksp).", "restart");
                    // Only matters with UnarmedSlots on. The fishing pole has its own FishingSlots
                    // row.
                    t.Row("Expertise", "Duality", "true", "Both unarmed slots (true) or one (false). Needs UnarmedSlots; not for the fishing pole.", "restart");
                    t.Row("Expertise", "FishingSlots", "false", "Extra spells while holding the fishing pole.", "restart");
                    t.Row("Expertise", "ShiftSlot", "false", "Class spell on Shift (.class shift).", "restart");
                    // These twelve caps are base values. A class synergy multiplies its four
                    // weapon stats by SynergyMultiplier, so MaxHealth 250 becomes 375 for Blood
                    // Knight, Vampire Lord and Death Mage.
                    t.Row("Expertise", "MaxHealth", "250", "Base cap for max health.", "restart");
                    t.Row("Expertise", "MovementSpeed", "0.25", "Base cap for movement speed.", "restart");
                    t.Row("Expertise", "PrimaryAttackSpeed", "0.1", "Base cap for primary attack speed.", "restart");
                    t.Row("Expertise", "PhysicalLifeLeech", "0.1", "Base cap for physical life leech.", "restart");
                    t.Row("Expertise", "SpellLifeLeech", "0.1", "Base cap for spell life leech.", "restart");
                    t.Row("Expertise", "PrimaryLifeLeech", "0.15", "Base cap for primary life leech.", "restart");
                    t.Row("Expertise", "PhysicalPower", "20", "Base cap for physical power.", "restart");
                    t.Row("Expertise", "SpellPower", "10", "Base cap for spell power.", "restart");
                    t.Row("Expertise", "PhysicalCritChance", "0.1", "Base cap for physical crit chance.", "restart");
                    t.Row("Expertise", "PhysicalCritDamage", "0.5", "Base cap for physical crit damage.", "restart");
                    t.Row("Expertise", "SpellCritChance", "0.1", "Base cap for spell crit chance.", "restart");
                    t.Row("Expertise", "SpellCritDamage", "0.5", "Base cap for spell crit damage.", "restart");
                }));

                s.Detail("[Legacies]", d => d.Settings("Legacies", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    t.Row("Legacies", "LegacySystem", "false", "Turns on blood legacies.", "restart");
                    t.Row("Legacies", "MaxBloodLevel", "100", "Legacy level cap.", "restart");
                    t.Row("Legacies", "MaxLegacyPrestiges", "10", "Most prestiges per blood.", "restart");
                    t.Row("Legacies", "UnitLegacyMultiplier", "1", "Legacy multiplier for normal units.", "restart");
                    t.Row("Legacies", "VBloodLegacyMultiplier", "5", "Legacy multiplier for V Bloods.", "restart");
                    // The same client limit of 3 as ExpertiseStatChoices.
                    t.Row("Legacies", "LegacyStatChoices", "3", "Bonus stats per blood. Clients show at most 3.", "restart");
                    t.Row("Legacies", "ResetLegacyItem", "576389135", "Item paid for .bl rst (default tier 2 Stygian shard). 0 makes it free.", "restart");
                    t.Row("Legacies", "ResetLegacyItemQuantity", "500", "How many for .bl rst.", "restart");
                    // Twelve blood caps. For example, ReducedBloodDrain 0.5 is 50%, and with the
                    // ×1.5 synergy for Blood Knight, Demon Hunter and Shadow Blade it becomes 75%.
                    t.Row("Legacies", "HealingReceived", "0.15", "Base cap for healing received.", "restart");
                    t.Row("Legacies", "DamageReduction", "0.05", "Base cap for damage reduction.", "restart");
                    t.Row("Legacies", "PhysicalResistance", "0.1", "Base cap for physical resistance.", "restart");
                    t.Row("Legacies", "SpellResistance", "0.1", "Base cap for spell resistance.", "restart");
                    t.Row("Legacies", "ResourceYield", "0.25", "Base cap for resource yield.", "restart");
                    t.Row("Legacies", "ReducedBloodDrain", "0.5", "Base cap for reduced blood drain.", "restart");
                    t.Row("Legacies", "SpellCooldownRecoveryRate", "0.1", "Base cap for spell cooldown recovery.", "restart");
                    t.Row("Legacies", "WeaponCooldownRecoveryRate", "0.1", "Base cap for weapon cooldown recovery.", "restart");
                    t.Row("Legacies", "UltimateCooldownRecoveryRate", "0.2", "Base cap for ultimate cooldown recovery.", "restart");
                    t.Row("Legacies", "MinionDamage", "0.25", "Base cap for minion damage.", "restart");
                    t.Row("Legacies", "AbilityAttackSpeed", "0.1", "Base cap for ability attack speed.", "restart");
                    t.Row("Legacies", "CorruptionDamageReduction", "0.1", "Base cap for corruption damage reduction.", "restart");
                }));

                s.Detail("[Professions]", d => d.Settings("Professions", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    t.Row("Professions", "ProfessionSystem", "false", "Turns on professions.", "restart");
                    t.Row("Professions", "ProfessionFactor", "1", "Profession experience multiplier.", "restart");
                    // Comma-separated names, as in the example; "(empty)" leaves all eight
                    // professions on.
                    t.Row("Professions", "DisabledProfessions", "(empty)", "Professions to turn off, comma-separated (for example Fishing,Alchemy).", "restart");
                    // Without it, the Vampiric Dust needed by .fam shiny has no recipe here, as
                    // the description says.
                    t.Row("Professions", "ExtraRecipes", "false", "Adds Bloodcraft's salvage and refining recipes, including Vampiric Dust for shinies. Without it players can't add or change shinies unless dust comes from elsewhere.", "restart");
                }));

                s.Detail("[Familiars]", d => d.Settings("Familiars", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    t.Row("Familiars", "FamiliarSystem", "false", "Turns on familiars.", "restart");
                    t.Row("Familiars", "MaxFamiliarLevel", "90", "Familiar level cap.", "restart");
                    t.Row("Familiars", "UnitFamiliarMultiplier", "7.5", "Familiar experience multiplier for normal units.", "restart");
                    t.Row("Familiars", "VBloodFamiliarMultiplier", "15", "Familiar experience multiplier for V Bloods.", "restart");
                    // 0.05 and 0.01 are the 5% and 1% unlock chances in the familiar concepts.
                    t.Row("Familiars", "UnitUnlockChance", "0.05", "Chance a normal unit unlocks as a familiar.", "restart");
                    t.Row("Familiars", "VBloodUnlockChance", "0.01", "Chance a V Blood unlocks as a familiar.", "restart");
                    // AllowVBloods also gates PrimalEchoes and the echoes command.
                    t.Row("Familiars", "AllowVBloods", "false", "Lets V Bloods (shard bearers included) be familiars. Exclude single ones with BannedUnits.", "restart");
                    t.Row("Familiars", "AllowMinions", "false", "Lets minions be familiars. Some behave badly; at your own risk.", "restart");
                    t.Row("Familiars", "BannedUnits", "(empty)", "Units that can't be familiars, as PrefabGUID numbers, comma-separated.", "restart");
                    t.Row("Familiars", "BannedTypes", "(empty)", "Unit types that can't be familiars: Human, Undead, Demon, Mechanical, Beast.", "restart");
                    t.Row("Familiars", "ShareUnlocks", "false", "Shares unlocks with clan or party members in shared-experience range.", "restart");
                    t.Row("Familiars", "FamiliarCombat", "true", "Lets familiars fight.", "restart");
                    t.Row("Familiars", "FamiliarPvP", "true", "Lets familiars join PvP. When false they are unbound on entering PvP combat.", "restart");
                    t.Row("Familiars", "EquipmentOnly", "false", "Familiars get equipment slots only, without an inventory.", "restart");
                    t.Row("Familiars", "FamiliarPrestige", "false", "Turns on familiar prestige (.fam pr).", "restart");
                    t.Row("Familiars", "MaxFamiliarPrestiges", "10", "Most prestiges per familiar.", "restart");
                    t.Row("Familiars", "FamiliarPrestigeStatMultiplier", "0.1", "Stat gain per familiar prestige.", "restart");
                    // Clamped to 500–2000, so a configured 3000 acts as 2000.
                    t.Row("Familiars", "PrestigeCostItemQuantity", "1000", "Schematics that prestige a familiar at once. Clamped to 500-2000.", "restart");
                    t.Row("Familiars", "ShinyChance", "0.2", "Chance a new unlock is shiny. A repeat unlock always is.", "restart");
                    // Clamped to 50–200. Changing an existing shiny costs a quarter: 25 at the
                    // default 100, and 50 at the 200 maximum.
                    t.Row("Familiars", "ShinyCostItemQuantity", "100", "Vampiric Dust to make a familiar shiny; 25% of it to change the shiny. Clamped to 50-200.", "restart");
                    t.Row("Familiars", "PrimalEchoes", "false", "Turns on .fam echoes (buy V Blood familiars with the Exo reward). Needs Exo prestige and AllowVBloods; respects bans.", "restart");
                    // Clamped to 1–4. At 4, with the default reward quantity of 500, echoes cost
                    // 2,000 to 50,000.
                    t.Row("Familiars", "EchoesFactor", "1", "Multiplies echoes costs. Clamped to 1-4.", "restart");
                    t.Row("Familiars", "FamiliarBattles", "false", "Turns on familiar battles. Bloodcraft warns they are most likely broken since V Rising 1.1.", "restart");
                }));

                s.Detail("[Classes]", d => d.Settings("Classes", "BepInEx/config/io.zfolmt.Bloodcraft.cfg", t =>
                {
                    t.Row("Classes", "ClassSystem", "false", "Turns on classes.", "restart");
                    // 0 makes class change free; the 750 in the quantity row below is quoted
                    // throughout the guide.
                    t.Row("Classes", "ChangeClassItem", "576389135", "Item paid for .class c (default tier 2 Stygian shard). 0 makes it free.", "restart");
                    t.Row("Classes", "ChangeClassQuantity", "750", "How many for .class c.", "restart");
                    t.Row("Classes", "SynergyMultiplier", "1.5", "Cap multiplier for a class's synergy stats.", "restart");
                    t.Row("Classes", "ClassOnHitEffects", "true", "Class spell-school debuffs on hit. If the first is already on the target, the second tier applies.", "restart");
                    // 0.075 is the 7.5% proc chance shared by class on-hit effects and shiny
                    // familiars.
                    t.Row("Classes", "OnHitProcChance", "0.075", "Chance per hit for the class effect (also used by shiny familiars).", "restart");
                    // The spell behind choice 0 of .class csp for every class.
                    t.Row("Classes", "DefaultClassSpell", "-433204738", "Shift spell every class can pick as 0 (default Veil of Shadow).", "restart");
                    // Each class has three rows: four weapon synergies, four blood synergies and
                    // five spells. The synergy rows must match that class's bullet in the concepts
                    // section.
                    t.Row("Classes", "BloodKnightWeaponSynergies", "MaxHealth,PrimaryAttackSpeed,PrimaryLifeLeech,PhysicalPower", "Blood Knight weapon synergy stats.", "restart");
                    t.Row("Classes", "BloodKnightBloodSynergies", "DamageReduction,ReducedBloodDrain,WeaponCooldownRecoveryRate,AbilityAttackSpeed", "Blood Knight blood synergy stats.", "restart");
                    t.Row("Classes", "BloodKnightSpells", "-880131926,651613264,2067760264,189403977,375131842", "Blood Knight Shift spells, unlocked by prestige.", "restart");
                    t.Row("Classes", "DemonHunterWeaponSynergies", "MovementSpeed,PrimaryAttackSpeed,PhysicalCritChance,PhysicalCritDamage", "Demon Hunter weapon synergy stats.", "restart");
                    t.Row("Classes", "DemonHunterBloodSynergies", "PhysicalResistance,ReducedBloodDrain,WeaponCooldownRecoveryRate,MinionDamage", "Demon Hunter blood synergy stats.", "restart");
                    t.Row("Classes", "DemonHunterSpells", "-356990326,-987810170,1071205195,1249925269,-914344112", "Demon Hunter Shift spells, unlocked by prestige.", "restart");
                    t.Row("Classes", "VampireLordWeaponSynergies", "MaxHealth,SpellLifeLeech,PhysicalPower,SpellPower", "Vampire Lord weapon synergy stats.", "restart");
                    t.Row("Classes", "VampireLordBloodSynergies", "DamageReduction,SpellResistance,UltimateCooldownRecoveryRate,CorruptionDamageReduction", "Vampire Lord blood synergy stats.", "restart");
                    t.Row("Classes", "VampireLordSpells", "78384915,295045820,-1000260252,91249849,1966330719", "Vampire Lord Shift spells, unlocked by prestige.", "restart");
                    t.Row("Classes", "ShadowBladeWeaponSynergies", "MovementSpeed,PrimaryAttackSpeed,PhysicalPower,PhysicalCritDamage", "Shadow Blade weapon synergy stats.", "restart");
                    t.Row("Classes", "ShadowBladeBloodSynergies", "SpellResistance,ReducedBloodDrain,WeaponCooldownRecoveryRate,AbilityAttackSpeed", "Shadow Blade blood synergy stats.", "restart");
                    t.Row("Classes", "ShadowBladeSpells", "1019568127,1575317901,1112116762,-358319417,1174831223", "Shadow Blade Shift spells, unlocked by prestige.", "restart");
                    t.Row("Classes", "ArcaneSorcererWeaponSynergies", "SpellLifeLeech,SpellPower,SpellCritChance,SpellCritDamage", "Arcane Sorcerer weapon synergy stats.", "restart");
                    t.Row("Classes", "ArcaneSorcererBloodSynergies", "HealingReceived,SpellCooldownRecoveryRate,UltimateCooldownRecoveryRate,AbilityAttackSpeed", "Arcane Sorcerer blood synergy stats.", "restart");
                    t.Row("Classes", "ArcaneSorcererSpells", "247896794,268059675,-242769430,-2053450457,1650878435", "Arcane Sorcerer Shift spells, unlocked by prestige.", "restart");
                    t.Row("Classes", "DeathMageWeaponSynergies", "MaxHealth,SpellLifeLeech,SpellPower,SpellCritDamage", "Death Mage weapon synergy stats.", "restart");
                    t.Row("Classes", "DeathMageBloodSynergies", "PhysicalResistance,SpellResistance,SpellCooldownRecoveryRate,MinionDamage", "Death Mage blood synergy stats.", "restart");
                    t.Row("Classes", "DeathMageSpells", "-1204819086,481411985,1961570821,2138402840,-1781779733", "Death Mage Shift spells, unlocked by prestige.", "restart");
                }));
            });

            g.Section("trouble", open: false, s =>
            {
                // The next detail opens with "see above", so this greyed-out detail has to stay
                // first in the section.
                s.Detail("The Bloodcraft tabs are greyed out", d =>
                {
                    // Clicking the grey header opens the diagnostic panel that holds the Re-check
                    // and Force-enable buttons named below.
                    d.P("Garrivo lights the group only after the server answers its Bloodcraft handshake. Click the grey <b>Bloodcraft</b> header for the diagnostic panel.");
                    // Force-enabling lasts only for the session unless the client config value is
                    // set. Readouts stay empty because no server answered the handshake.
                    d.Bullets(
                        "Press <b>Re-check now</b> after switching servers.",
                        "The server may not run Bloodcraft, or may have only quests or professions on. Those two don't answer the handshake.",
                        "Press <b>Force-enable tabs</b> to use the buttons anyway for this session. Commands work; live readouts stay empty. To keep it, set BloodcraftAvailability=On in Garrivo's config.");
                });

                s.Detail("My stats never show up", d =>
                {
                    // The first bullet depends on the greyed-out detail coming before this one.
                    d.Bullets(
                        "If the tabs are grey, see above.",
                        "If you have the <b>Emberglass</b> client mod and the server turned on Bloodcraft's UseEmberglassEclipseBridge, Bloodcraft sends your stats over Emberglass instead of chat. Turn on <b>Use Emberglass bridge</b> in <b>Settings and Help → Connection</b> (Bloodcraft card) and restart the game. The line under it shows whether packets are arriving. Players without Emberglass are unaffected.",
                        "If the Eclipse client mod is installed, Garrivo leaves the live stats to Eclipse's HUD. Disable Eclipse to get Garrivo's readouts back.",
                        "Weapon expertise only shows the equipped weapon. Swap weapons, or press <b>Refresh</b>.");
                    // Repeats that the bridge receiver is off by default and takes effect only
                    // after a restart.
                    d.Callout(CalloutKind.Experimental, "Garrivo's Emberglass receiver is experimental. It is off by default and only takes effect after a game restart.");
                });

                // The silent .prestige r case here is the same one the reset card treats as
                // nothing to reset.
                s.Detail("A button gets no reply", d => d.Bullets(
                    "Check chat and the <b>Last server response</b> panel; most replies land there.",
                    $"\"... is not enabled\" means the server has that system off.",
                    $"Some admin commands reply nothing when there is nothing to change, such as {C(".prestige r")} for a type the player never had.",
                    "If nothing at all comes back, the group may be force-enabled on a server without Bloodcraft."));

                // Points back to the short-forms detail by its title and repeats the .quest and
                // .fam pr rules from the command tables.
                s.Detail("A command says \"Invalid ...\" or does the wrong thing", d => d.Bullets(
                    $"Check the short form: {C(".fam c")}, {C(".class c")} and {C(".quest c")} are three different commands. See <b>Short forms that look alike</b> under Player commands.",
                    $"Quests are {C(".quest p daily")} and {C(".quest p weekly")}; there is no {C(".quest d")}.",
                    $"{C(".fam pr")} takes no stat argument.",
                    "Put names with spaces in double quotes."));

                // Explains the select refusal and repeats the 750 cost from ChangeClassQuantity.
                s.Detail("\"You've already selected ...\" when picking a class", d =>
                    d.P($"The <b>Select first class</b> form only makes the first, free pick. To switch, use <b>Change class</b> on the same tab ({C(".class c <class>")}); it costs 750 Greater Stygian Shards by default."));

                // Repeats the one-familiar rule and the reset refusal from the familiar command
                // table.
                s.Detail("My familiar is stuck or won't bind", d => d.Bullets(
                    $"Only one familiar can be out. Press <b>Unbind</b> ({C(".fam ub")}) first, or click the new familiar twice in <b>Boxes</b> to swap.",
                    $"If it vanished but the server still thinks it is out, press <b>Force-unbind</b> ({C(".fam reset")}). It refuses while the familiar can still be found; call and unbind it normally then.",
                    $"You can't call a familiar in bat form or while using Dominating Presence, or toggle its combat during a fight."));

                // Points to the reset card instead of listing the 63 commands again.
                s.Detail("How do I wipe a player's progress?", d =>
                    d.P($"Use the <b>Reset Bloodcraft progress</b> card in the Bloodcraft <b>Admin</b> tab. It resets prestige, expertise, legacies, professions and level in one run. See <b>Admin guide</b> for what it can't reset."));

                // Covers both reasons admin forms are disabled: missing admin auth, and a reset
                // run in progress.
                s.Detail("Admin buttons are disabled", d =>
                    d.P($"Run <b>adminauth</b> in the F1 console, then press <b>Re-check admin</b> at the top of the Admin tab. While a progress reset is running, the other Admin forms stay disabled until it finishes."));
            });

            // Called after every section and before Build. It marks the raw item numbers in the
            // config tables as defaults.
            g.DefaultsNote("Item names are the defaults' PrefabGUIDs; your server may use other items.");

            // Build is called last, after all sections and the defaults note are registered on g,
            // and its Guide is the single entry this method adds.
            list.Add(g.Build());
        }
    }
}
