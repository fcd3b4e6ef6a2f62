using System;
using System.Collections.Generic;

namespace Garrivo.UI.ModContent;

// One group's state in the rail. Usable decides whether its header can open.
internal sealed class RailGroup
{
    public string Title;
    public bool IsMod;
    public bool Available;
    public bool Diagnostic;
    public bool Expanded;
    public RailIntent Intent;
    public bool Usable => Available || Diagnostic;
}

// Per-menu memory. What we remember is game intent, never Unity objects.
internal static class RailMemory
{
    /// <summary>
    /// Keyed by group title with ordinal comparison, so titles that differ only in case are
    /// separate entries.
    /// </summary>
    public static readonly Dictionary<string, bool> Expanded = new Dictionary<string, bool>(StringComparer.Ordinal);
    public static readonly Dictionary<string, RailIntent> Intent = new Dictionary<string, RailIntent>(StringComparer.Ordinal);
    public static bool UserTookControl;

    public static void Clear()
    {
        Expanded.Clear();
        Intent.Clear();
        UserTookControl = false;
    }
}

// All rail behaviour as data: each input yields changes to apply and nothing else, so the rules
// are testable without Unity.
internal sealed class RailChanges
{
    /// <summary>
    /// Reconcile copies this from its input unchanged. The click handlers always set it true, even
    /// when a click changes nothing.
    /// </summary>
    public bool UserTookControl;
    public readonly Dictionary<string, bool> Expand = new Dictionary<string, bool>(StringComparer.Ordinal);
    public readonly Dictionary<string, RailIntent> Intent = new Dictionary<string, RailIntent>(StringComparer.Ordinal);
}
