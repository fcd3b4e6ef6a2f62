using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Garrivo.Services.Bloodcraft;

/// <summary>
/// One command in a Bloodcraft reset run. Each step maps to a command the server
/// registers, so a reply can be attributed to it.
/// </summary>
internal sealed class BcResetStep
{
    public int Index;
    public BcSystem System;
    /// <summary>Prestige type, weapon, blood legacy or profession, where applicable.</summary>
    public string Type;
    /// <summary>The value the command sets, where it carries one.</summary>
    public int Value;
    public string Command;
    public BcStepState State;
    /// <summary>Why the step did not land, for the line that shows it.</summary>
    public string Note;
    /// <summary>The reply arrived after the run that sent it had finished.</summary>
    public bool Late;

    /// <summary>Every reset step can be repeated safely except the quest
    /// refresh.</summary>
    public bool Idempotent => System != BcSystem.Quests;

    /// <summary>
    /// Note and Late are not copied and State goes back to Pending, so a clone is a fresh step for
    /// a new run.
    /// </summary>
    public BcResetStep Clone() => new BcResetStep
    {
        Index = Index,
        System = System,
        Type = Type,
        Value = Value,
        Command = Command,
        State = BcStepState.Pending,
    };
}

/// <summary>What the player ticked, with the defaults a reset started without
/// thinking about wants. Quests and a familiar level are absent until chosen.</summary>
internal sealed class BcResetOptions
{
    public bool Quests;
    public bool Familiar;
    public bool Prestige = true;
    public bool Weapons = true;
    public bool Legacies = true;
    public bool Professions = true;
    public bool Level = true;
    /// <summary>
    /// Used only when Level is set; Build passes it through without validating it, so it should
    /// first pass ValidateLevel.
    /// </summary>
    public int LevelValue = 10;
}

/// <summary>
/// Builds the step list and the two checks the command path needs before a run
/// sends anything: the target name and the reset level.
/// </summary>
internal static class BcResetPlan
{
    /// <summary>The longest character name a reset accepts.</summary>
    public const int MaxNameLength = 20;

    /// <summary>The level cap used when the server's own cap is unknown.</summary>
    private const int MaxLevelAssumed = 1000;

    /// <summary>Null, or a useful error. Quotes, backslashes, angle brackets and
    /// control characters are refused outright.</summary>
    public static string ValidateName(string raw, out string name)
    {
        // The trimmed name comes back through the out parameter even when an error is returned.
        name = (raw ?? "").Trim();
        if (name.Length == 0)
            return "Enter a player name.";
        if (name.Length > MaxNameLength)
            return "Names are at most " + MaxNameLength + " characters.";
        foreach (char c in name)
        {
            // Names go straight into chat commands, and Arg adds quotes when the name has a space,
            // so a quote or backslash could break the argument.
            if (c == '"' || c == '\\')
                return "Names can't contain quotes or backslashes.";
            if (c == '<' || c == '>')
                return "Names can't contain < or >.";
            if (char.IsControl(c))
                return "Names can't contain tabs, line breaks or control characters.";
        }
        return null;
    }

    /// <summary>Quoted when the name has a space.</summary>
    public static string Arg(string name) => name.IndexOf(' ') < 0 ? name : "\"" + name + "\"";

    /// <summary>Null, or a useful error for a bad level.</summary>
    public static string ValidateLevel(string raw, int? maxLevel, out int level)
    {
        level = 0;
        string s = (raw ?? "").Trim();
        if (s.Length == 0)
            return "Enter a level.";
        // NumberStyles.None takes digits only, so "-5", "+5", "1,000" and "5.0" all fail here, and
        // a leading "-" gets its own message.
        if (!int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out level))
            return s.StartsWith("-") ? "The level can't be negative." : "The level must be a whole number.";

        // A null, zero or negative server cap falls back to the assumed cap of 1000.
        int cap = maxLevel.HasValue && maxLevel.Value > 0 ? maxLevel.Value : MaxLevelAssumed;
        if (level > cap)
            return maxLevel.HasValue && maxLevel.Value > 0
                ? "This server's max level is " + cap + "."
                : "The level must be " + cap + " or less.";
        return null;
    }

    /// <summary>
    /// Commands in the order the plan shows: lesser resets first, then level, with
    /// quests and the familiar where the player chose them. Nothing here is sent.
    /// </summary>
    public static List<BcResetStep> Build(string name, BcResetOptions o)
    {
        var steps = new List<BcResetStep>();
        // Indices follow list position, so Index always equals a step's place in the returned
        // list.
        string arg = Arg(name);

        void Add(BcSystem system, string type, int value, string command)
        {
            steps.Add(new BcResetStep { Index = steps.Count, System = system, Type = type, Value = value, Command = command });
        }

        if (o.Prestige)
            foreach (string t in PrestigeTypes)
                Add(BcSystem.Prestige, t, 0, ".prestige r " + arg + " " + t);

        if (o.Weapons)
            foreach (string t in Weapons)
                Add(BcSystem.Weapons, t, 0, ".wep set " + arg + " " + t + " 0");

        if (o.Legacies)
            foreach (string t in Bloods)
                Add(BcSystem.Legacies, t, 0, ".bl set " + arg + " " + t + " 0");

        if (o.Professions)
            foreach (string t in Professions)
                Add(BcSystem.Professions, t, 0, ".prof set " + arg + " " + t + " 0");

        if (o.Level)
            Add(BcSystem.Level, null, o.LevelValue, ".lvl set " + arg + " " + o.LevelValue.ToString(CultureInfo.InvariantCulture));

        if (o.Quests)
            Add(BcSystem.Quests, null, 0, ".quest rf " + arg);

        // The familiar step always sets level 1, and its Value of 1 is what the reply's level is
        // matched against.
        if (o.Familiar)
            Add(BcSystem.Familiar, null, 1, ".fam sl " + arg + " 1");

        return steps;
    }

    public static string Describe(string name, IReadOnlyList<BcResetStep> steps)
    {
        if (steps.Count == 0)
            return "Pick at least one thing to reset.";
        // Groups come out in order of first appearance, so they follow the plan's order.
        var parts = steps.GroupBy(s => s.System).Select(g => Label(g.Key) + " " + g.Count());
        return steps.Count + $" command{(steps.Count == 1 ? "" : "s")}" + " for " + name + ": " + string.Join(", ", parts);
    }

    /// <summary>
    /// Every system not named here, the familiar included, is labelled "familiar".
    /// </summary>
    public static string Label(BcSystem s) => s switch
    {
        BcSystem.Prestige => "prestige",
        BcSystem.Weapons => "weapons",
        BcSystem.Legacies => "legacies",
        BcSystem.Professions => "professions",
        BcSystem.Level => "level",
        BcSystem.Quests => "quests",
        _ => "familiar",
    };

    /// <summary>
    /// Every prestige type Bloodcraft registers, Exo prestiging included.
    /// </summary>
    public static readonly string[] PrestigeTypes =
    {
        "Experience", "Exo",
        "SwordExpertise", "AxeExpertise", "MaceExpertise", "SpearExpertise", "CrossbowExpertise",
        "GreatSwordExpertise", "SlashersExpertise", "PistolsExpertise", "ReaperExpertise", "LongbowExpertise",
        "WhipExpertise", "UnarmedExpertise", "FishingPoleExpertise", "TwinBladesExpertise", "DaggersExpertise",
        "ClawsExpertise",
        "WorkerLegacy", "WarriorLegacy", "ScholarLegacy", "RogueLegacy", "MutantLegacy",
        "DraculinLegacy", "ImmortalLegacy", "CreatureLegacy", "BruteLegacy", "CorruptionLegacy",
    };

    public static readonly string[] Weapons =
    {
        "Sword", "Axe", "Mace", "Spear", "Crossbow", "GreatSword", "Slashers", "Pistols",
        "Reaper", "Longbow", "Whip", "Unarmed", "FishingPole", "TwinBlades", "Daggers", "Claws",
    };

    public static readonly string[] Bloods =
    {
        "Worker", "Warrior", "Scholar", "Rogue", "Mutant", "Draculin", "Immortal", "Creature", "Brute", "Corruption",
    };

    public static readonly string[] Professions =
    {
        "Enchanting", "Alchemy", "Harvesting", "Blacksmithing", "Tailoring", "Woodcutting", "Mining", "Fishing",
    };
}
