// Stand-in for the Emberglass client mod's network API: a mod registers a handler for a packet
// type; a packet from the server, JSON here, is read into that type, matched by its full name,
// and handed to the handler on the thread it arrived on.
using System.Text.Json;
using ProjectM.Network;

namespace Emberglass.API.Shared;

public static class VNetwork
{
    private static readonly Dictionary<string, (Type Type, Delegate Handler)> _clientbound = new();

    public static void RegisterClientbound<T>(Action<User, T> handler)
        => _clientbound[typeof(T).FullName] = (typeof(T), handler);

    /// <summary>A packet from the server; false when no handler is registered for its type.</summary>
    public static bool Receive(string typeName, string json, User sender)
    {
        if (!_clientbound.TryGetValue(typeName, out var entry)) return false;
        entry.Handler.DynamicInvoke(sender, JsonSerializer.Deserialize(json, entry.Type));
        return true;
    }
}
