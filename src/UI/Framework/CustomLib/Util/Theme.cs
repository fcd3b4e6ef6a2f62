namespace Garrivo.UI.Framework.CustomLib.Util;

internal static class Theme
{
    /// <summary>A font size for the overlay layer; the overlay has no scale setting, so it is the size given.</summary>
    public static int ScaledOverlay(int size) => size;
}
