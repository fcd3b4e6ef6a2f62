using BepInEx;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using Garrivo.Behaviors;
using Garrivo.Config;
using Garrivo.Patches;
using Garrivo.Services;
using Garrivo.Services.Bloodcraft;
using Garrivo.Services.Emberglass;
using Garrivo.Services.Faust;
using Garrivo.Services.Nyar;
using Garrivo.Services.Uriel;
using Garrivo.UI;
using Garrivo.UI.ModContent;
using Garrivo.Utils;
using UnityEngine;

namespace Garrivo;

[BepInPlugin(GUID, "Garrivo", "1.0.0")]
public class Plugin : BasePlugin
{
    public const string GUID = "jalnonix.Garrivo";

    internal static UIManager UIManager { get; private set; }

    public override void Load()
    {
        LogUtils.Log = Log;
        Settings.Bind(Config);
        new Harmony(GUID).PatchAll(typeof(Plugin).Assembly);
        AddComponent<CoreUpdateBehavior>();
        UIManager = new UIManager();

        WorldTeardownPatch.Resets.Add(OutboundLedger.Reset);

        // Bloodcraft: the reset runner sees every line first; a line it claims is hidden.
        ChatReceivePatch.Handlers.Add(BcResetRunner.TryHandleInbound);
        WorldTeardownPatch.Resets.Add(BcResetRunner.OnWorldTeardown);
        EmberglassBloodcraftBridge.Schedule(Settings.UseEmberglassBridge);

        // Nyarlathotep
        CoreUpdateBehavior.Actions.Add(NyarProtocolService.Tick);
        CoreUpdateBehavior.Actions.Add(NyarToastHost.Tick);
        ChatReceivePatch.Handlers.Add(OnNyarLine);
        WorldTeardownPatch.Resets.Add(NyarProtocolService.Reset);
        WorldTeardownPatch.Resets.Add(NyarToastHost.Clear);

        // Uriel
        CoreUpdateBehavior.Actions.Add(UrielClient.Pump);
        CoreUpdateBehavior.Actions.Add(TickUriel);
        ChatReceivePatch.Handlers.Add(OnUrielLine);
        WorldTeardownPatch.Resets.Add(UrielFeatureState.Reset);
        WorldTeardownPatch.Resets.Add(UrielEvents.Reset);
        WorldTeardownPatch.Resets.Add(UrielClient.Reset);

        // Faust
        ChatReceivePatch.Handlers.Add(OnFaustLine);

        LogUtils.LogInfo("Garrivo loaded.");
    }

    /// <summary>Nyar's protocol lines go to its client, every line to its reply captures; none is claimed.</summary>
    private static bool OnNyarLine(string line)
    {
        NyarCapture.Observe(line);
        if (NyarWireParser.IsNyarLine(line)) NyarProtocolService.HandleLine(line);
        return false;
    }

    /// <summary>Faust's lines go to its diagnostics log; none is claimed.</summary>
    private static bool OnFaustLine(string line)
    {
        if (FaustWireParser.IsFaustLine(line)) FaustDiag.LogIn(line);
        return false;
    }

    /// <summary>Uriel's feature picture, control replies and castle events read every line; none is claimed.</summary>
    private static bool OnUrielLine(string line)
    {
        UrielFeatureState.Observe(line);
        UrielEvents.Observe(line);
        return false;
    }

    private static float _nextUrielTick;

    /// <summary>The control windows' deadlines, on a 2 s cadence.</summary>
    private static void TickUriel()
    {
        if (Time.realtimeSinceStartup < _nextUrielTick) return;
        _nextUrielTick = Time.realtimeSinceStartup + 2f;
        UrielFeatureState.Tick();
    }
}
