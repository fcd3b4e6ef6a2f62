namespace Garrivo.Services.Beelzebub;

/// <summary>An ability's config overlay from the server; a null value leaves the catalog's.</summary>
internal sealed record BeelzShaping(float? Cooldown);

/// <summary>What the Beelzebub server said about itself: its runtime overlay and its config values.</summary>
internal static class BeelzState
{
    /// <summary>The server applies config cooldown overrides at run time.</summary>
    public static bool SupportsRuntimeCooldowns { get; internal set; }

    /// <summary>The server's numeric config values, by key.</summary>
    internal static readonly Dictionary<string, float> Config = new(StringComparer.Ordinal);

    /// <summary>A numeric config value; 0 when the server has not said it.</summary>
    public static float ConfigFloat(string key) => Config.TryGetValue(key, out float value) ? value : 0f;
}
