namespace Garrivo.Services.Faust;

/// <summary>
/// Opt-in raw Gate traffic logging, off by default.
///
/// It is enabled by <c>FaustDiagnostics</c>, or by the general <c>DiagnosticMode</c> so that one switch
/// turns on all support output.
/// </summary>
internal static class FaustDiag
{
    /// <summary>
    /// Read on every call, so either setting turns logging on.
    /// </summary>
    public static bool Enabled => Config.Settings.FaustDiagnostics || Config.Settings.DiagnosticMode;

    /// <summary>Raw inbound message, logged as received.</summary>
    public static void LogIn(string raw)
    {
        // Null or empty input is dropped, so no bare prefix lines are logged.
        if (!Enabled || string.IsNullOrEmpty(raw)) return;
        // "<<" marks inbound traffic.
        Garrivo.Utils.LogUtils.LogInfo("[Faust][diag] << " + raw);
    }

    public static void Log(string msg)
    {
        if (!Enabled || string.IsNullOrEmpty(msg)) return;
        Garrivo.Utils.LogUtils.LogInfo("[Faust][diag] " + msg);
    }
}
