using BepInEx.Logging;
using Garrivo;
using GarrivoHost;
using UnityEngine;

// The mod's state is static, as it is in the game: the tests share one loaded plugin and run one
// at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Garrivo.Tests;

/// <summary>The stand-in game with the plugin loaded once, as BepInEx loads it.</summary>
internal static class TestHost
{
    public static readonly List<string> Log = new();
    public static readonly List<string> Printed = new();
    /// <summary>The key the tests' Bloodcraft server signs with, shared through secrets.json.</summary>
    public static readonly byte[] SharedKey = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
    private static readonly GameHost _host = Load();

    /// <summary>
    /// The game as the tests play it: Emberglass installed beside the mod, and the mod's config
    /// turning its Emberglass bridge on, with the server's shared key.
    /// </summary>
    private static GameHost Load()
    {
        BepInEx.Paths.ConfigPath = Directory.CreateTempSubdirectory("garrivo-tests").FullName;
        File.WriteAllText(Path.Combine(BepInEx.Paths.ConfigPath, Plugin.GUID + ".cfg"), "[Bloodcraft]\nUseEmberglassBridge = true\n");
        Directory.CreateDirectory(Path.Combine(BepInEx.Paths.ConfigPath, "Garrivo"));
        File.WriteAllText(Path.Combine(BepInEx.Paths.ConfigPath, "Garrivo", "secrets.json"), $"{{\"SharedKey\": \"{Convert.ToBase64String(SharedKey)}\"}}");
        ManualLogSource.Logged += (level, source, text) => Log.Add(level + ": " + text);
        var host = new GameHost { Print = Printed.Add };
        GameHost.LoadEmberglass();
        GameHost.LoadPlugins(typeof(Plugin).Assembly);
        return host;
    }

    /// <summary>A fresh world: the last one is left (the mod resets), the clock moves on, and the record is cleared.</summary>
    public static GameHost Fresh()
    {
        _host.Leave();
        Time.realtimeSinceStartup += 1000f;
        _host.Join();
        Log.Clear();
        Printed.Clear();
        return _host;
    }

    /// <summary>Runs frames, moving the clock on by the given step each time.</summary>
    public static void Frames(int count, float step = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            Time.realtimeSinceStartup += step;
            _host.Frame();
        }
    }

    public static void ServerSays(string line) => _host.ServerSays(line);

    /// <summary>What went to the server, in order.</summary>
    public static List<string> Sent => Printed.Where(p => p.StartsWith("-> server: ")).Select(p => p["-> server: ".Length..]).ToList();
    public static List<string> Chat => Printed.Where(p => p.StartsWith("[chat] ")).Select(p => p["[chat] ".Length..]).ToList();
}
