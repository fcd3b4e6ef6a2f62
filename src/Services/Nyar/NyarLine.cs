namespace Garrivo.Services.Nyar;

// One exchange line: a tag and its key/value pairs.  The Get* accessors return the fallback when the field is
// absent or its value does not parse.
internal sealed class NyarLine
{
    private readonly Dictionary<string, string> _fields;

    public string Tag { get; }
    public IReadOnlyDictionary<string, string> Fields { get; }
    public string Raw { get; }

    public NyarLine(string tag, Dictionary<string, string> fields, string raw)
    {
        Tag = tag;
        // Fields is the same dictionary as _fields, not a copy, so later changes the caller makes
        // to the passed dictionary show through both.
        _fields = fields;
        Fields = fields;
        Raw = raw;
    }

    public bool Has(string key) => _fields.ContainsKey(key);

    public string Get(string key, string fallback = "") =>
        _fields.TryGetValue(key, out var value) ? value : fallback;

    /// <summary>
    /// Invariant culture and NumberStyles.Integer reject "1,000", decimals and out-of-range values
    /// like "3000000000", which all yield the fallback.
    /// </summary>
    public int GetInt(string key, int fallback = 0) =>
        _fields.TryGetValue(key, out var value) && int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : fallback;

    public long GetLong(string key, long fallback = 0) =>
        _fields.TryGetValue(key, out var value) && long.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : fallback;

    public float GetFloat(string key, float fallback = 0f) =>
        _fields.TryGetValue(key, out var value) && float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : fallback;

    public bool GetBool(string key, bool fallback = false)
    {
        if (!_fields.TryGetValue(key, out var value)) return fallback;
        // Unlike the other Get* accessors, a present value that is not one of "1", "true" or "on"
        // gives false, not the fallback. So "0", "yes" or "" all read as false.
        return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("on", StringComparison.OrdinalIgnoreCase);
    }

    // Restore the spacing the encoding joins with underscores: "Tarnished_Silver" -> "Tarnished Silver".
    public string GetText(string key, string fallback = "")
    {
        var value = Get(key, fallback);
        // The fallback goes through the same replacement, so a fallback of "a_b" comes back as "a
        // b".
        return string.IsNullOrEmpty(value) ? value : value.Replace('_', ' ');
    }

    // Empty when the field is absent or carries the "-" / "-1" marker, else the raw value.
    public string GetClean(string key)
    {
        var value = Get(key, "");
        // "-1" is blanked as text, so GetInt on the same key would still read -1.
        return string.IsNullOrEmpty(value) || value == "-" || value == "-1" ? "" : value;
    }
}
