namespace Garrivo.Services.Guides;

/// <summary>
/// Fluent construction of a <see cref="Guide"/>. Section bodies go through the slim <see cref="Blocks"/> view so a
/// section can only hold the supported block types. Command rows carry the guide's first manifest mod unless a
/// group names its own mod (<see cref="Blocks.Commands(string, string, System.Action{Cmds})"/>) or switches it
/// with <see cref="Cmds.Mod(string)"/>.
/// </summary>
internal sealed class GuideBuilder
{
    private readonly Guide _guide;

    public GuideBuilder(string id, string title, string purpose, string checkedAgainst, GuideKind kind,
        params string[] manifestMods)
    {
        // A null manifestMods list becomes an empty array, so the Length check in Section never
        // meets null.
        _guide = new Guide
        {
            Id = id, Title = title, Purpose = purpose, CheckedAgainst = checkedAgainst, Kind = kind,
            ManifestMods = manifestMods ?? System.Array.Empty<string>()
        };
    }

    /// <summary>
    /// The title comes from GuideSchema for this key.
    /// </summary>
    public GuideBuilder Section(string key, bool open, System.Action<Blocks> fill) =>
        Section(key, GuideSchema.DefaultTitle(key), open, fill);

    /// <summary>A titled section whose commands carry the guide's own mod.</summary>
    public GuideBuilder Section(string key, string title, bool open, System.Action<Blocks> fill)
    {
        var s = new GuideSection { Key = key, Title = title, Open = open };
        // Blocks default to the first manifest mod, or null when the guide has none. A null fill
        // still adds an empty section.
        fill?.Invoke(new Blocks(s.Blocks, _guide.ManifestMods.Length > 0 ? _guide.ManifestMods[0] : null));
        _guide.Sections.Add(s);
        return this;
    }

    /// <summary>Shared wording for a guide's Defaults section, optionally extended with the page's own sentence.</summary>
    public GuideBuilder DefaultsNote(string extra = null) => Section("defaults", false, b =>
        b.P("Numbers on this page are the mod's defaults. Your server's admin can change them, so the values you see " +
            "in game may differ." + (extra != null ? " " + extra : "")));

    /// <summary>
    /// This returns the live instance, not a copy. Builder calls made after Build still change the
    /// returned guide.
    /// </summary>
    public Guide Build() => _guide;

    /// <summary>The slim block view handed to a section's fill: the supported block methods and nothing else.</summary>
    internal sealed class Blocks
    {
        private readonly System.Collections.Generic.List<GuideBlock> _list;
        private readonly string _mod;

        internal Blocks(System.Collections.Generic.List<GuideBlock> list, string mod)
        {
            _list = list;
            _mod = mod;
        }

        public Blocks P(string text)
        {
            _list.Add(new GPara { Text = text });
            return this;
        }

        public Blocks Bullets(params string[] items)
        {
            _list.Add(new GBullets { Items = items });
            return this;
        }

        public Blocks Steps(params string[] items)
        {
            _list.Add(new GSteps { Items = items });
            return this;
        }

        public Blocks Callout(CalloutKind kind, string text)
        {
            _list.Add(new GCallout { Kind = kind, Text = text });
            return this;
        }

        public Blocks Detail(string title, System.Action<Blocks> fill)
        {
            var d = new GDetail { Title = title };
            // Nested detail blocks inherit this view's mod. A mod named on an enclosing Commands
            // group does not carry into the detail.
            fill?.Invoke(new Blocks(d.Blocks, _mod));
            _list.Add(d);
            return this;
        }

        public Blocks Commands(string title, System.Action<Cmds> fill) => Commands(title, _mod, fill);

        /// <summary>A group whose commands carry their own mod, for a subject that spans several mods.</summary>
        public Blocks Commands(string title, string mod, System.Action<Cmds> fill)
        {
            var c = new GCommands { Title = title };
            // The explicit mod overrides the section default for this group only. It may be null.
            fill?.Invoke(new Cmds(c.Rows, mod));
            _list.Add(c);
            return this;
        }

        public Blocks Settings(string title, string file, System.Action<Sets> fill)
        {
            var s = new GSettings { Title = title, File = file };
            fill?.Invoke(new Sets(s.Rows));
            _list.Add(s);
            return this;
        }

        public Blocks Links(params (string App, string Url)[] rows)
        {
            var l = new GLinks();
            // The rows are copied into the block. A null array throws here rather than adding an
            // empty block.
            l.Rows.AddRange(rows);
            _list.Add(l);
            return this;
        }

        public Blocks Tabs(System.Action<TabRows> fill)
        {
            var t = new GTabMap();
            fill?.Invoke(new TabRows(t.Rows));
            _list.Add(t);
            return this;
        }
    }

    internal sealed class Cmds
    {
        private readonly System.Collections.Generic.List<GuideCommand> _rows;
        /// <summary>
        /// Mutable so that Mod() changes only the rows added after it. Rows already added keep the
        /// mod they were created with.
        /// </summary>
        private string _mod;

        internal Cmds(System.Collections.Generic.List<GuideCommand> rows, string mod)
        {
            _rows = rows;
            _mod = mod;
        }

        /// <summary>Set the mod the following rows belong to, for a group that spans several.</summary>
        public Cmds Mod(string mod)
        {
            _mod = mod;
            return this;
        }

        public Cmds Player(string key, string syntax, string desc) => Add(key, syntax, desc, CmdScope.Player);

        public Cmds Admin(string key, string syntax, string desc) => Add(key, syntax, desc, CmdScope.Admin);

        public Cmds Destructive()
        {
            // Destructive, Also and Override all modify the most recent row in this group.
            Last().Destructive = true;
            return this;
        }

        public Cmds Also(string aliases)
        {
            Last().Aliases = aliases;
            return this;
        }

        /// <summary>Mark the last row's syntax as deliberately overridden, with a stated reason.</summary>
        public Cmds Override(string reason)
        {
            Last().SyntaxOverride = reason;
            return this;
        }

        /// <summary>
        /// A modifier called before any Player or Admin row throws. A modifier never reaches a row
        /// in another group.
        /// </summary>
        private GuideCommand Last() => _rows.Count > 0 ? _rows[^1] : throw new System.InvalidOperationException("no command row to modify");

        private Cmds Add(string key, string syntax, string desc, CmdScope scope)
        {
            _rows.Add(new GuideCommand { Mod = _mod, Key = key, Syntax = syntax, Desc = desc, Scope = scope });
            return this;
        }
    }

    internal sealed class Sets
    {
        private readonly System.Collections.Generic.List<GuideSetting> _rows;

        internal Sets(System.Collections.Generic.List<GuideSetting> rows) => _rows = rows;

        /// <param name="applies">Supply only when it differs from the block's header, e.g. "Banned players only".</param>
        public Sets Row(string section, string key, string def, string meaning, string applies = null)
        {
            _rows.Add(new GuideSetting { Section = section, Key = key, Default = def, Meaning = meaning, Applies = applies });
            return this;
        }
    }

    internal sealed class TabRows
    {
        private readonly System.Collections.Generic.List<GuideTab> _rows;

        internal TabRows(System.Collections.Generic.List<GuideTab> rows) => _rows = rows;

        public TabRows Row(string tab, string does, string sends = null)
        {
            _rows.Add(new GuideTab { Tab = tab, Does = does, Sends = sends });
            return this;
        }
    }
}
