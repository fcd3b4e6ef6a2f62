// Stand-in for Unity.Entities: the client world and its EntityManager. No ECS; the world holds
// the local user, and the EntityManager carries network events to the server (the host).
using ProjectM.Network;

namespace Unity.Entities
{
    public sealed class World
    {
        /// <summary>The client world while the player is in one; null on the menus.</summary>
        public static World DefaultGameObjectInjectionWorld { get; set; }

        public EntityManager EntityManager { get; } = new EntityManager();
        /// <summary>The local user entity's User component; null until the user is there.</summary>
        public User LocalUser { get; set; }
    }

    public sealed class EntityManager
    {
        /// <summary>The connection to the server: every network event sent from this world.</summary>
        public event Action<ChatMessageEvent> SentToServer;

        public void SendNetworkEvent(ChatMessageEvent e) => SentToServer?.Invoke(e);
    }
}
