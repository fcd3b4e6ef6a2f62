using System;
using System.Text.RegularExpressions;

namespace Garrivo.Services.Guides;

// Guide text is uGUI Rich Text, and the game font does not contain every glyph. Placeholders and
// command spellings go inside <noparse> runs so their angle brackets render literally. `Lint`
// checks that outside such runs only a small set of allowed tags appears and no bare `<` is left.
internal static class GuideText
{
    /// <summary>
    /// Tags whose names are followed by a value (color, size, mark) accept any value up to the
    /// closing bracket; the rest must be bare, so "&lt;b&gt;" passes but "&lt;b x&gt;" does not.
    /// </summary>
    private static readonly Regex AllowedTag = new(
        @"^</?(b|i|u|s|br|sup|sub|noparse|color(=[^>]+)?|size(=[^>]+)?|mark(=[^>]+)?)>$",
        RegexOptions.IgnoreCase);
    /// <summary>
    /// Matches one tag with no nested brackets; a run like "&lt;a&lt;b&gt;" yields only
    /// "&lt;b&gt;", which leaves the first '&lt;' for the stray check.
    /// </summary>
    private static readonly Regex AnyTag = new(@"<[^<>]*>");

    // A typed argument placeholder, shown literally as <name>.
    public static string Arg(string name) => "<noparse><" + name + "></noparse>";

    // The command spelling itself, shown literally.
    public static string Cmd(string text) => "<noparse>" + text + "</noparse>";

    // Literal plain text; null or empty passes through unchanged.
    public static string Escape(string plain) => string.IsNullOrEmpty(plain)
        ? plain
        : "<noparse>" + plain + "</noparse>";

    // null when the text is safe to render; otherwise the reason it is not.
    public static string Lint(string text)
    {
        // Null or empty text has nothing to render and counts as fine.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        // Forbidden glyphs are checked first.
        var glyph = ForbiddenGlyph(text);
        if (glyph != null)
        {
            return glyph;
        }

        // Backticks are reported because Rich Text shows them literally instead of formatting
        // code.
        if (text.IndexOf('`') >= 0)
        {
            return "contains a Markdown backtick";
        }

        // Walk the text: content OUTSIDE <noparse> may carry only the allowed tags. Inside
        // <noparse> anything goes, and is skipped wholesale.
        var i = 0;
        while (i < text.Length)
        {
            // The match ignores case, so "<NOPARSE>" also opens a skipped run.
            var open = text.IndexOf("<noparse>", i, StringComparison.OrdinalIgnoreCase);
            var outside = open < 0 ? text[i..] : text[i..open];
            foreach (Match m in AnyTag.Matches(outside))
            {
                if (!AllowedTag.IsMatch(m.Value))
                {
                    return $"unescaped <…> text \"{m.Value}\" (use GuideText.Arg / Cmd)";
                }
            }
            // A lone `<` outside any tag is the same class of defect as markup leaking.
            if (outside.Contains('<') && AnyTag.Matches(outside).Count != CountChar(outside, '<'))
            {
                return "a stray '<' outside <noparse>";
            }
            if (open < 0)
            {
                break;
            }
            // The search starts at the opening tag, so the first "</noparse>" after it closes the
            // run and later text is walked again.
            var close = text.IndexOf("</noparse>", open, StringComparison.OrdinalIgnoreCase);
            if (close < 0)
            {
                return "unclosed <noparse>";
            }
            // Resuming past the closing tag means noparse runs do not nest: an inner "<noparse>"
            // is just skipped text.
            i = close + "</noparse>".Length;
        }
        return null;
    }

    // A plain string must not carry <noparse>: it gets no markup pass at all, so the literal text
    // would show through.
    public static string LintPlain(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        var glyph = ForbiddenGlyph(text);
        if (glyph != null)
        {
            return glyph;
        }
        if (text.IndexOf('`') >= 0)
        {
            return "contains a Markdown backtick";
        }
        // Any occurrence of "noparse" is rejected, even without brackets, because plain fields are
        // shown as written.
        if (text.IndexOf("noparse", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return "plain field must not carry <noparse>";
        }
        return null;
    }

    private static int CountChar(string s, char c)
    {
        var n = 0;
        foreach (var ch in s)
        {
            if (ch == c)
            {
                n++;
            }
        }
        return n;
    }

    /// <summary>
    /// Returns the first offending glyph found, or null when every code point is one the game font
    /// can draw.
    /// </summary>
    public static string ForbiddenGlyph(string text)
    {
        // Runes are walked rather than chars, so emoji stored as surrogate pairs compare as their
        // full code point.
        foreach (var rune in text.EnumerateRunes())
        {
            var v = rune.Value;
            if (v == 0x2212)
            {
                return "contains U+2212 minus (use '-')";
            }
            if (v == 0x25C2 || v == 0x25B8 || v == 0x21BB)
            {
                return $"contains U+{v:X4} (missing from the game font)";
            }
            // Everything from U+1F000 upward is treated as emoji and rejected.
            if (v >= 0x1F000)
            {
                return $"contains emoji U+{v:X} (missing from the game font)";
            }
            // This range is rejected as a whole except U+2605 and U+2696, which are allowed
            // through.
            if (v >= 0x2600 && v <= 0x27BF && v != 0x2605 && v != 0x2696)
            {
                return $"contains symbol U+{v:X4} (missing from the game font)";
            }
        }
        return null;
    }
}
