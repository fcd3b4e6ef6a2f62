using System;
using System.Collections.Generic;

namespace Garrivo.UI.ModContent;

internal static class RailPolicy
{
    public static readonly string[] ModGroups = { "Bloodcraft", "Beelzebub", "Uriel", "Faust", "Nyarlathotep" };

    public static bool IsModGroup(string title) => Array.IndexOf(ModGroups, title) >= 0;

    // Apply once on header click. Only the clicked header opens, and only if it is usable - never
    // because it became the active group. Under accordion, opening one closes the rest.
    public static RailChanges HeaderClick(IReadOnlyList<RailGroup> groups, string title, bool accordion)
    {
        // User control is claimed even when the title is unknown or unusable and nothing else
        // changes.
        var c = new RailChanges { UserTookControl = true };
        var g = Find(groups, title);
        if (g == null || !g.Usable)
            return c;
        var open = !g.Expanded;
        c.Expand[title] = open;
        c.Intent[title] = open ? RailIntent.Open : RailIntent.Closed;
        // Closing never touches other groups. Only an open under accordion closes the rest.
        if (!open || !accordion)
            return c;
        foreach (var o in groups)
            if (!ReferenceEquals(o, g) && o.Expanded)
            {
                c.Expand[o.Title] = false;
                c.Intent[o.Title] = RailIntent.Closed;
            }
        return c;
    }

    // A tab click remembers an Open intent for its group and counts as a user choice.
    public static RailChanges TabClick(string title)
    {
        var c = new RailChanges { UserTookControl = true };
        // A null or empty title still sets UserTookControl, with no intent recorded.
        if (!string.IsNullOrEmpty(title))
            c.Intent[title] = RailIntent.Open;
        return c;
    }

    // Convergence: every write is recorded as a change to apply. Speculative opens never close
    // anything.
    public static RailChanges Reconcile(IReadOnlyList<RailGroup> groups, string activeGroup, bool accordion, bool userTookControl)
    {
        var ch = new RailChanges { UserTookControl = userTookControl };
        var open = new Dictionary<string, bool>(StringComparer.Ordinal);
        var intent = new Dictionary<string, RailIntent>(StringComparer.Ordinal);

        void Set(string t, bool v)
        {
            // Only real differences are recorded, so a pass over settled state returns empty maps.
            if (open[t] != v) { open[t] = v; ch.Expand[t] = v; }
        }
        void SetIntent(string t, RailIntent v)
        {
            if (intent[t] != v) { intent[t] = v; ch.Intent[t] = v; }
        }
        bool UserOpenElsewhere(string t)
        {
            // Reads the working state, so it sees groups opened earlier in this same pass.
            foreach (var o in groups)
                if (o.Title != t && open[o.Title] && intent[o.Title] == RailIntent.Open)
                    return true;
            return false;
        }

        foreach (var g in groups)
        {
            // A repeated title shares one entry, and the last group's values win.
            open[g.Title] = g.Expanded;
            intent[g.Title] = g.Intent;
        }

        // Usability first: a group that stopped being usable collapses before anything else reads
        // the state, so a closed group cannot block an open left stale.
        foreach (var g in groups)
            if (!g.Usable && open[g.Title])
                Set(g.Title, false);

        // A remembered Open is an intent, so it survives active-group swaps.
        foreach (var g in groups)
        {
            if (!g.Usable || intent[g.Title] != RailIntent.Open || open[g.Title])
                continue;
            // Under accordion, list order decides. With A and B both remembered Open, A opens
            // first, then B sees A and its intent becomes Closed.
            if (accordion && UserOpenElsewhere(g.Title))
                SetIntent(g.Title, RailIntent.Closed); // speculative: forget it, close nothing
            else
                Set(g.Title, true);
        }

        // The active group if it is an available mod group, else the first available mod group,
        // else the first diagnostic one.
        RailGroup owner = null;
        var active = Find(groups, activeGroup);
        if (active != null && active.IsMod && active.Available)
            owner = active;
        if (owner == null)
            foreach (var g in groups)
                if (g.IsMod && g.Available) { owner = g; break; }
        if (owner == null)
            foreach (var g in groups)
                if (g.IsMod && g.Diagnostic) { owner = g; break; }

        var anyOpen = false;
        // An open group with no remembered intent does not count, so it cannot block the default
        // open.
        foreach (var g in groups)
            if (open[g.Title] && intent[g.Title] == RailIntent.Open)
            {
                anyOpen = true;
                break;
            }

        // The default open changes expansion only. The owner's intent stays None, so the group is
        // released once another group becomes owner.
        if (owner != null && !userTookControl && !anyOpen && owner.Usable && intent[owner.Title] == RailIntent.None)
            Set(owner.Title, true);

        // A mod group you did not choose, and that is not the owner, lets go when you leave it.
        foreach (var g in groups)
            if (g.IsMod && !ReferenceEquals(g, owner) && open[g.Title] && intent[g.Title] == RailIntent.None)
                Set(g.Title, false);

        return ch;
    }

    private static RailGroup Find(IReadOnlyList<RailGroup> groups, string title)
    {
        if (string.IsNullOrEmpty(title))
            return null;
        foreach (var g in groups)
            if (g.Title == title)
                return g;
        return null;
    }
}
