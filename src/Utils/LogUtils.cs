using BepInEx.Logging;
using Garrivo.Config;

namespace Garrivo.Utils;

/// <summary>The mod's log, over the plugin's BepInEx log. Silent until the plugin sets it.</summary>
internal static class LogUtils
{
    internal static ManualLogSource Log;

    public static void LogInfo(string message) => Log?.LogInfo(message);
    public static void LogWarning(string message) => Log?.LogWarning(message);
    public static void LogError(string message) => Log?.LogError(message);
    public static void LogDebug(string message) => Log?.LogDebug(message);

    /// <summary>Support output: written only while DiagnosticMode is on.</summary>
    public static void LogDiagnostic(string message)
    {
        if (Settings.DiagnosticMode) Log?.LogInfo(message);
    }
}
