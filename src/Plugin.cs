using BepInEx;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using Garrivo.Behaviors;
using Garrivo.Config;
using Garrivo.Patches;
using Garrivo.Services;
using Garrivo.UI;
using Garrivo.Utils;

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
        LogUtils.LogInfo("Garrivo loaded.");
    }
}
