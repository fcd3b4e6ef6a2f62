namespace Garrivo.Services.Guides;

/// <summary>How a guide is laid out: GuideSchema's full or short section list, or freeform.</summary>
internal enum GuideKind { FullMod, ShortMod, General }

/// <summary>The band a callout is drawn as.</summary>
internal enum CalloutKind { Note, Warning, AdminOnly, Experimental, OffByDefault, Planned }

/// <summary>Who may run a command.</summary>
internal enum CmdScope { Player, Admin }

/// <summary>The guides' shorthands: a command or code shown literally, and an argument placeholder.</summary>
internal static class CommandRef
{
    public static string C(string text) => GuideText.Cmd(text);
    public static string A(string name) => GuideText.Arg(name);
}
