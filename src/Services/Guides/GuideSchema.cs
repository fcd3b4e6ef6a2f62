/*
 * Holds the fixed section keys, the ordered key list each guide kind uses, and a default display
 * title for each key. `For` picks the list by kind; `DefaultTitle` turns any key into a heading.
 */
namespace Garrivo.Services.Guides;

// The keyed section vocabulary every guide uses. Full-mod guides follow `FullMod`; shortened mods
// follow `ShortMod`.
internal static class GuideSchema
{
    public const string What = "what";
    public const string QuickStart = "quickstart";
    public const string Concepts = "concepts";
    public const string Tabs = "tabs";
    public const string Player = "player";
    public const string Admin = "admin";
    public const string Config = "config";
    public const string Trouble = "trouble";
    public const string Defaults = "defaults";
    public const string Commands = "commands";

    /// <summary>
    /// Order here is the section order for full-mod guides, and `Commands` is not in it.
    /// </summary>
    public static readonly string[] FullMod =
    [
        What, QuickStart, Concepts, Tabs, Player, Admin, Config, Trouble, Defaults,
    ];

    /// <summary>
    /// Only this list carries `Commands`.
    /// </summary>
    public static readonly string[] ShortMod = [What, Tabs, Commands, Trouble];

    /// <summary>
    /// Returns the shared arrays themselves, so writing into a result changes it for every caller;
    /// any other kind yields null.
    /// </summary>
    public static string[] For(GuideKind kind) => kind switch
    {
        GuideKind.FullMod => FullMod,
        GuideKind.ShortMod => ShortMod,
        _ => null, // freeform — no fixed sections
    };

    /// <summary>
    /// Unknown keys come back unchanged as their own title, so "extras" gives "extras".
    /// </summary>
    public static string DefaultTitle(string key) => key switch
    {
        What => "What it is",
        QuickStart => "Quick start",
        Concepts => "How it works",
        Tabs => "Garrivo's tabs",
        Player => "Player commands",
        Admin => "Admin guide",
        Config => "Server configuration",
        Trouble => "Troubleshooting",
        Defaults => "About the numbers",
        Commands => "Commands",
        _ => key,
    };
}
