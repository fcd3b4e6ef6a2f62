/*
 * Turns one reset-run chat line into a BcReply: colour tags are stripped, then the line is tried
 * against each success pattern in turn, and a match only counts when its system, type, value and
 * player name agree with a step of the plan built for the run. Lines that name no step fall
 * through to fixed failure wordings that report a whole system as off, the player as missing, the
 * command as denied or its input as invalid. Anything else comes back as default, Kind None, and
 * the caller leaves the run alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Garrivo.Services.Bloodcraft;

/// <summary>
/// What one chat line did to a run, named the way the plugin reacts to it.
///
/// A success is attributed to a step of the plan by its own wording and the
/// name it names. Any line that does not attribute cleanly is left alone.
/// </summary>
internal enum BcReplyKind { None, Ok, SystemOff, Denied, PlayerNotFound, PreconditionNotMet, Invalid }

/// <summary>One classified reply. <see cref="StepIndex"/> is the step the line
/// matched, where there was one; -1 otherwise.</summary>
internal readonly struct BcReply
{
    /// <summary>
    /// A default BcReply, returned for unmatched lines, has Kind None and StepIndex 0 rather than
    /// -1, so check Kind before reading StepIndex.
    /// </summary>
    public readonly BcReplyKind Kind;
    public readonly int StepIndex;
    /// <summary>
    /// Meaningful only on replies built with an explicit system: the "not enabled" lines and the
    /// no-experience line; Ok replies leave it at Prestige and the matched step carries its own
    /// system.
    /// </summary>
    public readonly BcSystem System;
    public readonly bool ExoOnly;
    /// <summary>The reply named the player the run targets.</summary>
    public readonly bool Named;

    public BcReply(BcReplyKind kind, int stepIndex = -1, BcSystem system = BcSystem.Prestige, bool exoOnly = false, bool named = false)
    {
        Kind = kind;
        StepIndex = stepIndex;
        System = system;
        ExoOnly = exoOnly;
        Named = named;
    }
}

/// <summary>
/// Classifies chat lines against the plan. Colour tags are stripped first,
/// because every reply is wrapped in them.
/// </summary>
internal static class BcResetReplies
{
    /// <summary>
    /// Removes every run of text between "&lt;" and "&gt;" that holds no further bracket, so
    /// "&lt;color=red&gt;Mace&lt;/color&gt; x" becomes "Mace x"; null becomes "".
    /// </summary>
    public static string Strip(string line) => Tag.Replace(line ?? "", "").Trim();

    public static BcReply Classify(IReadOnlyList<BcResetStep> steps, string player, string line)
    {
        // Returns the index of the first step with the given system whose Type matches
        // case-insensitively (when type is not null) and whose Value is equal (when value has
        // one); -1 when nothing fits.
        int Find(BcSystem system, string type, int? value, string name)
        {
            // Checked before any step, so a reply naming another player never claims a step of
            // this run.
            if (!SameName(name, player)) return -1;
            foreach (var s in steps)
                if (s.System == system &&
                    (type == null || string.Equals(s.Type, type, StringComparison.OrdinalIgnoreCase)) &&
                    (!value.HasValue || s.Value == value.Value))
                    return s.Index;
            return -1;
        }

        string l = Strip(line);
        if (l.Length == 0)
            return default;

        Match m;
        int idx;

        if ((m = Prestige.Match(l)).Success)
            if ((idx = Find(BcSystem.Prestige, m.Groups[1].Value, null, m.Groups[2].Value)) >= 0)
                return new BcReply(BcReplyKind.Ok, idx);

        // The captured value must equal the step's; a plan step sets 0, so "Sword expertise set to
        // [0] for" the run's player matches the Weapons step typed "Sword".
        if ((m = Weapon.Match(l)).Success)
            if ((idx = Find(BcSystem.Weapons, m.Groups[1].Value, Int(m.Groups[2].Value), m.Groups[3].Value)) >= 0)
                return new BcReply(BcReplyKind.Ok, idx);

        if ((m = Blood.Match(l)).Success)
            if ((idx = Find(BcSystem.Legacies, m.Groups[1].Value, Int(m.Groups[2].Value), m.Groups[3].Value)) >= 0)
                return new BcReply(BcReplyKind.Ok, idx);

        if ((m = Profession.Match(l)).Success)
            if ((idx = Find(BcSystem.Professions, m.Groups[1].Value, Int(m.Groups[2].Value), m.Groups[3].Value)) >= 0)
                return new BcReply(BcReplyKind.Ok, idx);

        if ((m = Level.Match(l)).Success)
            if ((idx = Find(BcSystem.Level, null, Int(m.Groups[1].Value), m.Groups[2].Value)) >= 0)
                return new BcReply(BcReplyKind.Ok, idx);

        // This line names the player but no step, so it carries Named and the Level system instead
        // of a step index.
        if ((m = NoExperience.Match(l)).Success && SameName(m.Groups[1].Value, player))
            return new BcReply(BcReplyKind.Invalid, -1, BcSystem.Level, false, true);

        if ((m = Quests.Match(l)).Success)
            if ((idx = Find(BcSystem.Quests, null, null, m.Groups[1].Value)) >= 0)
                return new BcReply(BcReplyKind.Ok, idx);

        // Here the name is group 1 and the level group 2, the reverse of the other patterns.
        if ((m = Familiar.Match(l)).Success)
            if ((idx = Find(BcSystem.Familiar, null, Int(m.Groups[2].Value), m.Groups[1].Value)) >= 0)
                return new BcReply(BcReplyKind.Ok, idx);

        // Exact comparisons on the stripped line; these replies name no player, so they apply to
        // the whole run by system.
        switch (l)
        {
            case "Prestiging is not enabled.": return new BcReply(BcReplyKind.SystemOff, -1, BcSystem.Prestige);
            case "Exo prestiging is not enabled.": return new BcReply(BcReplyKind.SystemOff, -1, BcSystem.Prestige, exoOnly: true);
            case "Expertise is not enabled.": return new BcReply(BcReplyKind.SystemOff, -1, BcSystem.Weapons);
            case "Blood Legacies are not enabled.": return new BcReply(BcReplyKind.SystemOff, -1, BcSystem.Legacies);
            case "Professions are not enabled.": return new BcReply(BcReplyKind.SystemOff, -1, BcSystem.Professions);
            case "Leveling is not enabled.": return new BcReply(BcReplyKind.SystemOff, -1, BcSystem.Level);
            case "Quests are not enabled.": return new BcReply(BcReplyKind.SystemOff, -1, BcSystem.Quests);
            case "Familiars are not enabled.": return new BcReply(BcReplyKind.SystemOff, -1, BcSystem.Familiar);
        }
        if (l.StartsWith("Couldn't find player", StringComparison.Ordinal))
            return new BcReply(BcReplyKind.PlayerNotFound);
        // Case-insensitive and anywhere in the line, unlike the StartsWith checks around it, which
        // are ordinal.
        if (l.IndexOf("[denied]", StringComparison.OrdinalIgnoreCase) >= 0)
            return new BcReply(BcReplyKind.Denied);
        if (l.StartsWith("Couldn't find active familiar", StringComparison.Ordinal))
            return new BcReply(BcReplyKind.PreconditionNotMet);
        if (l.StartsWith("Level must be between", StringComparison.Ordinal)
            || l.StartsWith("Invalid prestige", StringComparison.Ordinal)
            || l.StartsWith("Invalid blood legacy", StringComparison.Ordinal)
            || l.StartsWith("Invalid weapon type", StringComparison.Ordinal)
            || l.StartsWith("Invalid profession", StringComparison.Ordinal)
            || l.IndexOf("[error]", StringComparison.OrdinalIgnoreCase) >= 0
            || l.IndexOf("parameter conversion", StringComparison.OrdinalIgnoreCase) >= 0)
            return new BcReply(BcReplyKind.Invalid);

        return default;
    }

    private static int Int(string s)
    {
        // NumberStyles.None refuses signs and spaces; digits too large for an int also come back
        // as -1, which no plan step's value equals.
        return int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out int v) ? v : -1;
    }

    private static bool SameName(string a, string b) =>
        string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);

    private static readonly Regex Tag = new Regex("<[^<>]*>");
    /// <summary>
    /// The name group is greedy but the pattern must end in a literal period, so the name stops
    /// before the final dot.
    /// </summary>
    private static readonly Regex Prestige = new Regex("^(\\w+) prestige reset for (.+)\\.$");
    private static readonly Regex Weapon = new Regex("^(\\w+) expertise set to \\[(\\d+)\\] for (.+)$");
    private static readonly Regex Blood = new Regex("^(\\w+) legacy set to \\[(\\d+)\\] for (.+)$");
    /// <summary>
    /// \w+ takes one word only, so "Sword expertise set to" and "Mutant legacy set to" lines never
    /// fit this pattern.
    /// </summary>
    private static readonly Regex Profession = new Regex("^(\\w+) set to \\[(\\d+)\\] for (.+)$");
    private static readonly Regex Level = new Regex("^Level set to (\\d+) for (.+)!$");
    private static readonly Regex Quests = new Regex("^Quests for (.+) have been refreshed\\.$");
    private static readonly Regex Familiar = new Regex("^Active familiar for (.+) has been set to level (\\d+)\\.$");
    private static readonly Regex NoExperience = new Regex("^Couldn't find experience data for (.+)$");
}
