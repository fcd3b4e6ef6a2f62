using System.Globalization;

namespace Garrivo.Services;

/// <summary>
/// Pure gates for the free-form <c>.cc</c> command arguments (player/clan names and numeric values).
///
/// The arguments are a flat space-split with no quoting escapes, so these gates decide what may go
/// into that form:
///
/// 1. <see cref="TryEncode"/> — validate a name and produce the flat wire token (wrapped in double
///    quotes when it contains a space).
///
/// 2. <see cref="TryDecimal"/> — a bounded parser for numeric values, normalized to the neutral
///    InvariantCulture form ('.' decimal separator, no exponent, [min,max]; NaN/Infinity/unparseable
///    are rejected).
/// </summary>
public static class VcfArg
{
    /// <summary>
    /// Validate a name and produce its flat .cc wire token. On success <paramref name="token"/> is the
    /// args-string fragment (quoted when the name contains spaces) and <paramref name="error"/> is null;
    /// on failure <paramref name="error"/> is the short English reason.
    ///
    /// Rejects:
    /// - <b>control characters</b> (tab, CR, LF) and line/paragraph separators (U+2028/U+2029).
    /// - <b>double quote</b>: the flat token form's delimiter.
    /// - <b>backslash</b>: the wire has no escaping, so it is refused outright.
    /// - empty after trim.
    /// </summary>
    public static bool TryEncode(string? raw, out string? token, out string? error)
    {
        token = null;
        // A null name is treated as empty, so it fails with "is empty" rather than throwing.
        var value = raw ?? "";

        for (var i = 0; i < value.Length; i++)
        {
            var c = value[i];
            if (c == '"')
            {
                error = "can't contain a double quote";
                return false;
            }
            if (c == '\\')
            {
                error = "can't contain a backslash";
                return false;
            }
            // The scan runs on the untrimmed value, so a leading or trailing tab or newline is
            // refused rather than trimmed away.
            if (char.IsControl(c))
            {
                error = "can't contain a tab or line break";
                return false;
            }

            // U+2028 and U+2029 are not control characters, so they need their own category check.
            var category = char.GetUnicodeCategory(c);
            if (category == UnicodeCategory.LineSeparator || category == UnicodeCategory.ParagraphSeparator)
            {
                error = "can't contain a line break";
                return false;
            }
        }

        var trimmed = value.Trim();
        if (trimmed.Length == 0)
        {
            error = "is empty";
            return false;
        }

        // Only an ordinary space (U+0020) triggers quoting, e.g. Red Fox becomes "Red Fox" and Fox
        // stays Fox.
        token = trimmed.IndexOf(' ') >= 0 ? '"' + trimmed + '"' : trimmed;
        error = null;
        return true;
    }

    /// <summary>
    /// Bounded parser for a .cc-fed decimal: accepts `.` or `,` as the decimal separator, an optional
    /// sign, at most <paramref name="maxDecimals"/> fractional digits, inside
    /// [<paramref name="min"/>, <paramref name="max"/>], and emits the neutral InvariantCulture
    /// `0.#`-style text (whole numbers without a trailing separator; `-0` normalizes to `0`).
    /// Rejects NaN/Infinity outright.
    /// </summary>
    public static bool TryDecimal(string? raw, double min, double max, int maxDecimals,
        out string? invariantText)
    {
        invariantText = null;

        // The comma becomes a dot first, so "1,5" is read as 1.5 and "1,000.5" fails the
        // single-separator check.
        var text = (raw ?? "").Trim().Replace(',', '.');
        if (text.Length == 0)
        {
            return false;
        }

        var dot = text.IndexOf('.');
        if (dot >= 0)
        {
            // Bounded shape BEFORE the parser: one separator, limited fractional precision.
            if (text.IndexOf('.', dot + 1) >= 0)
            {
                return false;
            }

            // Counts everything after the dot, e.g. "3.125" has length 5 and dot 1, giving 3
            // fractional digits.
            if (text.Length - dot - 1 > maxDecimals)
            {
                return false;
            }
        }

        // These styles allow no exponent, thousands separator or surrounding whitespace, so "1e3"
        // is rejected.
        if (!double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture, out var value))
        {
            return false;
        }

        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            return false;
        }

        // Both bounds are inclusive.
        if (value < min || value > max)
        {
            return false;
        }

        // Normalize -0.0 to 0 (the wire never carries a negative-zero spelling).
        if (value == 0)
        {
            value = 0;
        }

        // With maxDecimals 2 the format is "0.##", so 2.50 becomes "2.5" and 3.0 becomes "3".
        var format = maxDecimals > 0 ? "0." + new string('#', maxDecimals) : "0";
        invariantText = value.ToString(format, CultureInfo.InvariantCulture);
        return true;
    }
}
