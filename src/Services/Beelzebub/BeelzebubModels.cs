/*
 * Defines two records: a named group with a Max value whose members match abilities by exact id or
 * by a "cat:"-prefixed category, and a snapshot of ability and transform counts with their
 * percentages.
 */
using System.Collections.Generic;

namespace Garrivo.Services.Beelzebub
{
    internal sealed record BeelzLockGroup(string Name, int Max, IReadOnlyList<string> Members)
    {
        public bool Covers(string abilityGuid, string category)
        {
            foreach (var m in Members)
            {
                // A "cat:" prefix in any letter case marks a category entry, which is compared
                // case-insensitively; any other entry must equal the ability id exactly and
                // case-sensitively.
                if (m.StartsWith("cat:", System.StringComparison.OrdinalIgnoreCase))
                {
                    if (string.IsNullOrEmpty(category)) continue;
                    // Substring(4) drops the four-character prefix, so "cat:Fire" gives "Fire".
                    var catKey = m.Substring(4);
                    if (catKey.Equals(category, System.StringComparison.OrdinalIgnoreCase)) return true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(abilityGuid) && m == abilityGuid) return true;
                }
            }
            // Also reached when Members is empty.
            return false;
        }
    }

    internal sealed record BeelzProgress(int AbilitiesCaptured, int AbilitiesTotal, float AbilitiesPct,
                                         int TransformsUnlocked, int TransformsTotal, float TransformsPct);
}
