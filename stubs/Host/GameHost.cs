// Stand-in for the game client with BepInEx: loads the plugin, runs frames, and plays the game's
// part in chat. It holds no answers of its own: the server's lines come from whoever runs it.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using BepInEx;
using BepInEx.Unity.IL2CPP;
using ProjectM;
using ProjectM.Network;
using ProjectM.UI;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace GarrivoHost;

public sealed class GameHost
{
    private ClientChatSystem _chat;
    private ClientBootstrapSystem _bootstrap;

    /// <summary>Where the host writes what a player would see: sent messages and chat lines.</summary>
    public Action<string> Print { get; set; } = Console.WriteLine;
    public World World { get; private set; }

    /// <summary>Finds each BepInPlugin class in the assembly, constructs it and calls Load, as BepInEx does.</summary>
    public static void LoadPlugins(Assembly assembly)
    {
        foreach (Type type in assembly.GetTypes().Where(t => t.GetCustomAttribute<BepInPlugin>() != null))
            ((BasePlugin)Activator.CreateInstance(type)).Load();
    }

    /// <summary>Loads the Emberglass client mod stand-in, as if it were installed beside the mod.</summary>
    public static void LoadEmberglass() => Assembly.Load("Emberglass");

    /// <summary>A Bloodcraft packet arrives over Emberglass, on this thread or on a worker.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool EmberglassPacket(string message, bool offThread)
    {
        bool Receive() => Emberglass.API.Shared.VNetwork.Receive("BloodcraftEclipseBridge.Messages.EclipseServerMessagePacket",
            JsonSerializer.Serialize(new { Message = message }), World?.LocalUser);
        if (!offThread) return Receive();
        bool received = false;
        var worker = new Thread(() => received = Receive());
        worker.Start();
        worker.Join();
        return received;
    }

    /// <summary>Enters a world as a local user who is not an admin.</summary>
    public void Join(string characterName = "Player")
    {
        World = new World { LocalUser = new User { CharacterName = characterName } };
        World.DefaultGameObjectInjectionWorld = World;
        World.EntityManager.SentToServer += e => Print("-> server: " + e.MessageText);
        _chat = new ClientChatSystem();
        _chat.Shown += text => Print("[chat] " + text);
        _bootstrap = new ClientBootstrapSystem(World);
    }

    /// <summary>The player types a line into chat and presses enter.</summary>
    public void Type(string text) => ChatHelper.SendChatMessageOfType(World.EntityManager, text, ChatMessageType.Local, default);

    /// <summary>A line from the server reaches the client's chat.</summary>
    public void ServerSays(string text) => _chat.ReceiveChatMessage(text);

    /// <summary>adminauth in the F1 console.</summary>
    public void AdminAuth() => World.LocalUser.IsAdmin = true;

    public void Leave()
    {
        _bootstrap?.OnDestroy();
        World = null;
        _chat = null;
        _bootstrap = null;
    }

    /// <summary>One frame: Update on every live, enabled behaviour.</summary>
    public void Frame()
    {
        foreach (MonoBehaviour mb in MonoBehaviour.Live.ToArray())
        {
            if (!mb.enabled || !mb) continue;
            try { mb.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(mb, null); }
            catch (TargetInvocationException ex) { Print("[exception] " + ex.InnerException); }
        }
    }

    /// <summary>The text of every visible label in the scene.</summary>
    public List<string> Screen()
        => GameObject.SceneRoots.ToArray()
            .SelectMany(root => root.GetComponentsInChildren<TextMeshProUGUI>())
            .Where(label => label.gameObject.activeInHierarchy && label.text.Length > 0)
            .Select(label => label.text).ToList();

    /// <summary>Runs one command line; false when it asks to quit.</summary>
    public bool Run(string line)
    {
        string[] parts = line.Trim().Split(' ', 2);
        string arg = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "": break;
            case "quit": return false;
            case "say": Type(arg); break;
            case "server": ServerSays(arg); break;
            case "adminauth": AdminAuth(); Print("You are now an admin."); break;
            case "leave": Leave(); Print("Left the world."); break;
            case "join": Join(arg.Length > 0 ? arg : "Player"); Print("Joined a world."); break;
            case "screen": foreach (string text in Screen()) Print("[screen] " + text); break;
            case "emberglass":
            case "emberglass-worker":
                Print(EmberglassPacket(arg, parts[0] == "emberglass-worker") ? "Packet delivered over Emberglass." : "No Emberglass handler for the packet.");
                break;
            default: Print("Commands: say <text>, server <line>, adminauth, leave, join [name], screen, emberglass[-worker] <message>, wait <seconds>, quit"); break;
        }
        return true;
    }
}
