using System;
using System.Collections.Generic;
using System.Globalization;

namespace Garrivo.Services.Faust;

/// <summary>
/// Parses a server chat line into the coherent state tag described in
/// FAUST_CONTRACT.md: <c>[FAUST:&lt;module&gt;] key=value key=value ...</c>.
///
/// A line that is not a tag (no prefix, or a malformed header) parses to null so
/// the caller can fall back to ordinary banner handling. Values may be empty for
/// absence: <c>classland=</c> means "resolved, no land data", which is distinct
/// from the key being missing entirely. The tag keeps aligned columns, so the
/// spaces inside a region name are padded with <c>_</c>; use <see cref="FaustLine.GetText"/>
/// to turn display text back into sentence spacing.
///</summary>
internal static class FaustWireParser
{
    public const string PREFIX = "[FAUST:";

    public static bool IsFaustLine(string line) =>
        !string.IsNullOrEmpty(line) && line.StartsWith(PREFIX, StringComparison.Ordinal);

    public static FaustLine Parse(string line)
    {
        if (!IsFaustLine(line))
            return null;

        // The first ']' after the prefix closes the header, so a ']' inside a value never shortens
        // the tag.
        int close = line.IndexOf(']', PREFIX.Length);
        if (close < 0)
            return null;

        string tag = line.Substring(PREFIX.Length, close - PREFIX.Length).Trim();
        if (tag.Length == 0)
            return null;

        // Keys match case-insensitively, and a repeated key keeps its last value.
        var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string body = line.Substring(close + 1);
        // Splitting on single spaces means a value can never hold a space, which is why display
        // text arrives with underscores for padding.
        foreach (string part in body.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = part.IndexOf('=');
            // A part with no '=' or starting with '=' has no usable key and is dropped; "a==b"
            // keeps "=b" as the value of "a".
            if (eq <= 0)
                continue; // bare flags carry no value on this wire
            fields[part.Substring(0, eq)] = part.Substring(eq + 1);
        }
        return new FaustLine(tag, fields, line);
    }
}

/// <summary>
/// One parsed server state line. Reading accessors are invariant-culture and
/// fall back to a caller-supplied default when a key is absent or malformed, so a
/// handler never has to guard against the server being older or newer than the
/// client.
///</summary>
internal sealed class FaustLine
{
    private readonly Dictionary<string, string> _fields;

    public string Tag { get; }
    public IReadOnlyDictionary<string, string> Fields { get; }
    public string Raw { get; }

    public FaustLine(string tag, Dictionary<string, string> fields, string raw)
    {
        Tag = tag;
        _fields = fields;
        Fields = fields;
        Raw = raw;
    }

    public bool Has(string key) => _fields.ContainsKey(key);

    public string Get(string key, string fallback = "") => _fields.TryGetValue(key, out string v) ? v : fallback;

    /// <summary>
    /// A value that is present but not an integer returns the fallback just as a missing key does,
    /// so "count=" and no "count" read the same here.
    /// </summary>
    public int GetInt(string key, int fallback = 0) =>
        _fields.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)
            ? n
            : fallback;

    public long GetLong(string key, long fallback = 0) =>
        _fields.TryGetValue(key, out string v) && long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)
            ? n
            : fallback;

    /// <summary>
    /// Invariant culture with NumberStyles.Float keeps "1.5" reading as one and a half on clients
    /// whose locale uses a decimal comma.
    /// </summary>
    public float GetFloat(string key, float fallback = 0f) =>
        _fields.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float n)
            ? n
            : fallback;

    /// <summary>True when the value is "1", "true" or "on"; the fallback when the key is missing.</summary>
    public bool GetBool(string key, bool fallback = false)
    {
        // Only a missing key yields the fallback; a present but unrecognised value such as "yes"
        // or an empty one reads as false.
        if (!_fields.TryGetValue(key, out string v))
            return fallback;
        return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase) || v.Equals("on", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A display-text value, with the wire's underscore padding turned back into
    /// spaces. Use this for anything the player reads; use the raw accessors for
    /// ids, counters and anything that must not change shape.
    /// </summary>
    public string GetText(string key, string fallback = "")
    {
        string v = Get(key, fallback);
        // Every underscore becomes a space, so a display value cannot carry a literal underscore.
        return string.IsNullOrEmpty(v) ? v : v.Replace('_', ' ');
    }

    /// <summary>
    /// A display-text value that treats an empty string as absence rather than as
    /// a value. The wire deliberately emits an empty value for "resolved, nothing
    /// here", and every module applies the same rule; this is that rule, in one
    /// place instead of re-derived per call site. "-" and "-1" are also treated as
    /// absence.
    /// </summary>
    public string GetClean(string key)
    {
        string v = Get(key);
        // The fallback is always the empty string here, so a missing key and an absent marker both
        // come back as "".
        return string.IsNullOrEmpty(v) || v == "-" || v == "-1" ? "" : v;
    }
}
