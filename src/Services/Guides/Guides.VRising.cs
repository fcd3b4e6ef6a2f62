/*
 * Builds the text of two general guides, a plain-language V Rising primer and a page of resource
 * links, and sets the order in which all guides are returned. Each Add* method creates a
 * GuideBuilder with an id, title, purpose and kind. It fills sections through lambdas that add
 * paragraphs, callouts, bullet details or link rows, then appends the built Guide to the list it
 * is given. BuildAll owns that list and calls every Add* method in turn, so call order becomes
 * list order, and it returns the result as an array. Cmd and Arg forward to GuideText unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Garrivo.Services.Guides;
using static Garrivo.Services.Guides.GuideText;

namespace Garrivo.Services.Guides;

// Static guide bodies. Each Add* method builds one guide; BuildAll fixes their order.
//
// GUIDE SPEC: every full-mod guide states, in this order,
//   what it is -> quick start -> how it works -> Garrivo's tabs -> player commands ->
//   admin guide -> server configuration -> troubleshooting -> about the numbers
// Shortened guides keep: what -> tabs -> commands -> troubleshooting.
// The vocabulary is `GuideSchema`.
internal static partial class Guides
{
    /// <summary>
    /// Every section here opens expanded, so the whole primer is visible without clicking.
    /// </summary>
    private static void AddVRisingBasics(List<Guide> list)
    {
        // The id is lower-case without spaces, matching the other guide ids built in this file.
        var b = new GuideBuilder(
            id: "vrisingbasics",
            title: "V Rising Basics",
            purpose: "The base game in plain language, and what each server mod changes.",
            checkedAgainst: null,
            kind: GuideKind.General);

        // --- the game, in brief --------------------------------------------------------------

        b.Section("v-rising-how-game-works", "V Rising — how the game works", open: true, fill: s =>
        {
            // Mod and feature names in these strings carry no '<', so they need no GuideText
            // escaping to pass Lint.
            s.P("New to V Rising? This is a plain-language guide to the base game — what blood, gear level, V Bloods and castles actually do — followed by a summary of how the server mods Garrivo supports change the experience. Garrivo itself is a UI mod: it does not change the game, it just gives you a nicer interface for it and the mods.");
            // The text points players to the Game Guide tab, which is built by AddGameGuide below.
            s.Callout(CalloutKind.Note, "Heads-up: Stunlock patch the game over time and most servers tweak their settings, so treat the numbers below as defaults/typical values. When something seems off for your server, ask your admin or check the official wiki on the Game Guide tab.");
        });

        // Section ids are hand-written literals and are not derived from the titles, so editing a
        // title leaves its id as it was.
        b.Section("blood-sunlight-staying", "Blood, sunlight, and staying alive", open: true, fill: s =>
        {
            // The closing sentence refers to a later section by its title, "Map, travel & vampire
            // weaknesses", in plain text, so retitling that section means editing this string too.
            s.P("You are a vampire. Two things matter from minute one: blood keeps you powered, and the sun kills you. Daylight burns you fast in the open — travel in shade, under cover, or via the world's shadow paths, and build a roof over your base early. Garlic exposure, holy ground, and silver all hurt vampires too (see Map, travel & vampire weaknesses, below).");
            // Details blocks describe the base game; the "With the mods" blocks that follow keep
            // mod changes apart from vanilla facts.
            s.Detail("Details — Blood types & quality", d =>
            {
                // Ranges like 0–100% use an en dash rather than U+2212, which ForbiddenGlyph
                // rejects.
                d.Bullets("Feeding on a creature gives you its BLOOD TYPE — Warrior, Rogue, Brute, Scholar, Worker, Creature, Draculin, Mutant, Corruption and more — each granting a different set of combat bonuses while you carry it.",
                          "Blood has a QUALITY percentage (0–100%). Higher quality = stronger bonuses, and at high quality you unlock extra bonus tiers for that blood type. Feeding from a higher-quality victim raises your blood; taking hits and time lower it.",
                          "Your BLOOD POOL is also your resource bar for some abilities and your sustain — it drains in sunlight and over time, so keep topped up by feeding.",
                          "Match your blood type to your playstyle: e.g. Warrior for melee damage, Rogue for crit/move speed, Brute for sustain, Scholar for spell power. The right blood at high quality is a real power spike, separate from your gear.");
            });
            // Each "With the mods" block names the tabs and guides it points to in prose only.
            // Nothing in these strings links to them, so renaming a tab or guide leaves this text
            // out of step until it is edited by hand.
            s.Detail("With the mods — Blood", d =>
            {
                // Bullets is given one string here, while the other Detail blocks pass several
                // strings, one per item.
                d.Bullets("BLOODCRAFT adds Blood Legacies: each blood type levels up the more you use it, granting permanent stat bonuses on top of vanilla blood bonuses, plus prestige on each legacy. See the Blood Legacy tab and the Bloodcraft Guide for the full breakdown.");
            });
        });

        // The backslash escapes put literal double quotes around the word level in the displayed
        // title.
        b.Section("gear-level-level", "Gear Level is your \"level\"", open: true, fill: s =>
        {
            // Key terms are written in capitals, which is the only emphasis these strings use, so
            // they stay plain text.
            s.P("Vanilla V Rising has NO experience bar or character levels. Your power is your GEAR LEVEL — a single number computed from the tier of your equipped weapon, armor, and the spells/jewels you have slotted. Better gear = higher gear level = you hit harder and take less from same-level enemies.");
            // This paragraph builds on the gear-level rule above to describe the progression loop,
            // and it reads correctly only after that rule.
            s.P("Every enemy and boss has a level too. Fighting something far above your gear level means your hits are heavily reduced and theirs are amplified — so the loop is: beat content near your level, craft the better gear it unlocks, raise your gear level, move to the next tier.");
            s.Detail("Details — Weapons, spells & vampire powers", d =>
            {
                d.Bullets("WEAPONS: each weapon type (mace, sword, spear, crossbow, slashers, greatsword, pistols, longbow, twinblades, whip, axes, …) has its own feel plus two special attacks. Swapping weapons to suit the fight is normal play.",
                          "SPELLS come in schools — Blood, Unholy, Chaos, Frost, Illusion, Storm. You slot abilities into your spell slots and an ultimate; JEWELS modify and upgrade individual spells.",
                          "VAMPIRE POWERS: dodge/travel abilities, the bat form for fast travel (unlocked later), and utility powers all come from progression.",
                          "Most new abilities, spells, and recipes are unlocked by defeating V Blood bosses (next section) — that's the spine of vanilla progression.");
            });
            // There are two bullets, one per mod that changes combat power. Each ends by naming
            // that mod's guide, and the mod summary near the end of this guide does the same.
            s.Detail("With the mods — Combat & progression", d =>
            {
                d.Bullets("BLOODCRAFT bolts a full RPG layer onto vanilla's gear-only power: character XP and levels, Classes, Weapon Expertise (weapons level with use and grant stats), and Prestige. Your effective power becomes gear + level + expertise + legacy + class, not just gear. See the Class, Weapon (Expertise), Levels and Prestige tabs, and the Bloodcraft Guide.",
                          "BEELZEBUB lets you capture enemy abilities and equip them in custom loadouts, and unlocks transform forms (Dracula / Morgana). See the Beelzebub Guide.");
            });
        });

        b.Section("v-bloods-backbone-of", "V Bloods: the backbone of progress", open: true, fill: s =>
        {
            s.P("V Bloods are special named bosses scattered across the world, each at a set level. Defeating one lets you consume its powerful blood, which permanently UNLOCKS rewards: new spells, weapon abilities, crafting recipes, structures, and travel powers. You hunt them roughly in level order.");
            // The last sentence ties V Bloods back to gear level from the previous section, which
            // completes the loop described there.
            s.P("Use the in-game Blood Altar to track and locate the next V Bloods available to you — it's your to-do list for the whole game. Clearing V Bloods is what raises your crafting options and, with it, your gear level.");
            s.Detail("Details — Crafting, refinement & servants", d =>
            {
                // Arrows here are U+2192, outside the glyph ranges ForbiddenGlyph rejects, so Lint
                // accepts them.
                d.Bullets("RESOURCES flow through refinement chains: raw materials → refined goods (planks, ingots, scrolls, etc.) at the right station → crafted gear/structures. Higher tiers need stations and recipes unlocked from V Bloods.",
                          "SERVANTS: later you can convert defeated humans into castle servants, sending them on expeditions for loot/resources. Servant power scales with the blood you converted them with.",
                          "HORSES can be tamed for fast overland travel; the bat form (late unlock) gives flight between discovered points.",
                          "Inventory/crafting management is a big time sink in vanilla — which is exactly what some mods streamline (see below).");
            });
            // The three bullets cover three different mods. The KindredLogistics bullet points to
            // a tab rather than a guide.
            s.Detail("With the mods — Progression & logistics", d =>
            {
                d.Bullets("BLOODCRAFT adds Familiars (defeated enemies can become summonable combat companions, stored in boxes), Professions (gathering/crafting skills that level up), and Daily Quests. See the Familiars / Boxes / All Familiars / Daily Quest tabs and the Bloodcraft Guide.",
                          "KINDREDLOGISTICS automates inventory: auto-stashing, pulling from network storage, and sorting — removing much of the manual hauling. See the Kindred Logistics tab.",
                          "URIEL adds shared storage between players, public prisons, live stair restyling, and spawning decorative/utility objects, plus Castle Events (defend your castle against waves). See the Uriel Guide.");
            });
        });

        b.Section("castle-heart-territory", "Castle Heart, territory & upkeep", open: true, fill: s =>
        {
            // Fuel, decay and Heart upgrades are described here as vanilla behaviour, and the mod
            // tools for castles are kept to the block at the end of this section.
            s.P("Your base is built around a CASTLE HEART placed on a territory plot. The Heart claims the surrounding territory, powers your crafting stations and defenses, and must be FUELED with blood essence (gathered from kills / greater blood essence). Let it run dry and your castle enters DECAY — structures degrade and eventually can be lost.");
            s.P("Upgrading the Heart raises your castle level, which increases your servant cap and territory size. Plots are limited, so good early spots get claimed fast on busy servers.");
            s.Detail("Details — Raiding, decay & offline protection", d =>
            {
                // Server-dependent rules such as raid windows and decay rates are named but never
                // given values. The callout at the top and the closing section both send readers
                // to their admin for them.
                d.Bullets("On PvP servers, castles can be raided during set windows; on PvE servers they can't. Which applies, the raid windows, decay rates, and offline-protection rules are all SERVER SETTINGS — ask your admin or check the server's rules.",
                          "Keep the Heart fueled and your blood-essence stock up, especially before logging off, so you don't return to a decaying castle.",
                          "Territory and plot availability change as players come and go — a freed plot becomes claimable.");
            });
            s.Detail("With the mods — Castles & server info", d =>
            {
                // The KindredCommands bullet is the only mod bullet in the primer that points to
                // no tab or guide.
                d.Bullets("FAUST is an information/investigation mod: it surfaces castle ownership, plot size/availability, decay timers, player playtime, V Blood boss status, leaderboards, and a world map — extremely handy for finding open plots or planning. See the Faust Guide tab.",
                          "KINDREDCOMMANDS gives admins the command tools to manage players, castles, and the server.");
            });
        });

        // This is the section that the opening blood paragraph refers to by its title.
        b.Section("map-travel-vampire", "Map, travel & vampire weaknesses", open: true, fill: s =>
        {
            s.P("The world is divided into regions that rise in danger and level as you go outward. Discover WAYGATES to fast-travel between them (you can't carry most resources through waygates by default). World bosses, resource nodes, and points of interest dot each region.");
            // This paragraph covers the four hazards in full, while the blood section only names
            // garlic, holy ground and silver and defers them to here.
            s.P("Vampire hazards to respect: SUNLIGHT burns you in the open during the day; GARLIC exposure stacks a debuff indoors in human settlements; HOLY ground and holy enemies deal bonus damage; and SILVER (including silver coins in your inventory) burns you until you have silver resistance. Resistances are improved through gear, consumables, and progression.");
            // No "With the mods" block follows this Details block, unlike the four sections before
            // it.
            s.Detail("Details — Difficulty & PvP vs PvE", d =>
            {
                // The difficulty names are examples joined by arrows, not a fixed list of values
                // that anything here checks.
                d.Bullets("Servers run at different difficulties (e.g. relaxed → standard → brutal), which scale enemy strength and your durability.",
                          "PvE servers focus on co-op/solo progression with no castle raiding or player-vs-player combat; PvP servers add player combat and (windowed) raiding. The exact ruleset is server-defined.",
                          "Clan size, drop rates, blood quality, and many other knobs vary per server — your experience can differ a lot from another server's.");
            });
        });

        // The order of these details matches the guide order in BuildAll, from Bloodcraft through
        // Kindred.
        b.Section("what-each-server-mod", "What each server mod adds", open: true, fill: s =>
        {
            // Which mods a player actually sees depends on detection, so this section describes
            // all of them without assuming any is present.
            s.P("Garrivo is a unified UI for several server-side mods. WHICH of these you actually have depends on your server — Garrivo auto-detects them and shows the matching tab groups. Here's the short version of what each one does; open its guide in Settings and Help for everything else.");
            // There are six Detail blocks, one per mod guide that BuildAll adds between
            // AddBloodcraft and AddKindred. Each is a single paragraph that ends with an arrow and
            // that guide's title, unlike the bullet lists earlier in the primer.
            s.Detail("Bloodcraft — RPG progression", d =>
            {
                d.P("Turns gear-only vanilla into a full RPG: character XP & levels, Classes, Weapon Expertise, Blood Legacies, Prestige (incl. endgame Exo prestige + Exoform shapeshifts), Familiars, Professions, and Daily Quests. The biggest gameplay change of the set. → Bloodcraft Guide.");
            });
            s.Detail("Beelzebub — abilities & transforms", d =>
            {
                d.P("Capture abilities from enemies and slot them into custom loadouts (universal + per-weapon), bind extra abilities to hotkeys, and unlock transform forms (Dracula / Morgana). → Beelzebub Guide.");
            });
            s.Detail("Uriel — sharing, prisons & building", d =>
            {
                d.P("Share storage chests with other players (with permissions/limits), run public prisons, restyle stairs live, spawn an unlocked palette of decorative/utility objects, and run Castle Events: waves of enemies that attack a castle, for rewards. → Uriel Guide.");
            });
            s.Detail("Faust — server information", d =>
            {
                d.P("A read-only intel layer: castle/plot info, decay watch, player playtime & frequency, V Blood boss status, kill/playtime leaderboards, and a filterable world map. Great for finding plots, planning hunts, and admin oversight. → Faust Guide.");
            });
            s.Detail("Nyarlathotep — world events", d =>
            {
                // This mod is not mentioned in any earlier "With the mods" block, so this
                // paragraph is its only introduction in the primer.
                d.P("Admin-run world events: spawn waves, empowered enemies, bosses that pursue players, regional rules and announcements, started by pillars, timers or triggers. Players see what is running and where. → Nyarlathotep Guide.");
            });
            s.Detail("Kindred suite — logistics & admin", d =>
            {
                // One paragraph covers two mods, matching AddKindred, which builds a single guide
                // for both.
                d.P("KindredLogistics automates inventory (auto-stash, network pull, sorting). KindredCommands is an admin/player command toolkit. → Kindred Guide.");
            });
        });

        b.Section("want-more-detail", "Want more detail?", open: true, fill: s =>
        {
            // The closing paragraph sums up the three routes to more detail: the links guide for
            // base-game facts, each mod's own guide for mechanics and commands, and the server
            // admin for server settings.
            s.P("This guide is a primer. For authoritative base-game detail (exact numbers, maps, boss locations) use the official wiki and community links on the Game Guide tab. For each mod's full mechanics and command list, use its guide in this same Settings and Help group. Anything server-specific — drop rates, raid windows, rewards — is best confirmed with your server admin.");
        });

        // Build runs once, after every section has been added. Add appends, so where this guide
        // lands depends only on when BuildAll calls this method.
        list.Add(b.Build());
    }

    /// <summary>
    /// This guide holds only links and notes; link rows are label and URL pairs shown with an Open
    /// action.
    /// </summary>
    private static void AddGameGuide(List<Guide> list)
    {
        // This guide uses the same kind and the same null checkedAgainst as the primer. Unlike the
        // primer, its sections hold only plain paragraphs and link rows, with no Detail blocks or
        // callouts.
        var b = new GuideBuilder(
            id: "gameguide",
            title: "Game Guide",
            purpose: "Official and community resources for V Rising itself.",
            checkedAgainst: null,
            kind: GuideKind.General);

        b.Section("v-rising-quick-reference", "V Rising — quick reference", open: true, fill: s =>
        {
            // The sentence names the resources in the same order as the sections below: homepage,
            // wiki, community guides, Discord. Its mention of an Open button relies on how link
            // rows are shown.
            s.P("Links to resources for V Rising itself: the official homepage, the community wiki, fan-maintained guides and the official Discord. Click 'Open' on any row to launch the URL in your default browser. For the server mods, use their guides in Settings and Help.");
        });

        b.Section("official", "Official", open: true, fill: s =>
        {
            // Links takes (label, url) tuples, and a single row still goes through the same call.
            s.Links(("Game homepage (Stunlock Studios)", "https://playvrising.com"));
        });

        b.Section("community-resources", "Community resources", open: true, fill: s =>
        {
            // Several rows in one call keep their written order.
            s.Links(
                ("V Rising Wiki (Fandom)", "https://vrising.fandom.com/wiki/V_Rising_Wiki"),
                ("CaDrift — community guides + tools", "https://www.cadrift.net/v-rising/"));
        });

        b.Section("discord", "Discord", open: true, fill: s =>
        {
            s.Links(("V Rising official Discord", "https://discord.com/invite/vrising"));
        });

        b.Section("suggest-resource", "Suggest a resource", open: true, fill: s =>
        {
            // The text points to the About tab for the issue link, so no URL is placed in plain
            // prose.
            s.P("Have another V Rising guide / map / Discord worth surfacing here? Open an issue on the Garrivo GitHub (link on the About tab) and a future version can include it. Resources listed here are user-suggested — they are not maintained by the mod author and their content / availability may change.");
        });

        // This guide ends up last in the list because BuildAll calls this method after all the
        // others.
        list.Add(b.Build());
    }

    /// <summary>
    /// The call order here is the order the guides are listed in; the primer and link list come
    /// after every mod guide.
    /// </summary>
    private static Guide[] BuildAll()
    {
        // A new list is created on each call, and each Add* method makes a new GuideBuilder, so
        // every call to BuildAll builds the guides afresh and nothing is cached here.
        var list = new List<Guide>();
        // The quick start comes first, ahead of every mod guide.
        AddQuickStart(list);
        // Reordering these six mod calls changes the listed order and also leaves the primer's
        // per-mod summary out of step with it.
        AddBloodcraft(list);
        AddBeelzebub(list);
        AddUriel(list);
        AddFaust(list);
        AddNyarlathotep(list);
        AddKindred(list);
        AddVRisingBasics(list);
        // Dropping a call removes that guide from the array, yet other guides still name it in
        // their text. For example, the primer sends readers to the Game Guide tab and to each mod
        // guide by title.
        AddGameGuide(list);
        // Returned as an array, so the set is fixed once built.
        return list.ToArray();
    }

    // Shorthands for the GuideText helpers.
    internal static string Cmd(string s) => GuideText.Cmd(s);
    /// <summary>
    /// Returns the GuideText placeholder form, not GuideSyntax.Arg, which has the same name and
    /// parses a syntax instead.
    /// </summary>
    internal static string Arg(string s) => GuideText.Arg(s);
}
