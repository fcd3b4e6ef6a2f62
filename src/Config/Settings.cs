/*
 * Holds the client's user options as BepInEx config entries. Bind registers each key under its
 * section with a default and a description, and every read-only property fetches its entry's
 * current Value when read. The static constructor runs Bind once against a ConfigFile it creates
 * itself, so every field is non-null before the plugin's first call. A later Bind call from the
 * plugin replaces all the fields with entries from the real file.
 */
using BepInEx.Configuration;

namespace Garrivo.Config;

/// <summary>
/// The mod's settings, bound to its BepInEx config file. Each property reads its entry on every
/// call, so a change takes effect at once.
/// </summary>
internal static class Settings
{
    /// <summary>
    /// Each Bind call overwrites every one of these fields, so the properties always read the
    /// entries from the most recent file passed in. Nothing caches a Value between calls.
    /// </summary>
    private static ConfigEntry<bool> _diagnosticMode, _nyarDiagnostics, _faustDiagnostics, _beelzDiagnostics, _urielDiagnostics;
    private static ConfigEntry<bool> _nyarToasts, _nyarToastWaveWarn, _nyarToastWave, _nyarToastStartEnd, _nyarToastKillswitch, _nyarToastLogin;
    private static ConfigEntry<float> _nyarToastSeconds;
    private static ConfigEntry<bool> _urielEventToasts, _useEmberglassBridge;

    /// <summary>The defaults hold until the plugin binds its own config file.</summary>
    static Settings() => Bind(new ConfigFile(""));

    /// <summary>
    /// The master DiagnosticMode flag and the four per-mod flags are separate entries, and nothing
    /// here combines them. Any "all logs on" behaviour has to be applied where they are read.
    /// </summary>
    public static bool DiagnosticMode => _diagnosticMode.Value;
    public static bool NyarDiagnostics => _nyarDiagnostics.Value;
    public static bool FaustDiagnostics => _faustDiagnostics.Value;
    public static bool BeelzDiagnostics => _beelzDiagnostics.Value;
    public static bool UrielDiagnostics => _urielDiagnostics.Value;
    public static bool NyarToasts => _nyarToasts.Value;
    /// <summary>
    /// Bind gives this float no acceptable-value range, so whatever number the file holds,
    /// including zero or a negative one, reaches callers unchanged.
    /// </summary>
    public static float NyarToastSeconds => _nyarToastSeconds.Value;
    public static bool NyarToastWaveWarn => _nyarToastWaveWarn.Value;
    public static bool NyarToastWave => _nyarToastWave.Value;
    public static bool NyarToastStartEnd => _nyarToastStartEnd.Value;
    public static bool NyarToastKillswitch => _nyarToastKillswitch.Value;
    public static bool NyarToastLogin => _nyarToastLogin.Value;
    public static bool UrielEventToasts => _urielEventToasts.Value;
    /// <summary>Read once at load by the Emberglass bridge; a change needs a game restart.</summary>
    public static bool UseEmberglassBridge => _useEmberglassBridge.Value;

    /// <summary>
    /// Sections and keys are the names stored in the file. Renaming one makes BepInEx create a
    /// fresh entry at its default, and the old value is no longer read.
    /// </summary>
    internal static void Bind(ConfigFile config)
    {
        _diagnosticMode = config.Bind("Diagnostics", "DiagnosticMode", false, "Turns on every support log at once.");
        _nyarDiagnostics = config.Bind("Diagnostics", "NyarDiagnostics", false, "Log every Nyarlathotep command and reply.");
        _faustDiagnostics = config.Bind("Diagnostics", "FaustDiagnostics", false, "Log raw Faust traffic.");
        _beelzDiagnostics = config.Bind("Diagnostics", "BeelzDiagnostics", false, "Log every Beelzebub command and reply.");
        _urielDiagnostics = config.Bind("Diagnostics", "UrielDiagnostics", false, "Log every Uriel command and reply.");
        _nyarToasts = config.Bind("Nyarlathotep", "NyarToasts", true, "Show Nyarlathotep notices at the top of the screen.");
        _nyarToastSeconds = config.Bind("Nyarlathotep", "NyarToastSeconds", 6f, "How long a notice stays, in seconds.");
        _nyarToastWaveWarn = config.Bind("Nyarlathotep", "NyarToastWaveWarn", true, "Notice before a wave arrives.");
        _nyarToastWave = config.Bind("Nyarlathotep", "NyarToastWave", true, "Notice when a wave arrives.");
        _nyarToastStartEnd = config.Bind("Nyarlathotep", "NyarToastStartEnd", true, "Notice when an event starts or ends.");
        _nyarToastKillswitch = config.Bind("Nyarlathotep", "NyarToastKillswitch", true, "Notice when the kill switch ends every event.");
        _nyarToastLogin = config.Bind("Nyarlathotep", "NyarToastLogin", true, "Summary of running events after joining.");
        _urielEventToasts = config.Bind("Uriel", "UrielEventToasts", true, "Show castle event announcements as notices.");
        _useEmberglassBridge = config.Bind("Bloodcraft", "UseEmberglassBridge", false, "Use Emberglass bridge: receive Bloodcraft data over the Emberglass client mod (experimental; restart to apply).");
    }
}
