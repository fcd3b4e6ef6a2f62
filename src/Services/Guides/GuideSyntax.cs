using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Garrivo.Services.Guides;

// Pulls the argument placeholders out of a command syntax string: `<name>` is a required
// argument, `[name]` an optional one. Trailing dots and ellipses are trimmed from the name.
//
//   "/familiar assign <index> <familiarId>"           -> [<index>, <familiarId>]
//   "/clan accept [clanName]"                         -> [[clanName]]
internal static class GuideSyntax
{
    /// <summary>
    /// Group 1 holds a required name, group 2 an optional one; names cannot contain the bracket
    /// type that encloses them.
    /// </summary>
    private static readonly Regex Token = new(@"<([^<>]+)>|\[([^\[\]]+)\]");

    internal readonly struct Arg
    {
        public readonly string Name;
        public readonly bool Optional;
        public Arg(string name, bool optional) { Name = name; Optional = optional; }
        /// <summary>
        /// Rebuilds the bracket form from the trimmed name, so "&lt;count…&gt;" reads back as
        /// "&lt;count&gt;".
        /// </summary>
        public override string ToString() => Optional ? $"[{Name}]" : $"<{Name}>";
    }

    public static List<Arg> Args(string syntax)
    {
        var args = new List<Arg>();
        if (string.IsNullOrEmpty(syntax))
        {
            return args;
        }
        foreach (Match m in Token.Matches(syntax))
        {
            // Exactly one group succeeds per match, so the optional flag comes from group 2 alone.
            var optional = m.Groups[2].Success;
            // Trailing dots and ellipses are stripped, then spaces again; "[name ...]" gives
            // "name".
            var raw = (optional ? m.Groups[2].Value : m.Groups[1].Value)
                .Trim().TrimEnd('.', '…').Trim();
            args.Add(new Arg(raw, optional));
        }
        return args;
    }

    /// <summary>
    /// Keeps only letters and digits, lowercased, so "familiarId" and "familiar_id" both become
    /// "familiarid"; null gives an empty string.
    /// </summary>
    public static string Norm(string name)
    {
        var sb = new StringBuilder();
        foreach (var ch in name ?? "")
        {
            if (char.IsLetterOrDigit(ch))
            {
                sb.Append(char.ToLowerInvariant(ch));
            }
        }
        return sb.ToString();
    }
}
