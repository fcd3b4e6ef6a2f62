/*
 * Hooks the client's chat send so each typed line is handed to OutboundLedger.RecordUser before
 * the game processes it. Prepare resolves the target once, preferring a ChatHelper send method
 * over a ClientChatSystem end-edit handler, and skips the patch if neither exists. Cleanup sets
 * OutboundLedger.VanillaHookInstalled only when patching succeeded.
 */
using System;
using System.Reflection;
using HarmonyLib;
using ProjectM.Network;
using ProjectM.UI;
using Garrivo.Services;
using Garrivo.Utils;
using Unity.Entities;

namespace Garrivo.Patches;

// Records typed-in-chat commands so they are attributed to the user.
[HarmonyPatch]
internal static class ChatSendPatch
{
    static MethodBase? _target;
    static bool Prepare()
    {
        try
        {
            // The ??= means the second lookup runs only when the first found nothing, and an
            // earlier result is kept if Prepare is called again.
            _target ??= AccessTools.Method(typeof(ProjectM.UI.ChatHelper), "SendChatMessageOfType",
                new Type[] { typeof(EntityManager), typeof(string), typeof(ChatMessageType), typeof(NetworkId) });
            _target ??= AccessTools.Method(typeof(ClientChatSystem), "_OnInputEndEdit", new Type[] { typeof(string) });
        }
        catch (Exception ex) { LogUtils.LogDebug("ChatSendPatch lookup: " + ex.Message); _target = null; }
        if (_target == null)
        {
            LogUtils.LogWarning("[compat] Vanilla chat-send hook NOT applied (no chat send method found) — command errors from Garrivo's background queries will show in chat this session.");
            return false;
        }
        return true;
    }
    static MethodBase TargetMethod() => _target!;
    static Exception? Cleanup(MethodBase original, Exception ex)
    {
        if (original == null) return null;
        if (ex == null) { OutboundLedger.VanillaHookInstalled = true;
            LogUtils.LogInfo($"[compat] Vanilla chat-send hook APPLIED on {original.DeclaringType?.Name}.{original.Name} (typed commands are attributed to you)."); }
        else LogUtils.LogWarning("[compat] Vanilla chat-send hook failed to apply: " + ex.Message);
        // Returning null swallows a patching exception, so a failed hook only logs a warning
        // instead of breaking mod load.
        return null;
    }

    [HarmonyPrefix]
    static void Prefix(string text)
    {
        // Errors are caught so recording can never block the game's own chat send.
        try { OutboundLedger.RecordUser(text, "vanilla chat"); }
        catch (Exception ex) { LogUtils.LogDebug("ChatSendPatch: " + ex.Message); }
    }
}
