using HarmonyLib;
using ProjectM;

namespace Garrivo.Patches;

// The client world is going away: every joined part drops what belonged to it.
[HarmonyPatch(typeof(ClientBootstrapSystem), nameof(ClientBootstrapSystem.OnDestroy))]
internal static class WorldTeardownPatch
{
    /// <summary>The parts' resets, run in order.</summary>
    internal static readonly List<Action> Resets = new();

    [HarmonyPrefix]
    static void Prefix()
    {
        foreach (Action reset in Resets) reset();
    }
}
