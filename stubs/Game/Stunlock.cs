// Stand-in for Stunlock.Core and Stunlock.Localization: asset ids and the game's localisation
// table, which the caller (the host, a test) fills.
namespace Stunlock.Core
{
    public readonly record struct AssetGuid(Guid Value)
    {
        public static AssetGuid FromString(string text) => new AssetGuid(Guid.Parse(text));
    }
}

namespace Stunlock.Localization
{
    public static class Localization
    {
        /// <summary>The client language's strings by key; empty until the game has loaded them.</summary>
        public static readonly Dictionary<Stunlock.Core.AssetGuid, string> LocalizedStrings = new();
    }
}
