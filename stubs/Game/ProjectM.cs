// Stand-in for the game's client code (ProjectM, ProjectM.Network, ProjectM.UI): chat out through
// ChatHelper, chat in through ClientChatSystem, and world teardown through ClientBootstrapSystem.
// No game runs here; the host plays the server's part.
using System.Runtime.CompilerServices;
using ProjectM.Network;
using Unity.Entities;

namespace ProjectM.Network
{
    public enum ChatMessageType { System, Global, Team, Local, Whisper }

    public struct NetworkId { public int Index; }

    public sealed class User
    {
        public string CharacterName;
        public bool IsAdmin;
    }

    /// <summary>A chat message on its way to the server.</summary>
    public struct ChatMessageEvent
    {
        public string MessageText;
        public ChatMessageType MessageType;
        public NetworkId ReceiverEntity;
    }
}

namespace ProjectM.UI
{
    public static class ChatHelper
    {
        /// <summary>What the chat input calls when the player presses enter.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SendChatMessageOfType(EntityManager entityManager, string text, ChatMessageType type, NetworkId receiver)
            => entityManager.SendNetworkEvent(new ChatMessageEvent { MessageText = text, MessageType = type, ReceiverEntity = receiver });
    }

    /// <summary>The client's chat: every line from the server passes through it to the chat window.</summary>
    public class ClientChatSystem
    {
        /// <summary>The chat window: a line shown to the player.</summary>
        public event Action<string> Shown;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceiveChatMessage(string text) => Shown?.Invoke(text);
    }
}

namespace ProjectM
{
    /// <summary>Owns the client world; destroyed when the player leaves it.</summary>
    public class ClientBootstrapSystem
    {
        public World World { get; }

        public ClientBootstrapSystem(World world) { World = world; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDestroy()
        {
            if (World.DefaultGameObjectInjectionWorld == World) World.DefaultGameObjectInjectionWorld = null;
        }
    }
}
