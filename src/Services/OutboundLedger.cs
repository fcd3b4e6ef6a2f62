using Garrivo.Utils;
using System;

namespace Garrivo.Services;

/// <summary>
/// Records when mod commands leave, so the vanilla-chat filter can answer
/// one question: did someone ask their server to do this, or did a mod do
/// it on its own?
///
/// Commands are classified by owner: each installed mod is recognised by
/// its own command token, and anything else counts as Mod.Other.
///
/// VCF SUPPRESSION GATING: the vanilla-chat suppression is off by default.
/// VcfSuppressionAllowed is false until VanillaHookInstalled is set.
///
/// Logging of user commands is diagnostic-only and applies to any non-Other mod.
/// </summary>
internal static class OutboundLedger
{
    /// <summary>Vanilla-chat suppression window for protocol replies: 5s.</summary>
    public const float VcfWindowSeconds = 5f;
    /// <summary>User-typed protocol window: 10s.</summary>
    public const float UserProtocolWindowSeconds = 10f;
    /// <summary>
    /// Starting at negative infinity makes Now minus it positive infinity, so every "sent recently"
    /// check is false until the first send.
    /// </summary>
    private static float _lastBackground = float.NegativeInfinity;
    private static float _lastUser = float.NegativeInfinity;
    /// <summary>
    /// Last time the USER typed a command of this mod, indexed by Mod.
    /// Per-mod matters: the user typing .nyar must never excuse a Faust failure.
    /// </summary>
    private static readonly float[] _lastUserByMod = new float[]
    {
        float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity
    };

    /// <summary>
    /// Which installed mod owns a chat line, by its command token. Other
    /// covers everything Garrivo doesn't filter. Token-exact: ".nyarest"
    /// must not inherit ".nyar"'s window.
    /// </summary>
    public enum Mod { Other, Beelz, Uriel, Faust, Nyar }

    public static Mod ModOf(string text)
    {
        if (string.IsNullOrEmpty(text)) return Mod.Other;
        var t = text.TrimStart();
        if (StartsCmd(t, ".nyar")) return Mod.Nyar;
        if (StartsCmd(t, ".faust")) return Mod.Faust;
        if (StartsCmd(t, ".beelz")) return Mod.Beelz;
        if (StartsCmd(t, ".uriel")) return Mod.Uriel;
        return Mod.Other;
    }

    /// <summary>
    /// The token must be followed by whitespace or end the line, so ".nyarest" falls to Other while
    /// ".NYAR go" is Nyar, since case is ignored.
    /// </summary>
    private static bool StartsCmd(string t, string root)
        => t.StartsWith(root, StringComparison.OrdinalIgnoreCase)
           && (t.Length == root.Length || char.IsWhiteSpace(t[root.Length]));

    // ---- recency ring -------------------------------------------------
    // Named-reply attribution needs every command Garrivo sent recently, not
    // just the latest. 24 slots, allocation-free.
    private static readonly (string Text, float Time)[] _recentBg = new (string, float)[24];
    private static int _recentBgNext;

    /// <summary>
    /// Real time keeps the windows running even when the game's time scale is paused or slowed.
    /// </summary>
    private static float Now => UnityEngine.Time.realtimeSinceStartup;

    /// <summary>
    /// Garrivo-originated command traffic: stamps the background time and
    /// adds the command to the recency ring.
    /// </summary>
    public static void RecordBackground(string text)
    {
        if (!IsCommand(text)) return;
        _lastBackground = Now;
        // Text is stored trimmed so surrounding spaces don't stop the substring match. After 24
        // commands the oldest slot is overwritten.
        _recentBg[_recentBgNext] = (text.Trim(), Now);
        _recentBgNext = (_recentBgNext + 1) % _recentBg.Length;
    }

    /// <summary>
    /// True when a line (rich-text tags stripped) contains a command Garrivo
    /// sent within the given number of seconds: such a line is an echo of
    /// that command, not a server's answer.
    /// </summary>
    public static bool NamesRecentBackgroundCommand(string line, float seconds)
    {
        if (string.IsNullOrEmpty(line)) return false;
        // Tags are removed first so a coloured echo still contains the plain command text.
        var plain = System.Text.RegularExpressions.Regex.Replace(line, "<[^>]*>", "");
        var now = Now;
        foreach (var (text, time) in _recentBg)
        {
            // Slots never written, or cleared by Reset, hold null text and are skipped. A command
            // sent at t=100 with seconds=5 still counts at 104.9 but not at 105.
            if (string.IsNullOrEmpty(text) || now - time >= seconds) continue;
            if (plain.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) return true;
        }
        return false;
    }

    /// <summary>
    /// A chat line the USER typed; source names the surface that saw it.
    /// </summary>
    public static void RecordUser(string text, string source)
    {
        if (!IsCommand(text)) return;
        var now = Now;
        _lastUser = now;
        var mod = ModOf(text);
        // This array has one slot per enum value, Other included, so it must grow whenever Mod
        // does.
        _lastUserByMod[(int)mod] = now;
        if (mod != Mod.Other && AnyDiagnosticsOn())
            LogUtils.LogInfo($"[Chat] you sent ({source}): {text.Trim()}");
    }

    /// <summary>User typed any command within the window — the "they asked, so this reply is expected" permission.</summary>
    public static bool UserSentRecently(float seconds) => Now - _lastUser < seconds;
    /// <summary>Garrivo sent a background command within the window.</summary>
    public static bool BackgroundSentRecently(float seconds) => Now - _lastBackground < seconds;
    /// <summary>User sent a command of THIS mod within the window: a response answering it is expected output, not a problem.</summary>
    public static bool UserSentToModRecently(Mod mod, float seconds)
        => Now - _lastUserByMod[(int)mod] < seconds;

    /// <summary>
    /// Vanilla-chat suppression: off until the vanilla hook is marked installed.
    /// </summary>
    public static bool VanillaHookInstalled = false;
    public static bool VcfSuppressionAllowed => VanillaHookInstalled;

    /// <summary>
    /// This returns every stamp and the ring to their startup state, so no window carries over.
    /// </summary>
    public static void Reset()
    {
        _lastBackground = float.NegativeInfinity;
        _lastUser = float.NegativeInfinity;
        Array.Clear(_recentBg, 0, _recentBg.Length);
        _recentBgNext = 0;
        for (var i = 0; i < _lastUserByMod.Length; i++) _lastUserByMod[i] = float.NegativeInfinity;
    }

    /// <summary>
    /// Only lines starting with "." after leading whitespace count. Plain chat never stamps any
    /// time.
    /// </summary>
    private static bool IsCommand(string text)
        => !string.IsNullOrEmpty(text) && text.TrimStart().StartsWith(".", StringComparison.Ordinal);

    private static bool AnyDiagnosticsOn()
        => Config.Settings.DiagnosticMode || Config.Settings.NyarDiagnostics || Config.Settings.FaustDiagnostics
        || Config.Settings.BeelzDiagnostics || Config.Settings.UrielDiagnostics;
}
