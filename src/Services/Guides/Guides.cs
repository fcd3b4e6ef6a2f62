/*
 * Keeps a catalogue of guides that is built on the first read of All and then reused, so later
 * lookups never rebuild it. Get searches that catalogue by id, and AllBlocks flattens one guide's
 * sections into a single lazy stream of blocks, reaching into nested detail blocks through Walk.
 * AddQuickStart fills a GuideBuilder with the welcome guide's sections and appends the finished
 * guide to a list supplied by the caller.
 */
using System.Collections.Generic;

namespace Garrivo.Services.Guides;

/// <summary>
/// The built-in user guides, built once on first use.
/// </summary>
internal static partial class Guides
{
    /// <summary>
    /// Cached catalogue. It stays null until All is first read.
    /// </summary>
    private static Guide[] _all;

    /// <summary>
    /// The ??= assignment runs BuildAll only while _all is null, so every later read returns the
    /// same array.
    /// </summary>
    public static IReadOnlyList<Guide> All => _all ??= BuildAll();

    public static Guide Get(string id)
    {
        // Linear scan with ordinal, case-sensitive string equality. If two guides share an id, the
        // earlier one in All wins, and an unknown id gives null.
        foreach (var g in All) if (g.Id == id) return g;
        return null;
    }

    /// <summary>
    /// Yields lazily, section by section in list order, so nothing is walked until the caller
    /// enumerates.
    /// </summary>
    public static IEnumerable<GuideBlock> AllBlocks(Guide g)
    {
        foreach (var s in g.Sections)
            foreach (var b in Walk(s.Blocks)) yield return b;
    }

    /// <summary>
    /// Pre-order, depth-first traversal. For example, blocks [A, D(B, C), E], where D is a GDetail,
    /// come out as A, D, B, C, E.
    /// </summary>
    private static IEnumerable<GuideBlock> Walk(List<GuideBlock> blocks)
    {
        foreach (var b in blocks)
        {
            // The parent block is yielded before its children, so a consumer sees a detail block
            // before its contents.
            yield return b;
            // Recurses once for each nesting level, so detail blocks inside detail blocks are
            // reached too.
            if (b is GDetail d) foreach (var inner in Walk(d.Blocks)) yield return inner;
        }
    }

    private static void AddQuickStart(List<Guide> list)
    {
        // The guide id is "quickstart", which is the string Get must be given to find this guide.
        var b = new GuideBuilder("quickstart", "Welcome to Garrivo",
            "A one-minute tour: what Garrivo is, how to find your server's mods, and where each guide lives.",
            null, GuideKind.General);

        // Only this section and the next pass open: true. The other three pass false.
        b.Section("what", "What Garrivo is", open: true, s =>
        {
            // Guide text carries inline <b> tags as plain strings, so the renderer has to
            // interpret that markup.
            s.Bullets(
                "Garrivo is a <b>client-side</b> companion for several server-side V Rising mods. It turns each mod's chat commands into buttons and forms and adds on-screen overlays, so you can play the mods without memorizing commands.",
                "It works with <b>Bloodcraft</b> (leveling, familiars, classes, expertise, legacies, prestige, quests), <b>Beelzebub</b> (ability capture and transforms), <b>Uriel</b> (castle storage sharing, prisons, stairs, object spawning and Castle Events), <b>Faust</b> (server information and statistics), <b>Nyarlathotep</b> (world events and spawn waves) and the <b>Kindred</b> mods (KindredCommands and KindredLogistics).",
                "The <b>Game UI</b> tools and the chat window work on any server, even one with no mods.",
                "Garrivo only sends the same chat commands you could type yourself. The server decides what is allowed.");
        });

        b.Section("first", "Your first minute", open: true, s =>
        {
            s.Steps(
                "Open this panel with the <b>Garrivo</b> button at the top right of your screen, or with the keybind shown in <b>Settings</b>.",
                "Look at the left rail. Garrivo detects your server's mods and shows a group for each one it finds, plus <b>Game UI</b> and <b>Settings and Help</b>, which are always there.",
                "Open the guide for a mod your server runs. Each guide starts with a short quick start, and everything else is folded underneath.",
                "Use the mod's tabs. Hover any control to read what it does in the bar at the bottom of the panel.");
        });

        b.Section("guides", "Where the guides are", open: false, s =>
        {
            s.P("Every guide is under <b>Settings and Help</b>. Each covers what the mod does, a quick start, how it works, Garrivo's tabs, every player and admin command, the server settings and troubleshooting.");
            s.Bullets(
                "<b>Bloodcraft Guide</b>, <b>Beelzebub Guide</b>, <b>Uriel Guide</b>, <b>Faust Guide</b>, <b>Nyarlathotep Guide</b> and <b>Kindred Guide</b>: one page per mod.",
                "<b>V Rising Basics</b>: the base game's systems and how each mod changes them.",
                "<b>Game Guide</b>: links to community resources for the base game.");
        });

        b.Section("missing", "A mod's tabs are missing or greyed", open: false, s =>
        {
            s.P("A group appears once Garrivo confirms that mod on your server. Right after a server switch it can be greyed or missing for a moment.");
            s.Bullets(
                "Click the greyed <b>group header</b>. It opens a small panel with <b>Re-check now</b> (restarts detection) and <b>Force-enable</b> (shows the tabs anyway).",
                "Or open <b>Settings and Help → Connection</b> and press the mod's <b>Re-detect</b> button.",
                "Admin tabs stay greyed until you are authed as an admin: type <b>adminauth</b> in the F1 console, then press <b>Re-check admin</b> on the tab.");
        });

        b.Section("layout", "Moving things around", open: false, s =>
        {
            s.Bullets(
                "<b>Left rail:</b> click a group header to fold or unfold it. Groups for detected mods open by themselves.",
                "<b>Top-right buttons:</b> <b>Garrivo</b> opens this panel; <b>OV</b> shows or hides all overlays.",
                "<b>Drag and resize:</b> this panel and every overlay move by their title bar and resize from any edge or corner. The maximize button toggles full screen.",
                "<b>Footer:</b> toggles the secondary overlays, auto-resize, and the option that stops your typing from triggering game keys.",
                "<b>Settings and Help → Settings</b> holds the display, colour and size options. <b>Chat & Diagnostics</b> controls what Garrivo hides from chat.");
        });

        // The finished guide goes onto the caller's list. Its position there depends on when the
        // caller runs this method relative to the other guides.
        list.Add(b.Build());
    }
}
