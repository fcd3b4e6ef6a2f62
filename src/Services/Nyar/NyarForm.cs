/*
 * Reads a card's summary lines into a load of field values, then tracks typed edits against that
 * load. Read picks one event kind by checking, in order, for an apocalypse, infestation or horde
 * march action line, an empower line, then units or wave lines, and falls back to Other. Numbers
 * it can read go to Values; rows it cannot read go to Unread. Apply swaps in a new load and drops
 * typed values the new load makes redundant. Set, Get and Changes keep typed values in _cur, in
 * typing order through _order. MarkSaved, Acknowledge and MarkRefused record each row's outcome,
 * and a saved value is folded back into the load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Garrivo.Services.Nyar;

// The event editor's form: values read from a card's description, typed changes on top of them,
// and which rows were saved or refused.
internal sealed class NyarForm
{
    /// <summary>
    /// Matched as a line prefix by find; its presence only adds "region lock" to
    /// DestinationConflicts.
    /// </summary>
    private const string RegionLockLine = "region lock: on";

    // The empower stats, in form order.
    public static readonly string[] StatKeys =
    {
        "physicalPower",
        "spellPower",
        "maxHealth",
        "attackSpeed",
        "moveSpeed",
    };

    // The units form's modifiers, in card order.
    public static readonly string[] ModifierKeys =
    {
        "maxHealth",
        "power",
        "moveSpeed",
        "attackSpeed",
    };

    // Every row of the units form.
    public static readonly string[] UnitsFormKeys =
    {
        "action.units",
        "action.waves",
        "action.intervalSeconds",
        "action.modifiers.level",
        "action.modifiers.levelDelta",
        "action.modifiers.maxHealth",
        "action.modifiers.power",
        "action.modifiers.moveSpeed",
        "action.modifiers.attackSpeed",
    };

    /// <summary>
    /// A head line is a word, a quoted name, enabled or disabled, then "pillar "; group 1 is the
    /// name. A lone line that fails this may instead be a reason line.
    /// </summary>
    private static readonly Regex Head = new(@"^\S+ ""(.*)"" (?:enabled|disabled) pillar ", RegexOptions.Compiled);
    /// <summary>
    /// Group 2, the text after "disabled: ", becomes NotReady on a reason-only load.
    /// </summary>
    private static readonly Regex ReasonLine = new(@"^(\S+) disabled: (.+)$", RegexOptions.Compiled);
    /// <summary>
    /// Takes an integer or a number with up to two decimals at the very end of the line, e.g. ",
    /// march 4.25 m/s" gives "4.25".
    /// </summary>
    private static readonly Regex MarchSpeedRx = new(@", march (\d+(?:\.\d{1,2})?) m/s$", RegexOptions.Compiled);
    /// <summary>
    /// The fanOut part counts either at the start of a spawn line or after a "; " separator.
    /// </summary>
    private static readonly Regex FanOutRx = new(@"(?:^spawn: |; )fanOut \d+ players ", RegexOptions.Compiled);

    /// <summary>
    /// Replaced wholesale by Apply and Clear; MarkSaved, Acknowledge and SideEffects change it in
    /// place.
    /// </summary>
    public NyarFormLoad Load { get; private set; } = new();

    // Current values that differ from the form. Typed and file values and locked rows alike.
    private readonly Dictionary<string, string> _cur = new(StringComparer.Ordinal);
    /// <summary>
    /// Keys of _cur in the order first typed; Set adds a key only when it is absent, and every
    /// removal from _cur is paired with a removal here.
    /// </summary>
    private readonly List<string> _order = new();
    /// <summary>
    /// Rows saved since the last Apply; a later Set or MarkRefused on the row takes it out.
    /// </summary>
    private readonly HashSet<string> _saved = new(StringComparer.Ordinal);
    /// <summary>
    /// Field to refusal message; Refused reads a missing field as "".
    /// </summary>
    private readonly Dictionary<string, string> _refused = new(StringComparer.Ordinal);

    /// <summary>
    /// True for a load with a known kind or a reason-only load; false after Clear or Apply(null).
    /// </summary>
    public bool HaveLoad { get; private set; }

    // The start row of a wave.
    public static string StartKey(int wave)
    {
        // e.g. wave 3 gives "action.waveList.3.start", the shape SetsFor matches to route through
        // the start rule.
        return $"action.waveList.{wave}.start";
    }

    // The three world-scale kinds.
    public static bool IsApocalypseFamily(NyarEventKind k)
    {
        return k == NyarEventKind.Apocalypse
            || k == NyarEventKind.Infestation
            || k == NyarEventKind.HordeMarch;
    }

    // The two kinds with waves.
    public static bool IsSpawnWaves(NyarEventKind k)
    {
        return k == NyarEventKind.WaveList || k == NyarEventKind.Units;
    }

    public static NyarFormLoad Read(IReadOnlyList<string> lines)
    {
        var r = new NyarFormLoad();
        // Null or empty input returns a fresh load with nothing set.
        if (lines == null || lines.Count == 0)
        {
            return r;
        }
        var v = r.Values;

        // A value the parser does not recognise is left editable instead of written back wrong.
        Action<string, string> put = (f, value) =>
        {
            // A null value puts the field in Unread and leaves Values without it, so Loaded reads
            // "" and IsUnread reports it until something is typed.
            if (value == null)
            {
                r.Unread.Add(f);
            }
            else
            {
                v[f] = value;
            }
        };
        // Returns group 1 of the first match, or null for a null line or no match; that null
        // reaches put and marks the row unread.
        static string M(string text, string rx)
        {
            if (text == null)
            {
                return null;
            }
            var m = Regex.Match(text, rx);
            return m.Success ? m.Groups[1].Value : null;
        }
        // First line starting with the prefix, compared ordinally; null when none, so every row
        // read from it becomes unread.
        Func<string, string> find = prefix =>
        {
            foreach (var ln in lines)
            {
                if (ln.StartsWith(prefix, StringComparison.Ordinal))
                {
                    return ln;
                }
            }
            return null;
        };
        // The five spread numbers under one block.
        Action<string, Dictionary<string, string>> putSpread = (block, spread) =>
        {
            // Each key is appended to the block, e.g. "action.spread." + "max"; a null spread
            // marks all five rows unread.
            foreach (var key in new[] { "perKillMin", "perKillMax", "max", "perMinute", "pool" })
            {
                put(block + key, spread != null && spread.TryGetValue(key, out var sv) ? sv : null);
            }
        };

        // A single line that is not a head but matches ReasonLine returns at once with ReasonOnly
        // and NotReady, and with no kind or values.
        if (lines.Count == 1 && !Head.IsMatch(lines[0]))
        {
            var reason = ReasonLine.Match(lines[0]);
            if (reason.Success)
            {
                r.ReasonOnly = true;
                r.NotReady = reason.Groups[2].Value;
                return r;
            }
        }
        // A first line that is not a head leaves the name unread; e.g. an ending " duration 600s"
        // gives "600".
        var head = Head.Match(lines[0]);
        put("name", head.Success ? head.Groups[1].Value : null);
        put("durationSeconds", M(lines[0], @" duration (\d+)s$"));

        // conditions: minPlayers 1, cooldown 15 min, chance 15% — every number is read by label
        // rather than position.
        var conds = find("conditions: ");
        // With no conditions line, M gets null, so all three rows become unread.
        put("conditions.minPlayers", M(conds, @"minPlayers (\d+)"));
        put("conditions.cooldownMinutes", M(conds, @"cooldown (\d+) min"));
        put("conditions.chancePercent", M(conds, @"chance (\d+)%"));

        // These lookups all run up front, but the branches below test them in a fixed order, so
        // the first present kind wins.
        var apocalypse = find("action: apocalypse");
        var infestation = find("action: infestation of the ");
        var march = find("action: horde march of the ");
        var empower = NyarInfoParse.Empower(lines, out var empFactions, out var empStats);
        var waveList = NyarInfoParse.IsWaveList(lines);
        string unitsLine = null;
        foreach (var ln in lines)
        {
            // The units line is the first "action: " line whose next word is a count of waves,
            // e.g. "action: 3 waves every 20s, ..." or "action: 1 wave every 20s, ...".
            if (ln.StartsWith("action: ", StringComparison.Ordinal) && Regex.IsMatch(ln, @"^action: \d+ waves?\b"))
            {
                unitsLine = ln;
                break;
            }
        }
        if (apocalypse != null)
        {
            r.Kind = NyarEventKind.Apocalypse;
            put("action.marchSpeed", M(apocalypse, @", march (\d+(?:\.\d{1,2})?) m/s$"));
            var goal = find("goal: ");
            // e.g. "goal: Old Keep, radius 30, at ..." gives name "Old Keep" and radius "30".
            put("action.goal.name", M(goal, @"^goal: (.+), radius \d+, at "));
            put("action.goal.radius", M(goal, @", radius (\d+), at "));
            var hordes = find("hordes: ");
            put("action.hordes.count", M(hordes, @"^hordes: (\d+),"));
            put("action.hordes.everyMinutes", M(hordes, @", every (\d+) min,"));
            put("action.hordes.size", M(hordes, @", size (\d+) "));
            put("action.roamers.max", M(find("roamers: "), @", max (\d+),"));
            put("action.bosses", Bosses(NyarInfoParse.FinalBosses(lines)));
            r.Pools = NyarInfoParse.Pools(lines, out r.PoolsComplete);
        }
        else if (infestation != null)
        {
            r.Kind = NyarEventKind.Infestation;
            var o = NyarInfoParse.Origins(find("origins: "));
            // The origins array holds count, minNatives, spacing and perOrigin in that order; a
            // line that does not match gives a null array, so all four rows become unread.
            put("action.origins.count", o?[0]);
            put("action.origins.minNatives", o?[1]);
            put("action.origins.minSpacing", o?[2]);
            put("action.origins.perOrigin", o?[3]);
            var h = NyarInfoParse.Hunters(find("hunters: "));
            put("action.hunters", h?[0]);
            put("action.driftRadius", h?[1]);
            // After strips the "spread: " head before parsing; a missing line gives null, which
            // marks all five spread rows unread.
            putSpread("action.spread.", NyarInfoParse.Spread(After(find("spread: "), "spread: ")));
            r.Pools = NyarInfoParse.Pools(lines, out r.PoolsComplete);
        }
        else if (march != null)
        {
            r.Kind = NyarEventKind.HordeMarch;
            var sp = MarchSpeedRx.Match(march);
            put("action.marchSpeed", sp.Success ? sp.Groups[1].Value : null);
            // An unreadable start becomes "" and marks the minimum distance unread; a "point" or
            // "admin" start leaves that row neither set nor unread.
            r.StartKind = NyarInfoParse.Start(find("start: "), out var dist) ?? "";
            if (r.StartKind == "hotspot")
            {
                v["action.start.minDistance"] = dist;
            }
            else if (r.StartKind == "")
            {
                r.Unread.Add("action.start.minDistance");
            }
            // A horde march always has a destination, so this value is set directly, never through
            // put.
            v["action.destination"] = "here";
            var dest = NyarInfoParse.Destination(find("destination: "));
            put("action.destination.name", dest?[0]);
            put("action.destination.radius", dest?[1]);
            putSpread("action.growth.", NyarInfoParse.Spread(After(find("growth: "), "growth: ")));
            var inf = NyarInfoParse.Infest(find("infest: "));
            put("action.infest.hunters", inf?[0]);
            put("action.infest.driftRadius", inf?[1]);
            // The third infest part is the spread text embedded in the infest line, read with the
            // same Spread rule.
            putSpread("action.infest.spread.", NyarInfoParse.Spread(inf?[2]));
            put("action.bosses", Bosses(NyarInfoParse.FinalBosses(lines)));
            r.HordeSize = NyarInfoParse.HordeSize(lines);
            r.Pools = NyarInfoParse.Pools(lines, out r.PoolsComplete);
        }
        else if (empower)
        {
            r.Kind = NyarEventKind.Empower;
            // An empty faction list is treated as unreadable; a stat missing from the card
            // defaults to "1.0" and is never unread.
            put("action.factions", empFactions.Length > 0 ? empFactions : null);
            foreach (var key in StatKeys)
            {
                v["action.stats." + key] = empStats.TryGetValue(key, out var sv) ? sv : "1.0";
            }
        }
        else if (unitsLine != null || waveList)
        {
            // When both shapes are present, a wave list takes precedence over a units line.
            r.Kind = waveList ? NyarEventKind.WaveList : NyarEventKind.Units;
            // Growth means any growth line; in the Units kind it makes every modifier row unread
            // below.
            r.Growth = find("growth: ") != null;
            put("action.radius", M(unitsLine, @", radius (\d+), "));
            r.LocationKind = NyarInfoParse.Location(lines, out var locX, out var locZ);
            if (r.LocationKind == "aroundplayer")
            {
                // e.g. "around a player 20-40 m" gives "aroundplayer 20 40". An "admin" or "point"
                // location gets no value and is not unread.
                v["location"] = $"aroundplayer {locX} {locZ}";
            }
            else if (r.LocationKind == "region")
            {
                v["location"] = "region";
            }
            else if (r.LocationKind == "")
            {
                r.Unread.Add("location");
            }
            var mode = NyarInfoParse.Behaviour(lines);
            put("action.behaviour", string.IsNullOrEmpty(mode) ? null : mode);
            // Both flags are always "true" or "false", never unread.
            v["action.loot"] = NyarInfoParse.SpawnFlag(lines, "loot on") ? "true" : "false";
            v["action.allowTerritory"] = NyarInfoParse.SpawnFlag(lines, "claimed territory allowed") ? "true" : "false";
            var pursuit = NyarInfoParse.Pursuit(lines);
            // e.g. "pursuit: after 180 s" gives "180"; with no pursuit line it is "none".
            v["action.pursuit"] = pursuit > 0 ? Inv(pursuit) : "none";
            put("action.bosses", Bosses(NyarInfoParse.FinalBosses(lines)));
            r.Pools = NyarInfoParse.Pools(lines, out r.PoolsComplete);
            // The march line holds no radius, so with a march the destination radius is always
            // unread.
            var marchLine = find("march: ");
            if (marchLine == null)
            {
                v["action.destination"] = "none";
            }
            else
            {
                v["action.destination"] = "here";
                var mr = NyarInfoParse.March(marchLine);
                put("action.destination.name", mr?[0]);
                put("action.marchSpeed", mr?[1]);
                r.Unread.Add("action.destination.radius");
            }
            // Everything the destination could not hold, named to survive the load.
            var loc = r.LocationKind;
            if (loc == "aroundplayer" || loc == "region")
            {
                r.DestinationConflicts.Add("location");
            }
            if (pursuit > 0)
            {
                r.DestinationConflicts.Add("pursuit");
            }
            if (find(RegionLockLine) != null)
            {
                r.DestinationConflicts.Add("region lock");
            }
            if (find("arena: ") != null)
            {
                r.DestinationConflicts.Add("arena");
            }
            // The break keeps "fan-out" to one entry however many spawn lines carry it.
            foreach (var ln in lines)
            {
                if (FanOutRx.IsMatch(ln))
                {
                    r.DestinationConflicts.Add("fan-out");
                    break;
                }
            }
            if (waveList)
            {
                r.Waves = NyarInfoParse.Waves(lines);
                foreach (var w in r.Waves)
                {
                    // Wave 1 gets no start row; a later wave with AfterSeconds of zero or less
                    // reads as "cleared". Otherwise "after 30 s or when cleared" gives
                    // "afterOrCleared 30".
                    put($"action.waveList.{w.N}.units", w.Units);
                    put($"action.waveList.{w.N}.bosses", Bosses(w.Bosses));
                    if (w.N > 1)
                    {
                        v[StartKey(w.N)] = w.AfterSeconds <= 0
                            ? "cleared"
                            : $"{(w.WhenCleared ? "afterOrCleared" : "after")} {w.AfterSeconds}";
                    }
                }
            }
            else
            {
                // e.g. "action: 3 waves every 20s, ..." gives waves "3" and interval "20".
                put("action.waves", M(unitsLine, @"^action: (\d+) waves? every "));
                put("action.intervalSeconds", M(unitsLine, @" every (\d+)s, "));
                var u = NyarInfoParse.UnitsFormUnits(lines);
                // UnitsFormUnits returns "" with no action line and null for an unknown shape, and
                // both are treated as unread.
                put("action.units", string.IsNullOrEmpty(u) ? null : u);
                if (r.Growth)
                {
                    foreach (var key in UnitsFormKeys)
                    {
                        if (key.StartsWith("action.modifiers.", StringComparison.Ordinal))
                        {
                            r.Unread.Add(key);
                        }
                    }
                }
                else
                {
                    var mods = NyarInfoParse.Modifiers(lines);
                    // A modifier missing from the spawn lines reads as "none" rather than unread.
                    v["action.modifiers.level"] = mods.TryGetValue("level", out var mv) ? mv : "none";
                    v["action.modifiers.levelDelta"] = mods.TryGetValue("levelDelta", out var mvd) ? mvd : "none";
                    foreach (var key in ModifierKeys)
                    {
                        v["action.modifiers." + key] = mods.TryGetValue(key, out var mvk) ? mvk : "none";
                    }
                }
            }
        }
        else
        {
            // Other carries no action rows, only the name, duration and conditions read above.
            r.Kind = NyarEventKind.Other;
        }
        return r;
    }

    // The bosses form's value when the load has one, "none" when the card reads none, null when not
    // even the card knows.
    private static string Bosses(string setForm)
    {
        // e.g. "CHAR_x:2" is kept as it is, "" becomes "none", and null, which comes from an
        // unparsed boss item, marks the row unread.
        return setForm == null ? null : (setForm.Length > 0 ? setForm : "none");
    }

    // Text after the head this form reads; null for a line that is not the one.
    private static string After(string line, string head)
    {
        // The line is expected to start with head; each caller passes a line that find matched on
        // that same prefix.
        return line == null ? null : line.Substring(head.Length);
    }

    // Takes a new load. A load that only carries a reason keeps the current one and takes its reason.
    public void Apply(NyarFormLoad load)
    {
        // A reason-only load arriving over a load of known kind only updates NotReady; typed
        // values stay, while the saved and refused marks clear.
        if (load != null && load.ReasonOnly && Load.Kind != NyarEventKind.Unset)
        {
            Load.NotReady = load.NotReady;
            _saved.Clear();
            _refused.Clear();
            return;
        }
        var old = Load;
        Load = load ?? new NyarFormLoad();
        HaveLoad = load != null && (load.Kind != NyarEventKind.Unset || load.ReasonOnly);
        // Typed values the new load already holds, or that still match a readable old value, are dropped.
        foreach (var f in new List<string>(_cur.Keys))
        {
            // A value missing from either load compares as "".
            var was = old.Values.TryGetValue(f, out var wasValue) ? wasValue : "";
            var now = Load.Values.TryGetValue(f, out var nowValue) ? nowValue : "";
            // e.g. "" typed on a row the old load could not read matches was ""; if the new load
            // reads that row, the typed value is dropped.
            if (_cur[f] == now || (_cur[f] == was && !Load.Unread.Contains(f)))
            {
                _cur.Remove(f);
                _order.Remove(f);
            }
            else if (Load.Kind == NyarEventKind.WaveList && Array.IndexOf(UnitsFormKeys, f) >= 0)
            {
                // A wave list has no units-form rows.
                _cur.Remove(f);
                _order.Remove(f);
            }
        }
        _saved.Clear();
        _refused.Clear();
    }

    // Back to a load with nothing in it.
    public void Clear()
    {
        // Unlike Apply, this also drops every typed value.
        Load = new NyarFormLoad();
        HaveLoad = false;
        _cur.Clear();
        _order.Clear();
        _saved.Clear();
        _refused.Clear();
    }

    // What the form shows and the run uses before anything is typed.
    public string Loaded(string field)
    {
        return Load.Values.TryGetValue(field, out var v) ? v : "";
    }

    // A row the load could not read and nothing has been typed for.
    public bool IsUnread(string field)
    {
        // Typing anything, even "", takes a row out of the unread state.
        return Load.Unread.Contains(field) && !_cur.ContainsKey(field);
    }

    public string Get(string field)
    {
        // A typed value wins over the loaded one; a field with neither reads "".
        return _cur.TryGetValue(field, out var v) ? v : Loaded(field);
    }

    public void Set(string field, string value)
    {
        // Null is stored as "", and any edit clears the row's saved and refused marks.
        value ??= "";
        _saved.Remove(field);
        _refused.Remove(field);
        // Typing the loaded value back drops the edit, except on an unread row, where the value
        // stays so the row stops being unread.
        if (value == Loaded(field) && !Load.Unread.Contains(field))
        {
            _cur.Remove(field);
            _order.Remove(field);
        }
        else
        {
            if (!_cur.ContainsKey(field))
            {
                _order.Add(field);
            }
            _cur[field] = value;
        }
    }

    // The card fields written for one row: a wave's start goes through its start rule, every other
    // row is the one field it names.
    public static List<KeyValuePair<string, string>> SetsFor(string field, string value)
    {
        // Any row other than a wave start maps to itself with the value unchanged.
        var m = Regex.Match(field, @"^action\.waveList\.(\d+)\.start$");
        if (!m.Success)
        {
            return new List<KeyValuePair<string, string>>
            {
                new(field, value),
            };
        }
        int w = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
        // e.g. "afterOrCleared 30" gives rule "afterOrCleared" and 30; "cleared", or a second word
        // with a sign or non-digits, gives 0, since NumberStyles.None allows digits only.
        var p = (value ?? "").Split(' ');
        return NyarFieldRules.StartRuleSets(w, p[0], p.Length > 1 && int.TryParse(p[1], NumberStyles.None, CultureInfo.InvariantCulture, out var q) ? q : 0);
    }

    // Null when a wave's start value is valid, else the reason it is not.
    public static string CheckStart(string value)
    {
        var q = (value ?? "").Split(' ');
        // Only a bare "cleared" passes here; "cleared 5" falls through to the prompt message.
        if (q[0] == "cleared" && q.Length == 1)
        {
            return null;
        }
        if ((q[0] == "after" || q[0] == "afterOrCleared") && q.Length == 2)
        {
            // The seconds word goes to the field rules, with "none" checked as an empty value;
            // "after" alone or "" gets the prompt.
            return NyarFieldRules.CheckValue(NyarFieldRules.Spec("action.waveList.N.afterSeconds", false),
                q[1] == "none" ? "" : q[1]);
        }
        return "Pick when this wave starts.";
    }

    public bool IsChanged(string field)
    {
        // Whitespace-only typed values stay in _cur but do not count as changes.
        return _cur.TryGetValue(field, out var v) && v.Trim().Length > 0 && v != Loaded(field);
    }

    public bool IsSaved(string field)
    {
        return _saved.Contains(field);
    }

    public string Refused(string field)
    {
        return _refused.TryGetValue(field, out var v) ? v : "";
    }

    // The changes, in the order they were typed, as the record's raw words.
    public List<KeyValuePair<string, string>> Changes(Func<string, bool> include = null)
    {
        var r = new List<KeyValuePair<string, string>>();
        // Order follows when each row was first typed; retyping a row does not move it.
        foreach (var f in _order)
        {
            if (IsChanged(f) && (include == null || include(f)))
            {
                r.Add(new KeyValuePair<string, string>(f, _cur[f]));
            }
        }
        return r;
    }

    public int ChangeCount(Func<string, bool> include = null)
    {
        // Builds the whole list on each call just to count it.
        return Changes(include).Count;
    }

    private static string Inv(int n)
    {
        return n.ToString(CultureInfo.InvariantCulture);
    }

    // A row's typed value was written: it becomes the loaded value.
    public void MarkSaved(string field)
    {
        // Only a typed value is folded into the load, yet the row is marked saved either way.
        if (_cur.TryGetValue(field, out var v))
        {
            Load.Values[field] = v;
            Load.Unread.Remove(field);
            _cur.Remove(field);
            _order.Remove(field);
            SideEffects(field, v);
        }
        _refused.Remove(field);
        _saved.Add(field);
    }

    // A value the card now holds for a row, typed here or not.
    public void Acknowledge(string field, string value)
    {
        value ??= "";
        // The card's value goes into the load even when a different typed value remains; only a
        // matching typed value is dropped.
        Load.Values[field] = value;
        Load.Unread.Remove(field);
        if (_cur.TryGetValue(field, out var o) && o == value)
        {
            _cur.Remove(field);
            _order.Remove(field);
        }
        SideEffects(field, value);
    }

    // What one saved value says for the rest of the form: no destination drops its name, radius and
    // march speed; a start here drops the minimum distance; a minimum distance makes the start a hotspot.
    private void SideEffects(string field, string value)
    {
        // Called after the load's value is updated. Removing these rows from both Values and
        // Unread makes them read "" without showing as unread.
        if (field == "action.destination" && value == "none")
        {
            foreach (var key in new[] { "action.destination.name", "action.destination.radius", "action.marchSpeed" })
            {
                Load.Values.Remove(key);
                Load.Unread.Remove(key);
            }
        }
        else if (field == "action.start" && value == "here")
        {
            Load.StartKind = "point";
            Load.Values.Remove("action.start.minDistance");
            Load.Unread.Remove("action.start.minDistance");
        }
        else if (field == "action.start.minDistance")
        {
            // Any minimum distance makes the start a hotspot, whatever its value.
            Load.StartKind = "hotspot";
        }
    }

    public void MarkRefused(string field, string message)
    {
        _saved.Remove(field);
        // A null message is stored as "", which Refused cannot tell apart from no refusal.
        _refused[field] = message ?? "";
    }

    public void Undo(Func<string, bool> include = null)
    {
        // Iterates over a copy of the keys because removing from a Dictionary while enumerating it
        // throws; saved marks are left as they are.
        foreach (var f in new List<string>(_cur.Keys))
        {
            if (include == null || include(f))
            {
                _cur.Remove(f);
                _order.Remove(f);
                _refused.Remove(f);
            }
        }
    }
}
