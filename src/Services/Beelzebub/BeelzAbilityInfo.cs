using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BepInEx;
using ProjectM;
using Unity.Entities;

namespace Garrivo.Services.Beelzebub;

/// <summary>
/// One ability the Beelzebub service can grant, with its catalog data and
/// its config overlay.
/// </summary>
internal sealed record BeelzAbilityInfo(
    int Index, char Source,
    string UnitGuid, string UnitName,
    string AbilityGuid, string AbilityName,
    string Label, string Desc,
    System.Collections.Generic.IReadOnlyList<string> Weapons, string WeaponAnim, string School,
    float CooldownSeconds, System.Collections.Generic.IReadOnlyList<string> Forms, bool TransformOnly,
    bool Enabled, string Difficulty, float DamageScale, float CooldownScale,
    string Category, string CategoryOverride,
    float CastTimeSeconds, float Range, string Behavior, int Phase, bool AllowDenied,
    BeelzShaping? Shaping,
    string Condition = "",
    System.Collections.Generic.IReadOnlyList<string>? ConditionMods = null,
    string ConditionSource = "",
    string ReviewStatus = "", string ReviewTag = "",
    int? SourceLevel = null, string SourceTier = "",
    bool IsVBlood = false,
    System.Collections.Generic.IReadOnlyList<string>? FormBlocks = null,
    System.Collections.Generic.IReadOnlyList<string>? WeaponBlocks = null,
    // DamageMode verdict and a review note naming the catalog scalar
    // actually scaling its damage. Empty/NULL when none.
    string DamageMode = "", float? DamageScaleEff = null, string Attribution = "",
    // Exact deployment Power of a summon.
    float? SummonPower = null,
    // Actionbar mechanics: "charges" = resource-pool bar,
    // "cooldown" = cast-consumed bar, empty = no actionbar entry.
    string CooldownMode = "")
{
    /// <summary>
    /// True when the ability has its own resource bar ("charges" cooldown mode).
    /// </summary>
    public bool UsesCharges =>
        CooldownMode.Equals("charges", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Effective per-cast cooldown in seconds (catalog value, or the config
    /// override when the runtime overlay is on).
    /// </summary>
    public float EffectiveCooldownSeconds
    {
        get
        {
            // A zero or negative scale means "unscaled" rather than collapsing the cooldown to the
            // 1 s floor.
            float mult = CooldownScale <= 0f ? 1f : CooldownScale;

            // Without the runtime overlay, the Shaping override and the configured minimum are
            // both ignored.
            if (!BeelzState.SupportsRuntimeCooldowns)
                return Math.Max(1f, CooldownSeconds * mult);

            // A Shaping cooldown replaces the scaled catalog value outright, so CooldownScale is
            // not applied to it. Without one, 8 s at scale 0.5 gives 4 s.
            float cd = Shaping?.Cooldown ?? CooldownSeconds * mult;
            float min = BeelzState.ConfigFloat("Grant_MinimumCooldownSeconds");
            // The configured minimum only applies when it is positive.
            if (min > 0f && cd < min) cd = min;
            // The 1 s floor holds on both paths, even when the configured minimum is lower.
            return Math.Max(1f, cd);
        }
    }
}
