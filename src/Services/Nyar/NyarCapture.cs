using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Garrivo.Utils;

namespace Garrivo.Services.Nyar;

/// <summary>
/// One row of a units reply, captured when it lands.
/// </summary>
internal sealed record NyarUnitRow(string Prefab, string Event, string Left, int Level, int Hp, int MaxHp, int Power, bool HasPos, int X, int Z, bool Unmarked, string Raw);

/// <summary>
/// Leveled-unit information: either an info answer (the server reply, BACKEND_API §8.6) or a units reply.
///
/// Capture is gated by an exact opening line AND a timer, so an ordinary chat message that starts with the
/// same words can never read as the server's answer.
///
/// DELIBERATELY RAW. A capture is evidence of what the server SAID, and a parser over it can only
/// disagree with something.
/// </summary>
internal static class NyarCapture
{
    // ---- nyar info answer (four post-login lines) ----

    /// <summary>The spawnId whose entry is being captured, e.g. t_4EAC6133 or wk_1E_owner (§8.6.5).</summary>
    public static string InfoId { get; private set; } = "";
    /// <summary>
    /// The requested id; InfoId only takes it once a matching opener lands, so the panel never
    /// shows old lines under a new id.
    /// </summary>
    static string _infoId = "";
    static readonly List<string> _info = new List<string>();
    static float _infoUntil;
    static bool _infoStarted;
    public static IReadOnlyList<string> InfoLines => _info;

    /// <summary>Capture the next answer for <paramref name="id"/>. Four seconds is plenty for a post-login spool.</summary>
    public static void BeginInfo(string id)
    {
        _infoId = (id ?? "").Trim();
        _infoStarted = false;
        _infoUntil = Time.realtimeSinceStartup + 4f;
    }

    public static event Action InfoChanged;

    // ---- units reply ----

    static readonly List<NyarUnitRow> _units = new List<NyarUnitRow>();
    static readonly List<string> _unitsOther = new List<string>();
    static float _unitsUntil;
    static bool _unitsStarted;

    public static IReadOnlyList<NyarUnitRow> Units => _units;
    public static IReadOnlyList<string> UnitsOther => _unitsOther;
    public static int UnitsRadius { get; private set; }
    public static DateTime UnitsReadAt { get; private set; }

    /// <summary>True from the click until the reply lands or the window closes, so the panel can say "Querying…" instead of "No units".</summary>
    public static bool UnitsPending => Time.realtimeSinceStartup <= _unitsUntil && !_unitsStarted;

    public static void BeginUnits(int radius)
    {
        // Zero or negative falls back to 30.
        UnitsRadius = radius > 0 ? radius : 30;
        _unitsStarted = false;
        _unitsUntil = Time.realtimeSinceStartup + 4f;
        // Fired at once so the panel can show the pending state before any reply.
        Fire(UnitsChanged);
    }

    public static event Action UnitsChanged;

    // Rich-text tags are stripped before any line is matched.
    static readonly Regex Tags = new Regex(@"<[^>]*>", RegexOptions.Compiled);

    /// <summary>Feeds one raw line to whichever capture window is open.</summary>
    public static void Observe(string raw)
    {
        if (string.IsNullOrEmpty(raw)) return;
        float now = Time.realtimeSinceStartup;
        // Cheap early exit: outside both windows no line is stripped or matched.
        if (now > _infoUntil && now > _unitsUntil) return;
        string plain = raw.IndexOf('<') >= 0 ? Tags.Replace(raw, "") : raw;
        string text = plain.Trim();
        // Lines starting with '[' are skipped, so a tagged chat line never opens or extends a
        // capture.
        if (text.Length == 0 || text[0] == '[') return;
        if (now <= _infoUntil) ObserveInfo(text, now);
        if (now <= _unitsUntil) ObserveUnits(text, now);
    }

    // nyar info: ONE answer on four post-login raw lines (no continuation flag).
    static void ObserveInfo(string text, float now)
    {
        if (!_infoStarted)
        {
            // The opener is `<spawnId> "<name>" at (<x>,<z>) <did> @devotion:` - §15. The quoted name may
            // contain spaces (a saved name can be a whole sentence), so never match it as a token.
            // A disabled event answers with the single line `<spawnId> disabled: <reason>`.
            if (!text.StartsWith(_infoId + " \"", StringComparison.OrdinalIgnoreCase)
                && !text.StartsWith(_infoId + " disabled: ", StringComparison.OrdinalIgnoreCase)) return;
            _infoStarted = true;
            _info.Clear();
            InfoId = _infoId; // "" until a NEW answer lands
        }
        foreach (string line in text.Split('\n'))
            if (line.Trim().Length > 0 && _info.Count < 40) _info.Add(line.Trim());
        // Each accepted line gives the answer another 1.5 s, so a slow spool is kept but the
        // window closes soon after it ends.
        _infoUntil = now + 1.5f;
        Fire(InfoChanged);
    }

    static readonly Regex UnitRx = new Regex(
        @"^(?<prefab>CHAR_\S+) (?<ev>\S+) left (?<left>\S+) lvl (?<lvl>-?\d+) hp (?<hp>-?\d+)/(?<max>-?\d+) pp (?<pp>-?\d+)(?:.*? at (?<x>-?\d+),(?<z>-?\d+))?(?<rest>.*)$",
        RegexOptions.Compiled);

    // Unit rows, plus the "no tracked units within" and "+N more" lines around them.
    static void ObserveUnits(string text, float now)
    {
        string[] lines = text.Split('\n');
        bool any = false;
        foreach (var raw in lines)
        {
            string line = raw.Trim();
            if (line.Length == 0) continue;
            var m = UnitRx.Match(line);
            bool isUnit = m.Success;
            bool isAux = line.StartsWith("no tracked units within", StringComparison.Ordinal)
                         || (line.StartsWith("+", StringComparison.Ordinal) && line.EndsWith(" more", StringComparison.Ordinal));
            // Before the reply starts, only a unit row or a known aux line can open the capture;
            // ordinary chat is dropped.
            if (!isUnit && !isAux && !_unitsStarted) continue;
            if (!_unitsStarted)
            {
                _unitsStarted = true;
                // Cleared only when a new reply actually starts, so a query with no answer keeps
                // the last rows on screen.
                _units.Clear();
                _unitsOther.Clear();
                UnitsReadAt = DateTime.Now;
            }
            any = true;
            if (isUnit)
            {
                // X/Z are optional: the wire keeps coordinates on the records that have an EXACT anchor
                // and drops them on the inexact ones. "Missing" is a state of the row, not an error (§17).
                bool pos = m.Groups["x"].Success;
                string rest = m.Groups["rest"].Value;
                _units.Add(new NyarUnitRow(
                    m.Groups["prefab"].Value, m.Groups["ev"].Value, m.Groups["left"].Value,
                    Int(m.Groups["lvl"].Value), Int(m.Groups["hp"].Value), Int(m.Groups["max"].Value), Int(m.Groups["pp"].Value),
                    pos, pos ? Int(m.Groups["x"].Value) : 0, pos ? Int(m.Groups["z"].Value) : 0,
                    rest.Contains("UNMARKED"), line));
            }
            else if (_unitsOther.Count < 20) _unitsOther.Add(line);
        }
        // Only lines that belonged to the reply extend the window.
        if (!any) return;
        _unitsUntil = now + 1.5f;
        Fire(UnitsChanged);
    }

    public static void Reset()
    {
        InfoId = _infoId = "";
        _info.Clear();
        _infoUntil = 0f; _infoStarted = false;
        _units.Clear(); _unitsOther.Clear();
        _unitsUntil = 0f; _unitsStarted = false;
        UnitsRadius = 0;
    }

    /// <summary>First value of a raw info key (e.g. "camp", "level", "units").</summary>
    public static string InfoValue(string key)
    {
        foreach (var line in _info)
        {
            int i = IndexOfWord(line, key);
            if (i < 0) continue;
            // The value runs from just after the word to the first comma or line end, e.g. "camp
            // 3, level 7" gives "3" for camp.
            string v = line[(i + key.Length)..].TrimStart();
            int cut = v.IndexOfAny(new[] { ',', '\n' });
            return (cut >= 0 ? v[..cut] : v).Trim();
        }
        return "";
    }

    /// <summary>The civilian's name inside the info opener's quotes, for labels; "" if absent.</summary>
    public static string InfoName()
    {
        if (_info.Count == 0) return "";
        var m = System.Text.RegularExpressions.Regex.Match(_info[0], "\"([^\"]*)\"");
        return m.Success ? m.Groups[1].Value : "";
    }

    /// <summary>
    /// The WHOLE <c>units</c> value in set() form ("PFX:n,PFX:m"), or "" when not seen. Counts and prefabs
    /// are read as pairs anywhere after the word, so backticks or plain quotes around the army line
    /// (BACKEND_API.md §8.6.5) cannot cut the value short.
    /// </summary>
    public static string InfoUnitsSetForm()
    {
        foreach (string line in _info)
        {
            int i = IndexOfWord(line, "units");
            // A line opening "units:" is skipped, so only the army line inside the answer is read.
            if (i < 0 || line.StartsWith("units:", StringComparison.Ordinal)) continue;
            var outParts = new List<string>();
            // Each count and prefab pair becomes PREFAB:count, e.g. "2x CHAR_A 1 CHAR_B" gives
            // "CHAR_A:2,CHAR_B:1".
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line[(i + "units".Length)..], @"(\d+)\s*[x×]?\s*(CHAR_[A-Za-z0-9_]+)"))
                outParts.Add(m.Groups[2].Value + ":" + m.Groups[1].Value);
            if (outParts.Count > 0) return string.Join(",", outParts);
        }
        return "";
    }

    /// <summary>True if any captured info line contains <paramref name="word"/> (case-insensitive).</summary>
    public static bool InfoMentions(string word)
    {
        foreach (var line in _info)
            if (line.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0) return true;
        return false;
    }

    static int IndexOfWord(string line, string word)
    {
        int from = 0;
        while (true)
        {
            int i = line.IndexOf(word, from, StringComparison.Ordinal);
            if (i < 0) return -1;
            bool leftOk = i == 0 || !char.IsLetterOrDigit(line[i - 1]);
            int after = i + word.Length;
            // The word must be followed by a space, so "units:" or a word at the very end of a
            // line never matches.
            bool rightOk = after < line.Length && line[after] == ' ';
            if (leftOk && rightOk) return i;
            // Resumes after the rejected hit, so a longer word containing the key is skipped and a
            // later exact one is still found.
            from = after;
        }
    }

    /// <summary>
    /// A value that does not parse gives 0 rather than throwing.
    /// </summary>
    static int Int(string s) => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;

    static void Fire(Action a)
    {
        try { a?.Invoke(); }
        catch (Exception e) { LogUtils.LogError($"[Nyar] capture handler threw: {e}"); }
    }
}
