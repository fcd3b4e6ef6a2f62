using ProjectM.Network;
using Unity.Entities;

namespace Garrivo.Services;

/// <summary>
/// Sends the mod's chat messages to the server through the game's network chat path, not through
/// the ChatHelper method that ChatSendPatch hooks, so the mod's own sends are never taken for
/// typed ones.
/// </summary>
internal static class MessageService
{
    private static World ClientWorld => World.DefaultGameObjectInjectionWorld;

    /// <summary>A client world and its local user are there.</summary>
    public static bool IsInitialized => ClientWorld?.LocalUser != null;

    public static bool IsLocalAdmin() => ClientWorld?.LocalUser?.IsAdmin == true;

    /// <summary>A visible action, sent as the player.</summary>
    public static void EnqueueMessage(string text) => Send(text, background: false);

    /// <summary>A background read: recorded so its reply can be hidden. False when it cannot send.</summary>
    public static bool EnqueueMessageSilent(string text) => Send(text, background: true);

    private static bool Send(string text, bool background)
    {
        World world = ClientWorld;
        if (world?.LocalUser == null || string.IsNullOrEmpty(text)) return false;
        if (background) OutboundLedger.RecordBackground(text);
        world.EntityManager.SendNetworkEvent(new ChatMessageEvent { MessageText = text, MessageType = ChatMessageType.Local });
        return true;
    }
}
