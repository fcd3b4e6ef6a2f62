/*
 * Maps V-Blood names as shown in the client's language back to their canonical English names,
 * using a fixed table of localization keys to English names. TryResolveLocalized is the only entry
 * point. On its first use, and again after any failed attempt, it calls TryBuild, which looks up
 * each key in the game's loaded localized strings and inverts the results into a case-insensitive
 * map from localized name to English name. Once a build yields at least one name, that map is kept
 * for the rest of the session and IsReady turns true.
 */
using System;
using System.Collections.Generic;
using Garrivo.Utils;
using Stunlock.Core;
using Stunlock.Localization;

namespace Garrivo.Resources;

public static class VBloodLocalization
{
    // Localized (client-language) display name → canonical English name. Built lazily from the game's
    // own Localization.LocalizedStrings; a failed build is retried on the next lookup.
    private static Dictionary<string, string>? _localizedToCanonical;

    /// <summary>
    /// This becomes true only through a lookup, since nothing else calls TryBuild; checking it
    /// before any TryResolveLocalized call reports false even when the game's tables are already
    /// loaded.
    /// </summary>
    public static bool IsReady => _localizedToCanonical != null;

    /// <summary>Resolve a client-language v-blood name (as the user typed/spoke it) to its canonical
    /// English name. False until the game's localization tables are populated or the name isn't listed.</summary>
    public static bool TryResolveLocalized(string? ingameName, out string? canonical)
    {
        canonical = null;
        // Null or empty input fails without touching the tables, so it never triggers a build.
        if (string.IsNullOrEmpty(ingameName)) return false;
        // After one successful build the map is never rebuilt, so names the game localizes later
        // in the session are not picked up.
        if (_localizedToCanonical == null && !TryBuild()) return false;
        // Input is trimmed to match the trimmed keys, so if the client text is "Xyz", typing "
        // xyz " still resolves. A name that is found but maps to an empty canonical value counts
        // as a miss.
        return _localizedToCanonical!.TryGetValue(ingameName.Trim(), out canonical) && !string.IsNullOrEmpty(canonical);
    }

    private static bool TryBuild()
    {
        // The outer catch covers failures in reaching the localization table itself. They are
        // logged at debug level and reported as false, so a later lookup retries.
        try
        {
            // Case-insensitive keys let the user's input match regardless of letter case.
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in _keyToCanonical)
            {
                // Each entry has its own catch, so a key that fails to parse or look up is skipped
                // instead of aborting the whole build.
                try
                {
                    // Each key string is parsed into an AssetGuid to query the localized-string
                    // table, and keys with missing or empty text are left out. When two keys share
                    // the same localized text, the later one enumerated overwrites the earlier, so
                    // the map can hold fewer names than the table.
                    if (Localization.LocalizedStrings.TryGetValue(AssetGuid.FromString(kv.Key), out string localized) && !string.IsNullOrEmpty(localized))
                        map[localized.Trim()] = kv.Value;
                }
                catch { }
            }
            // If nothing resolved, the field stays null, so the next lookup retries the whole
            // build instead of caching an empty map.
            if (map.Count == 0) return false;
            _localizedToCanonical = map;
            // The count is logged against the table size, for example 60/65 when five keys had no
            // text or collided with another key's text.
            LogUtils.LogInfo($"VBloodLocalization: resolved {map.Count}/{_keyToCanonical.Count} V-Blood name(s) in the client language.");
            return true;
        }
        catch (Exception ex) { LogUtils.LogDebug($"VBloodLocalization.TryBuild: {ex.Message}"); return false; }
    }

    // Localization key (asset GUID string) → canonical English v-blood name.
    private static readonly Dictionary<string, string> _keyToCanonical = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        { "590ff5f7-b82f-47cc-9545-57e2b33996c6", "Adam the Firstborn" },
        { "ba73c4c9-c890-4a32-a589-8e061b011773", "Albert the Duke of Balaton" },
        { "4ec97a89-7b65-4343-8036-a534785882f6", "Alpha the White Wolf" },
        { "59af5689-73bc-49cc-ae20-d893a65ecb2b", "Angram the Purifier" },
        { "de6bdc63-562d-4441-ac1a-9e5456ea4629", "Azariel the Sunbringer" },
        { "6d8b0943-47ab-49a7-8420-46a46fb4624b", "Bane the Shadowblade" },
        { "9c7c1ef0-cf92-412a-adde-053a6018de47", "Baron du Bouchon the Sommelier" },
        { "fb3e731a-933b-4ff8-b5ef-ae1aa49d711b", "Beatrice the Tailor" },
        { "4d645623-80e5-4d9e-b2a2-be0f7ca4b137", "Ben the Old Wanderer" },
        { "460f5eef-29f9-4bab-a9b8-6541b24c99aa", "Christina the Sun Priestess" },
        { "83409624-6b4e-4a09-97cb-5dd633d811e2", "Clive the Firestarter" },
        { "846da9a8-95af-458f-9e07-d504c69917b9", "Cyril the Cursed Smith" },
        { "c5c0bcf8-6a58-457e-ab06-e9e16035b9ad", "Domina the Blade Dancer" },
        { "d4c423dd-de78-4652-8e07-aea40e51f4ec", "Dracula the Immortal King" },
        { "9163ff1b-1784-461c-9867-a2eaecb9e9bb", "Errol the Stonebreaker" },
        { "9afaaaa5-61e2-4132-aae1-2af99c7be5bc", "Finn the Fisherman" },
        { "e3e5021f-a812-495c-83c4-2ead6fe8ddae", "Foulrot the Soultaker" },
        { "a9c38cae-4d12-44dd-b1d8-876b905baae2", "Frostmaw the Mountain Terror" },
        { "d7f5b785-a846-4f9e-be66-a20bf57db6c6", "General Cassius the Betrayer" },
        { "d553ccd2-fb35-49dc-aee6-0a8eb330f124", "General Valencia the Depraved" },
        { "15da3e2d-6b6b-49d4-b386-8e4fddd434b4", "Gorecrusher the Behemoth" },
        { "886eb898-df5a-460d-8525-04251a5ed23d", "Goreswine the Ravager" },
        { "98b27507-db6e-494b-9499-04a896c687da", "Grayson the Armourer" },
        { "3b5a9d1b-1f50-4d07-ad71-0204d54680ba", "Grethel the Glassblower" },
        { "bbcdac34-dbd1-4e96-86c7-02d685972271", "Henry Blackbrew the Doctor" },
        { "a174902c-6321-4470-ac8c-a0f430ad2ca0", "Jade the Vampire Hunter" },
        { "850d90b2-fcac-4988-bbeb-6b9e327ad036", "Keely the Frost Archer" },
        { "7b7b7478-a726-4b8e-a02a-59d839593d4d", "Kodia the Ferocious Bear" },
        { "fefef080-eb6a-49e1-bb2d-ab2b744751a0", "Kriig the Undead General" },
        { "b8977486-8c0f-48dc-b451-dbd0422dd81d", "Leandra the Shadow Priestess" },
        { "033181b8-c4ce-4ea8-bea4-45420555e4b4", "Lidia the Chaos Archer" },
        { "7fee9abd-d1cc-4a3b-b1a6-deb8d3fd3dac", "Lord Styx the Night Champion" },
        { "846528ce-861c-4516-8260-5d8147fd7c1a", "Mairwyn the Elementalist" },
        { "fec53478-9ae5-46d4-92c2-372a693d2e29", "Maja the Dark Savant" },
        { "a2fd6eb4-9553-4fa3-9553-b7e3e3ba06a7", "Matka the Curse Weaver" },
        { "e7644bef-0106-4ee5-9dec-e07daf4737a8", "Meredith the Bright Archer" },
        { "a52b8c47-9562-4119-b3c6-62213e43048b", "Morian the Stormwing Matriarch" },
        { "0404cf9d-9b94-43e2-afa1-c125ecdda2de", "Nicholaus the Fallen" },
        { "198d311b-92db-4b67-9c39-bfdec509b75b", "Octavian the Militia Captain" },
        { "cb492cc0-5523-4271-8c13-05ad5b97bb1c", "Polora the Feywalker" },
        { "3b0d06aa-66f3-4a99-a166-2a8349b14782", "Putrid Rat" },
        { "0d2e3f54-23b5-4ffd-b787-8c7a32235621", "Quincey the Bandit King" },
        { "2fc6d543-b4ef-46fc-acc8-a3cb3378e498", "Raziel the Shepherd" },
        { "69b296b9-b55b-4ef2-98b4-560fc7a32ea6", "Rufus the Foreman" },
        { "7e1a0761-1a1a-4766-9de1-4638156b5970", "Simon Belmont the Vampire Hunter" },
        { "9277b654-8567-49b5-8ec6-1e63aeb0184b", "Sir Magnus the Overseer" },
        { "3578461a-547d-4223-b4d6-1af8491dfdc8", "Solarus the Immaculate" },
        { "a7b2b314-aa8d-44a1-8ee4-c19115f30f05", "Talzur the Winged Horror" },
        { "10b52efc-9c24-4f0e-8dd1-0d83cfe46fc4", "Terah the Geomancer" },
        { "aa7475b0-6842-4c09-95d8-d9a07196510f", "Terrorclaw the Ogre" },
        { "bff27151-9d05-45a5-8438-eda9799414be", "Tristan the Vampire Hunter" },
        { "22ffd45f-259a-47a5-95fe-1d8d7849323d", "Ungora the Spider Queen" },
        { "df33d822-c589-4c09-a91e-ec3e0f28eafd", "Vincent the Frostbringer" },
        { "1f842f41-ebb2-4e69-b985-2f709c3bc9bf", "Voltatia the Power Master" },
        { "53d5aebb-d82b-4a94-a070-2d79d42a5760", "Ziva the Engineer" },
        { "c2517a6c-1fa5-4fb5-ace0-951589f1120e", "General Elena the Hollow" },
        { "7f5102ec-fa0d-449d-82c0-b1b29621109d", "Willfred the Village Elder" },
        { "65bd2953-493b-4699-94bd-a537768a2fc4", "Sir Erwin the Gallant Cavalier" },
        { "1d527ada-ec57-4fd8-8409-a857ff7286b0", "Gaius the Cursed Champion" },
        { "a7fabc15-6e38-440e-815c-8220cc5b05d5", "Stavros the Carver" },
        { "5111a5b4-42b2-4230-9018-94f9acf00a16", "Dantos the Forgebinder" },
        { "3e228167-88a2-410d-a13c-c4ca323ff414", "Lucile the Venom Alchemist" },
        { "e3a817b1-c662-4543-ba43-6688f75bcc7d", "Jakira the Shadow Huntress" },
        { "3f1dada3-dbf3-48fe-9bff-6b214a797a30", "Megara the Serpent Queen" },
    };
}
