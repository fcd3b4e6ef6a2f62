using HarmonyLib;
using ProjectM.UI;
using Garrivo.Services;
using Garrivo.Utils;

namespace Garrivo.Patches;

// Hands every incoming server line to the mod's line handlers, and keeps from chat the lines one
// of them claims and the replies to the mod's own background commands.
[HarmonyPatch(typeof(ClientChatSystem), nameof(ClientChatSystem.ReceiveChatMessage))]
internal static class ChatReceivePatch
{
    /// <summary>The mod's line handlers, in order; one that returns true claims the line.</summary>
    internal static readonly List<Func<string, bool>> Handlers = new();

    [HarmonyPrefix]
    static bool Prefix(string text)
    {
        try { return !Handlers.Any(handle => handle(text)) && !HidesReply(text); }
        // A failing handler never costs the player a chat line.
        catch (Exception ex) { LogUtils.LogError("ChatReceivePatch: " + ex); return true; }
    }

    /// <summary>
    /// The vanilla-chat filter. A mod's protocol line ("[NYAR:…]") or a line naming a command the
    /// mod sent in the background is hidden, unless the user typed a command of that mod lately:
    /// then it answers them and is shown.
    /// </summary>
    internal static bool HidesReply(string line)
    {
        if (!OutboundLedger.VcfSuppressionAllowed || string.IsNullOrEmpty(line)) return false;
        OutboundLedger.Mod mod = TagMod(line);
        if (mod == OutboundLedger.Mod.Other)
        {
            if (!OutboundLedger.NamesRecentBackgroundCommand(line, OutboundLedger.VcfWindowSeconds)) return false;
            mod = NamedMod(line);
        }
        return !OutboundLedger.UserSentToModRecently(mod, OutboundLedger.UserProtocolWindowSeconds);
    }

    /// <summary>The mod whose tag opens the line: "[NYAR:" is Nyar's.</summary>
    private static OutboundLedger.Mod TagMod(string line)
    {
        int colon = line.IndexOf(':');
        return line[0] == '[' && colon > 1 ? OutboundLedger.ModOf("." + line.Substring(1, colon - 1)) : OutboundLedger.Mod.Other;
    }

    /// <summary>The mod whose command token the line names first.</summary>
    private static OutboundLedger.Mod NamedMod(string line)
    {
        for (int dot = line.IndexOf('.'); dot >= 0; dot = line.IndexOf('.', dot + 1))
        {
            OutboundLedger.Mod mod = OutboundLedger.ModOf(line.Substring(dot));
            if (mod != OutboundLedger.Mod.Other) return mod;
        }
        return OutboundLedger.Mod.Other;
    }
}
