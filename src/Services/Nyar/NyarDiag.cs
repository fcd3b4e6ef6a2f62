/*
 * Writes Nyar diagnostic lines only while either setting is on, tagging raw incoming text with
 * "<<" and dropping null or empty input.
 */
using Garrivo.Config;
using Garrivo.Utils;

namespace Garrivo.Services.Nyar
{
    /// <summary>Diagnostic logging that never runs unless <see cref="Settings.NyarDiagnostics"/> or <see cref="Settings.DiagnosticMode"/> is true.</summary>
    internal static class NyarDiag
    {
        /// <summary>
        /// Evaluated on each call, so a change to either setting applies to the next log line.
        /// </summary>
        public static bool Enabled => Settings.NyarDiagnostics || Settings.DiagnosticMode;

        public static void LogIn(string raw)
        {
            if (!Enabled || string.IsNullOrEmpty(raw)) return;
            LogUtils.LogInfo("[Nyar][diag] << " + raw);
        }

        public static void Log(string msg)
        {
            if (!Enabled || string.IsNullOrEmpty(msg)) return;
            LogUtils.LogInfo("[Nyar][diag] " + msg);
        }
    }
}
