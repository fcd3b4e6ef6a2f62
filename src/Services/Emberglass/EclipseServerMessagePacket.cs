namespace BloodcraftEclipseBridge.Messages;

/// <summary>
/// Bloodcraft's data packet on the Emberglass channel. Emberglass matches packets by their type's
/// full name, so the mod declares it under the server's name.
/// </summary>
public sealed class EclipseServerMessagePacket
{
    public string Message { get; set; }
}
