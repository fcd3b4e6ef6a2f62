using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Garrivo.Services.Nyar;

/// Parses the plugin's .info summary lines, best-effort, for display on the detail pages. Every parse
/// returns null or empty when the line doesn't match, which reads as render-what-we-know rather than
/// an error. Compiled regexes, cultures passed explicitly.
internal static class NyarInfoParse
{
    // One shape rule, used by several parses: an integer or one-decimal number, optional minus.
    private const string C = @"-?\d+(?:\.\d)?";

    private static readonly Regex WaveOne =
        new Regex(@"^wave (\d+): (\d+) units \((.*)\), (.+)$", RegexOptions.Compiled);
    private static readonly Regex WaveBelow =
        new Regex(@"^wave (\d+): (\d+) units, (.+), units below$", RegexOptions.Compiled);
    private static readonly Regex PoolHead =
        new Regex(@"^pools: ([a-z0-9-]{1,24}) \((\d+) units?\): (.*)$", RegexOptions.Compiled);
    private static readonly Regex FixedEntry =
        new Regex(@"^(CHAR_[A-Za-z0-9_]+) ×(\d+)(.*)$", RegexOptions.Compiled);
    // A units-form entry: "<count> <CHAR name>".
    private static readonly Regex UnitsFormEntry =
        new Regex(@"^(\d+) (CHAR_[A-Za-z0-9_]+)$", RegexOptions.Compiled);
    private static readonly Regex PoolEntry =
        new Regex(@"^(\d+) from ([a-z0-9-]{1,24})(.*)$", RegexOptions.Compiled);
    private static readonly Regex FixedBoss =
        new Regex(@"^(CHAR_[A-Za-z0-9_]+) x(\d+)$", RegexOptions.Compiled);
    private static readonly Regex RollBoss =
        new Regex(@"^(\d+)-(\d+) bosses from ([a-z0-9-]{1,24})$", RegexOptions.Compiled);
    private static readonly Regex SpreadRx =
        new Regex(@"^\+(\d)(?:-(\d))? per kill(?: from ([a-z0-9-]{1,24}))?, max (\d+), (\d+) per minute$",
                  RegexOptions.Compiled);
    private static readonly Regex OriginsRx =
        new Regex(@"^origins: (\d+), at least (\d+) natives each, (\d+) m apart, (\d+) units each$",
                  RegexOptions.Compiled);
    private static readonly Regex HuntersRx =
        new Regex(@"^hunters: (\d+) %, drift radius (\d+) m$", RegexOptions.Compiled);
    private static readonly Regex InfestRx =
        new Regex(@"^infest: hunters (\d+) %, drift radius (\d+) m, spread (.+)$", RegexOptions.Compiled);
    private static readonly Regex StartPointRx =
        new Regex(@"^start: at (?:(the starting admin)|" + C + @" " + C + @"(?: height " + C + @")?)$",
                  RegexOptions.Compiled);
    private static readonly Regex StartHotspotRx =
        new Regex(@"^start: the natives' hotspot nearest the destination, at least (\d+) m away$",
                  RegexOptions.Compiled);
    private static readonly Regex DestinationRx =
        new Regex(@"^destination: (.+), radius (\d+), at (?:the starting admin|" + C + @" " + C +
                  @"(?: height " + C + @")?)$", RegexOptions.Compiled);
    private static readonly Regex MarchRx =
        new Regex(@"^march: from (?:the starting admin|\(" + C + @", " + C +
                  @"\)) to (.+) \((?:the starting admin|" + C + ", " + C +
                  @")\) at (\d+(?:\.\d{1,2})?) m/s$", RegexOptions.Compiled);
    private static readonly Regex HordeOfRx = new Regex(@"^horde of (\d+): ", RegexOptions.Compiled);

    /// "+1 per kill, max 8, 2 per minute" → perKillMin perKillMax max perMinute pool. "none" for an
    /// empty pool; perKillMin == perKillMax for the one-figure form.
    public static Dictionary<string, string> Spread(string text)
    {
        var m = SpreadRx.Match(text ?? "");
        if (!m.Success) return null;
        string lo = m.Groups[1].Value, hi = m.Groups[2].Success ? m.Groups[2].Value : lo;
        return new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["perKillMin"] = lo, ["perKillMax"] = hi,
            ["max"] = m.Groups[4].Value, ["perMinute"] = m.Groups[5].Value,
            ["pool"] = m.Groups[3].Success ? m.Groups[3].Value : "none",
        };
    }

    /// "origins: 3, at least 2 natives each, 40 m apart, 6 units each" → [origins, perOrigin, distance,
    /// eachGroup].
    public static string[] Origins(string line)
    {
        var m = OriginsRx.Match(line ?? "");
        return m.Success ? new[] { m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value,
                                   m.Groups[4].Value } : null;
    }

    /// "hunters: 100 %, drift radius 120 m" → [share, drift].
    public static string[] Hunters(string line)
    {
        var m = HuntersRx.Match(line ?? "");
        return m.Success ? new[] { m.Groups[1].Value, m.Groups[2].Value } : null;
    }

    /// "infest: hunters 100 %, drift radius 120 m, spread +1 per kill, max 12, 12 per minute" →
    /// [share, drift, spread text]; the spread text reads with Spread.
    public static string[] Infest(string line)
    {
        var m = InfestRx.Match(line ?? "");
        return m.Success ? new[] { m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value } : null;
    }

    /// "start: at the starting admin" → admin; "start: at X Y" → point; the hotspot start form carries
    /// its configured minimum distance.
    public static string Start(string line, out string minDistance)
    {
        minDistance = null;
        // The hotspot form is tested first, since it also starts with "start: ".
        var h = StartHotspotRx.Match(line ?? "");
        if (h.Success) { minDistance = h.Groups[1].Value; return "hotspot"; }
        var m = StartPointRx.Match(line ?? "");
        if (!m.Success) return null;
        // Group 1 only captures the admin phrase, so a coordinate match reads as "point".
        return !m.Groups[1].Success ? "point" : "admin";
    }

    /// "destination: near Blackquarry Monastery, radius 25, at the starting admin" → [name, radius].
    public static string[] Destination(string line)
    {
        var m = DestinationRx.Match(line ?? "");
        return m.Success ? new[] { m.Groups[1].Value, m.Groups[2].Value } : null;
    }

    /// "march: from (-250, 250) to near Blackquarry Monastery (-100, 170) at 4 m/s" or
    /// "... from the starting admin to near Blackquarry Monastery (the starting admin) at 4 m/s"
    /// → [destination, speed].
    public static string[] March(string line)
    {
        var m = MarchRx.Match(line ?? "");
        return m.Success ? new[] { m.Groups[1].Value, m.Groups[2].Value } : null;
    }

    /// <summary>
    /// The first "horde of N: " line gives the size; 0 when none matches.
    /// </summary>
    public static int HordeSize(IReadOnlyList<string> lines)
    {
        foreach (string ln in lines)
        {
            var m = HordeOfRx.Match(ln);
            if (m.Success) return Int(m.Groups[1].Value);
        }
        return 0;
    }

    public static bool IsWaveList(IReadOnlyList<string> lines)
    {
        foreach (string ln in lines)
            if (WaveOne.IsMatch(ln) || WaveBelow.IsMatch(ln)) return true;
        return false;
    }

    /// "action: spawn units for units waves every 25s, units 1 CHAR_Bandit_Thug, 25 from marauders, unit
    /// lifetime 300s" → "CHAR_Bandit_Thug:1,pool:marauders:25" — the action-line shape of a units-form
    /// event; "" when there is no action line, null when the line has an unrecognised shape (the
    /// same degrade-not-fail rule as the wave lines).
    public static string UnitsFormUnits(IReadOnlyList<string> lines)
    {
        foreach (string ln in lines)
        {
            if (!ln.StartsWith("action: ", StringComparison.Ordinal) || !Regex.IsMatch(ln, " waves? every "))
                continue;
            string rest;
            // In the "units below" form the entries sit on separate "units: " lines, which are
            // joined with ", " so they split like the inline form.
            if (ln.EndsWith(", units below", StringComparison.Ordinal))
                rest = Joined(lines, "units: ");
            else
            {
                // The eight characters of ", units " are skipped, so rest starts at the first unit
                // entry; a trailing unit lifetime is removed before splitting.
                int at = ln.IndexOf(", units ", StringComparison.Ordinal);
                if (at < 0) return null;
                rest = ln.Substring(at + 8);
                rest = Regex.Replace(rest, ", unit lifetime \\d+s$", "");
            }
            // Builds the same "CHAR:count" and "pool:name:count" item shape as Waves, so one
            // reader handles both forms; for example "25 from marauders" becomes
            // "pool:marauders:25".
            var parts = new List<string>();
            foreach (string item in Split(rest))
            {
                var fm = UnitsFormEntry.Match(item);
                if (fm.Success) { parts.Add(fm.Groups[2].Value + ":" + fm.Groups[1].Value); continue; }
                var pm = PoolEntry.Match(item);
                // A pool entry with any trailing text is not accepted here, so the whole result
                // becomes null rather than dropping that part.
                if (pm.Success && pm.Groups[3].Value.Length == 0) { parts.Add("pool:" + pm.Groups[2].Value + ":" + pm.Groups[1].Value); continue; }
                return null;
            }
            // An action line with no entries gives null, not "", so "" only ever means that no
            // action line was found.
            return parts.Count == 0 ? null : string.Join(",", parts);
        }
        return "";
    }

    /// The wave summary lines → one entry per wave; lines that aren't wave lines are skipped. Units are
    /// "CHAR:count" / "pool:name:count" items comma-joined, null when an entry doesn't parse; a trailing
    /// text after an entry marks the wave as having extras. Bosses come from the wave's own
    /// "wave N adds:" lines.
    public static List<NyarWaveInfo> Waves(IReadOnlyList<string> lines)
    {
        var result = new List<NyarWaveInfo>();
        foreach (string ln in lines)
        {
            var m = WaveOne.Match(ln);
            NyarWaveInfo w;
            string rest;
            if (m.Success)
            {
                w = new NyarWaveInfo { N = Int(m.Groups[1].Value), Total = Int(m.Groups[2].Value) };
                rest = m.Groups[3].Value;
                SetRule(w, m.Groups[4].Value);
            }
            else
            {
                var b = WaveBelow.Match(ln);
                if (!b.Success) continue;
                w = new NyarWaveInfo { N = Int(b.Groups[1].Value), Total = Int(b.Groups[2].Value) };
                SetRule(w, b.Groups[3].Value);
                // The "units below" form lists this wave's entries on "wave N units: " lines,
                // which are collected from the whole line list.
                rest = Joined(lines, "wave " + w.N + " units: ");
            }
            var items = new List<string>();
            // Units ends up null when the entry text is empty or when any part matches neither
            // entry shape; otherwise it holds the comma-joined items.
            bool allParsed = rest.Length > 0;
            foreach (string part in Split(rest))
            {
                var fm = FixedEntry.Match(part);
                // A fixed entry "CHAR_X ×3" becomes "CHAR_X:3"; any text after the count sets
                // HasExtras without dropping the item.
                if (fm.Success) { items.Add(fm.Groups[1].Value + ":" + fm.Groups[2].Value);
                    if (fm.Groups[3].Value.Length > 0) w.HasExtras = true; continue; }
                var pm = PoolEntry.Match(part);
                if (pm.Success) { items.Add("pool:" + pm.Groups[2].Value + ":" + pm.Groups[1].Value);
                    if (pm.Groups[3].Value.Length > 0) w.HasExtras = true; continue; }
                allParsed = false;
            }
            w.Units = allParsed ? string.Join(",", items) : null;
            w.Bosses = WaveBosses(lines, w.N);
            result.Add(w);
        }
        return result;
    }

    private static void SetRule(NyarWaveInfo w, string rule)
    {
        w.Rule = rule.Trim();
        // "after 60 s or when cleared" sets AfterSeconds to 60 and WhenCleared to true; any other
        // rule except exactly "when cleared" leaves both at their defaults.
        var ar = Regex.Match(w.Rule, @"^after (\d+) s( or when cleared)?$");
        if (ar.Success) { w.AfterSeconds = Int(ar.Groups[1].Value); w.WhenCleared = ar.Groups[2].Success; }
        else w.WhenCleared = w.Rule == "when cleared";
    }

    /// The bosses wave N adds, from its own "wave N adds:" lines only — "" when there are none.
    public static string WaveBosses(IReadOnlyList<string> lines, int n)
    {
        string h = Joined(lines, "wave " + n + " adds: ");
        return h.Length > 0 ? BossItems(h) : "";
    }

    /// The bosses of the first non-empty "final wave adds:", "last horde adds:" or "horde adds:"
    /// lines, as boss items; "" when there is none.
    public static string FinalBosses(IReadOnlyList<string> lines)
    {
        // These heads are tried in this order, and the first one with text wins, so a "final wave
        // adds:" line hides any "horde adds:" lines.
        foreach (string head in new[] { "final wave adds: ", "last horde adds: ", "horde adds: " })
        {
            string h = Joined(lines, head);
            if (h.Length > 0) return BossItems(h);
        }
        return "";
    }

    // "CHAR_x x2" → "CHAR_x:2"; "1-2 bosses from pool" → "pool:pool:1-2"; null on any other item.
    private static string BossItems(string items)
    {
        var result = new List<string>();
        foreach (string item in Split(items))
        {
            var fm = FixedBoss.Match(item);
            if (fm.Success) { result.Add(fm.Groups[1].Value + ":" + fm.Groups[2].Value); continue; }
            var rm = RollBoss.Match(item);
            // "1-2 bosses from elite" becomes "pool:elite:1-2"; one unrecognised item makes the
            // whole list null, not partial.
            if (rm.Success) { result.Add("pool:" + rm.Groups[3].Value + ":" + rm.Groups[1].Value + "-" + rm.Groups[2].Value); continue; }
            return null;
        }
        return string.Join(",", result);
    }

    /// The "pools:" lines → pool name and its unit names, in order of appearance; complete is false when
    /// a unit name isn't valid or a pool's unit count differs from the declared one.
    public static List<KeyValuePair<string, List<string>>> Pools(IReadOnlyList<string> lines, out bool complete)
    {
        complete = true;
        var pairs = new List<KeyValuePair<string, List<string>>>();
        var declared = new Dictionary<string, int>(StringComparer.Ordinal);
        foreach (string ln in lines)
        {
            var head = PoolHead.Match(ln);
            if (!head.Success) continue;
            string name = head.Groups[1].Value;
            // A pool head repeated under the same name appends to the existing list, keeping the
            // first appearance's position in the result.
            var names = pairs.Find(kv => kv.Key == name).Value;
            if (names == null) pairs.Add(new KeyValuePair<string, List<string>>(name, names = new List<string>()));
            // Only the last head's count is kept for a name, so a repeated pool is checked against
            // that count and the names collected from all its heads.
            declared[name] = Int(head.Groups[2].Value);
            foreach (string u in Split(head.Groups[3].Value))
            {
                if (NyarFieldRules.IsUnitName(u)) names.Add(u);
                else complete = false;
            }
        }
        // A count mismatch marks the result incomplete but still returns every pool and name that
        // was read.
        foreach (var kv in pairs)
            if (kv.Value.Count != declared[kv.Key]) complete = false;
        return pairs;
    }

    /// "pursuit: after 180 s ..." → 180; 0 when there is no pursuit line.
    public static int Pursuit(IReadOnlyList<string> lines)
    {
        foreach (string ln in lines)
        {
            var m = Regex.Match(ln, @"^pursuit: after (\d+) s");
            if (m.Success) return Int(m.Groups[1].Value);
        }
        return 0;
    }

    /// Where the natives appear: "region" (scope regions), "aroundplayer" (+ the near and
    /// far distances), "admin" (the starting admin), "point" (explicit coordinates), "" (unknown — the
    /// action line is missing or a shape we don't know).
    public static string Location(IReadOnlyList<string> lines, out int near, out int far)
    {
        near = far = 0;
        foreach (string ln in lines)
        {
            // The dedicated location line is checked before the action line, so it wins if both
            // appear.
            if (ln == "location: anywhere in the scope regions") return "region";
            // Empower action lines are skipped because they also start with "action: " but
            // describe no spawn location.
            if (!ln.StartsWith("action: ", StringComparison.Ordinal) || ln.StartsWith("action: empower", StringComparison.Ordinal)) continue;
            // The match must end at a comma or the end of the line, so "around a player 10-40 m"
            // is not taken from a longer number.
            var ar = Regex.Match(ln, @", around a player (\d+)-(\d+) m(,|$)");
            if (ar.Success) { near = Int(ar.Groups[1].Value); far = Int(ar.Groups[2].Value); return "aroundplayer"; }
            if (ln.Contains(", in the scope regions")) return "region";
            if (ln.Contains(", at the admin")) return "admin";
            // Checked last because the admin and region forms are fixed phrases and must not be
            // read as coordinates.
            if (Regex.IsMatch(ln, @", at " + C + @" " + C)) return "point";
        }
        return "";
    }

    /// The wave behaviour: "none" (a spawn action without a hunt setting), "hunt N" (each unit hunts
    /// within N m), "regionhunt" (hunts the nearest player); "" when it can't be read.
    public static string Behaviour(IReadOnlyList<string> lines)
    {
        bool any = false;
        foreach (string ln in lines)
        {
            if (ln.StartsWith("behaviour: hunts the nearest player", StringComparison.Ordinal)) return "regionhunt";
            if (ln.StartsWith("spawn: ", StringComparison.Ordinal))
            {
                // The hunt setting must be its own "; "-separated part, at the start of the spawn
                // text or after "; ".
                var h = Regex.Match(ln, @"(?:^spawn: |; )hunt (\d+) m(;|$)");
                if (h.Success) return "hunt " + h.Groups[1].Value;
            }
            // Any non-empower action shows a spawn exists, so "none" means spawning without a hunt
            // setting, distinct from "" for nothing readable.
            if (ln.StartsWith("action: ", StringComparison.Ordinal) && !ln.StartsWith("action: empower", StringComparison.Ordinal)) any = true;
        }
        return any ? "none" : "";
    }

    /// SpawnFlag("CanFly") / SpawnFlag("Roam") — true when the flag is one of the "; "-separated parts
    /// of a spawn line.
    public static bool SpawnFlag(IReadOnlyList<string> lines, string flag)
    {
        foreach (string ln in lines)
        {
            if (!ln.StartsWith("spawn: ", StringComparison.Ordinal)) continue;
            foreach (string p in ln.Substring(7).Split(new[] { "; " }, StringSplitOptions.None))
                if (p == flag) return true;
        }
        return false;
    }

    /// Spawn modifiers: "spawn: modifiers level +1, power x1.15"; numeric ones only. Absent key = the
    /// event doesn't set it.
    public static Dictionary<string, string> Modifiers(IReadOnlyList<string> lines)
    {
        var result = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (string ln in lines)
        {
            if (!ln.StartsWith("spawn: ", StringComparison.Ordinal)) continue;
            foreach (string part in ln.Substring(7).Split(new[] { "; " }, StringSplitOptions.None))
            {
                if (!part.StartsWith("modifiers ", StringComparison.Ordinal)) continue;
                foreach (string item in part.Substring(10).Split(new[] { ", " }, StringSplitOptions.None))
                {
                    // Repeated keys keep the last value seen, across all spawn lines.
                    var m = Regex.Match(item, @"^(level|levelDelta) ([+-]?\d+)$");
                    if (m.Success) { result[m.Groups[1].Value] = m.Groups[2].Value; continue; }
                    m = Regex.Match(item, @"^(maxHealth|power|moveSpeed|attackSpeed) x(\d+(?:\.\d{1,2})?)$");
                    if (m.Success) result[m.Groups[1].Value] = m.Groups[2].Value;
                }
            }
        }
        return result;
    }

    /// Empowerment: "action: empower Human, Faction_Bandit, also <region>: spellPower x1.21" (bare
    /// names normalised to the Faction_ storage form).
    public static bool Empower(IReadOnlyList<string> lines, out string factions, out Dictionary<string, string> stats)
    {
        factions = "";
        stats = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (string ln in lines)
        {
            if (!ln.StartsWith("action: empower ", StringComparison.Ordinal)) continue;
            string body = ln.Substring(16);
            // LastIndexOf is used because region names in the head may themselves contain ": ";
            // the stats tail is after the final one.
            int colon = body.LastIndexOf(": ", StringComparison.Ordinal);
            string head = colon >= 0 ? body.Substring(0, colon) : body;
            string tail = colon >= 0 ? body.Substring(colon + 2) : "";
            var names = new List<string>();
            foreach (string n in head.Split(new[] { ", " }, StringSplitOptions.None))
            {
                // The faction list ends at the first "also", "not" or "V Bloods included" part;
                // names after it are not factions.
                if (n.StartsWith("also ", StringComparison.Ordinal) || n.StartsWith("not ", StringComparison.Ordinal)
                    || n == "V Bloods included") break;
                names.Add(n.StartsWith("Faction_", StringComparison.Ordinal) ? n : "Faction_" + n);
            }
            factions = string.Join(",", names);
            foreach (string item in tail.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
            {
                var m = Regex.Match(item, @"^(physicalPower|spellPower|maxHealth|attackSpeed|moveSpeed) x(\d+(?:\.\d{1,2})?)$");
                if (m.Success) stats[m.Groups[1].Value] = m.Groups[2].Value;
            }
            // Only the first empower line is read.
            return true;
        }
        return false;
    }

    private static string Joined(IReadOnlyList<string> lines, string head)
    {
        var parts = new List<string>();
        foreach (string ln in lines)
            if (ln.StartsWith(head, StringComparison.Ordinal)) parts.Add(ln.Substring(head.Length).Trim());
        return string.Join(", ", parts);
    }

    private static IEnumerable<string> Split(string items)
    {
        // Empty and whitespace-only items are dropped, so a doubled separator or trailing comma
        // yields no empty entry.
        foreach (string i in (items ?? "").Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
            if (i.Trim().Length > 0) yield return i.Trim();
    }

    private static int Int(string s)
    {
        // An overflowing or unreadable number gives 0, matching the 0 that callers return for a
        // missing line.
        return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : 0;
    }
}
