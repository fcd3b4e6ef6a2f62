using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using BepInEx;

namespace Garrivo.Services;

/// <summary>
/// Bloodcraft's signed client messages. A message is "&lt;payload&gt;|&lt;signature&gt;", the
/// signature being the Base64 HMAC-SHA256 of the payload under the key the server shares in
/// secrets.json ({"SharedKey": "&lt;Base64 key&gt;"}, in the mod's config folder). Only a message
/// that passes the check is taken; the latest is kept as the current Bloodcraft data.
/// </summary>
internal static class EclipseProtocolService
{
    private const string ECLIPSE_ASSEMBLY = "Eclipse";

    internal static string SecretsPath => Path.Combine(Paths.ConfigPath, "Garrivo", "secrets.json");

    /// <summary>The payload of the last message that passed the check.</summary>
    public static string LatestMessage { get; private set; }

    /// <summary>The Eclipse client mod is loaded beside Garrivo.</summary>
    public static bool IsEclipseModLoaded()
        => AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == ECLIPSE_ASSEMBLY);

    public static bool TryHandleServerMessage(string message)
    {
        int bar = message?.LastIndexOf('|') ?? -1;
        byte[] key = _key ??= SharedKey();
        if (bar < 0 || key == null) return false;
        string payload = message[..bar];
        byte[] signature = new byte[32];
        if (!Convert.TryFromBase64String(message[(bar + 1)..], signature, out int length) || length != signature.Length) return false;
        if (!CryptographicOperations.FixedTimeEquals(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(payload)), signature)) return false;
        LatestMessage = payload;
        return true;
    }

    /// <summary>Read once it is there; packets can come ten times a second.</summary>
    private static byte[] _key;

    /// <summary>The key from secrets.json, or null while there is none to read.</summary>
    private static byte[] SharedKey()
    {
        if (!File.Exists(SecretsPath)) return null;
        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(SecretsPath));
        return doc.RootElement.TryGetProperty("SharedKey", out JsonElement key) ? Convert.FromBase64String(key.GetString()) : null;
    }
}
