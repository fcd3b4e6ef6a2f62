using System;
using System.Collections.Generic;

namespace Garrivo.Services.Guides;

// ---- guide content ---------------------------------------------------------------------------
//
// Deliberately dumb records. Every player-facing string that carries markup is already built
// through GuideText.Arg / Cmd.

// One guide: its identity, kind and sections.
internal sealed class Guide
{
    /// <summary>
    /// Id is the stable handle; the visible name is Title.
    /// </summary>
    public string Id;
    public string Title;
    public string Purpose;
    public string CheckedAgainst;
    public GuideKind Kind;
    /// <summary>
    /// Starts empty rather than null, so callers can enumerate it without a check.
    /// </summary>
    public string[] ManifestMods = Array.Empty<string>();
    /// <summary>
    /// Sections are read-only references but the list itself is filled in after construction.
    /// </summary>
    public readonly List<GuideSection> Sections = new();
}

// A collapsible labelled group of blocks.
internal sealed class GuideSection
{
    public string Key;
    public string Title;
    /// <summary>
    /// Open sets whether the section starts expanded.
    /// </summary>
    public bool Open;
    public readonly List<GuideBlock> Blocks = new();
}

// Base of the block kinds.
internal abstract class GuideBlock
{
}

// Body paragraph. Markup-bearing strings carry GuideText.Arg/Cmd.
internal sealed class GPara : GuideBlock
{
    public string Text;
}

// Bulleted list. Each item may carry markup.
internal sealed class GBullets : GuideBlock
{
    public string[] Items;
}

// Ordered steps. Item order is authored, never re-sorted.
internal sealed class GSteps : GuideBlock
{
    public string[] Items;
}

// Coloured note band.
internal sealed class GCallout : GuideBlock
{
    public CalloutKind Kind;
    public string Text;
}

// Expandable subsection with its own blocks.
internal sealed class GDetail : GuideBlock
{
    public string Title;
    public readonly List<GuideBlock> Blocks = new();
}

// Command reference table.
internal sealed class GCommands : GuideBlock
{
    public string Title;
    public readonly List<GuideCommand> Rows = new();
}

// Settings reference table for one config file.
internal sealed class GSettings : GuideBlock
{
    public string Title;
    public string File;
    public readonly List<GuideSetting> Rows = new();
}

// Tab map: which tab does what.
internal sealed class GTabMap : GuideBlock
{
    public readonly List<GuideTab> Rows = new();
}

// ---- a command reference row -----------------------------------------------------------------

internal sealed class GuideCommand
{
    public string Mod;
    public string Key;
    public string Syntax;
    public string Aliases;
    public string Desc;
    public CmdScope Scope;
    public bool Destructive;
    /// <summary>
    /// SyntaxOverride is kept separate from Syntax so both can be held per row.
    /// </summary>
    public string SyntaxOverride;
}

// Settings reference row: one config key the player / admin cares about.
internal sealed class GuideSetting
{
    public string Section;
    public string Key;
    public string Default;
    public string Meaning;
    public string Applies;
}

// Tab map entry.
internal sealed class GuideTab
{
    public string Tab;
    public string Does;
    public string Sends;
}

// External links, each a label and a URL.
internal sealed class GLinks : GuideBlock
{
    /// <summary>
    /// Rows keep insertion order, which is the order the links are listed in the guide.
    /// </summary>
    public readonly List<(string Label, string Url)> Rows = new();
}
