/*
 * Turns lines that start with [NYAR: into a NyarLine holding the bracketed kind, a
 * case-insensitive key/value map and the raw line. A null, headerless or empty-kind line yields
 * null.
 */
using System;
using System.Collections.Generic;

namespace Garrivo.Services.Nyar
{
    internal static class NyarWireParser
    {
        public const string PREFIX = "[NYAR:";

        public static bool IsNyarLine(string line)
        {
            return !string.IsNullOrEmpty(line) && line.StartsWith(PREFIX, StringComparison.Ordinal);
        }

        // The text after the closing bracket: key=value tokens separated by
        // spaces. Keys are looked up case-insensitively.
        public static NyarLine Parse(string line)
        {
            if (!IsNyarLine(line)) return null;

            // For "[NYAR:zone] a=1", kind becomes "zone".
            int close = line.IndexOf(']', PREFIX.Length);
            if (close < 0) return null;

            string kind = line.Substring(PREFIX.Length, close - PREFIX.Length).Trim();
            if (kind.Length == 0) return null;

            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var rest = line.Substring(close + 1)
                .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string tok in rest)
            {
                int eq = tok.IndexOf('=');
                // Tokens with no key are skipped, values cannot contain spaces, and a repeated key
                // keeps its last value.
                if (eq <= 0) continue;
                dict[tok.Substring(0, eq)] = tok.Substring(eq + 1);
            }

            return new NyarLine(kind, dict, line);
        }
    }
}
