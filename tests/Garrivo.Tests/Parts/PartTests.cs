/*
 * Tests the client's small policy and parsing pieces against shared static state: the accordion
 * rail and its RailMemory, ability cooldown shaping, Faust wire tags and their diagnostic logging,
 * Kindred command templates, VCF argument encoding, unit search and VBlood name lookup.
 * RailMemory, BeelzState, Settings and the localisation table are statics, so each test clears or
 * resets what it touches. The rail test imitates a UI round trip: Rail rebuilds the groups from
 * memory, a RailPolicy call returns changes, and Hold writes them back before the next step.
 */
using Garrivo.Config;
using Garrivo.Resources;
using Garrivo.Services;
using Garrivo.Services.Beelzebub;
using Garrivo.Services.Faust;
using Garrivo.Services.Kindred;
using Garrivo.UI.ModContent;
using Stunlock.Core;
using Stunlock.Localization;
using Xunit;

namespace Garrivo.Tests.Parts;

public class PartTests
{
    /// <summary>
    /// Each group's Expanded and Intent come from the current RailMemory, so a rail built after
    /// Hold shows the policy what earlier steps left behind.
    /// </summary>
    static List<RailGroup> Rail(params (string Title, bool Available)[] groups)
        => groups.Select(g => new RailGroup
        {
            Title = g.Title, IsMod = RailPolicy.IsModGroup(g.Title), Available = g.Available,
            Expanded = RailMemory.Expanded.GetValueOrDefault(g.Title),
            Intent = RailMemory.Intent.GetValueOrDefault(g.Title),
        }).ToList();

    /// <summary>
    /// Expand and intent entries are merged key by key, so groups missing from the changes keep
    /// their remembered values; UserTookControl is overwritten outright.
    /// </summary>
    static void Hold(RailChanges c)
    {
        foreach (var kv in c.Expand) RailMemory.Expanded[kv.Key] = kv.Value;
        foreach (var kv in c.Intent) RailMemory.Intent[kv.Key] = kv.Value;
        RailMemory.UserTookControl = c.UserTookControl;
    }

    [Fact]
    public void TheRailOpensTheOwnerUntilThePlayerChoosesAndKeepsTheirChoice()
    {
        // RailMemory is static, so earlier tests could otherwise leave expansions or a
        // taken-control flag behind.
        RailMemory.Clear();
        // With no player choice yet, only the owner "Uriel" is opened, and the other groups get no
        // entry at all, so the whole dictionary equals one pair.
        Hold(RailPolicy.Reconcile(Rail(("Bloodcraft", true), ("Uriel", true), ("Game UI", true)), "Uriel", true, RailMemory.UserTookControl));
        Assert.Equal(new Dictionary<string, bool> { ["Uriel"] = true }, RailMemory.Expanded);

        // A header click under accordion marks the player as in control, opens the clicked group,
        // closes the rest and records Uriel's intent as Closed.
        Hold(RailPolicy.HeaderClick(Rail(("Bloodcraft", true), ("Uriel", true), ("Game UI", true)), "Bloodcraft", accordion: true));
        Assert.True(RailMemory.UserTookControl);
        Assert.Equal((true, false), (RailMemory.Expanded["Bloodcraft"], RailMemory.Expanded["Uriel"]));
        Assert.Equal(RailIntent.Closed, RailMemory.Intent["Uriel"]);

        // Bloodcraft becomes unavailable and is collapsed, but Uriel stays closed because the
        // player has taken control and the owner is not reopened.
        Hold(RailPolicy.Reconcile(Rail(("Bloodcraft", false), ("Uriel", true), ("Game UI", true)), "Uriel", true, RailMemory.UserTookControl));
        Assert.False(RailMemory.Expanded["Bloodcraft"]);
        Assert.False(RailMemory.Expanded["Uriel"]);

        // Clicking Uriel's tab records it before the rail returns with Bloodcraft available again.
        Hold(RailPolicy.TabClick("Uriel"));
        Hold(RailPolicy.Reconcile(Rail(("Bloodcraft", true), ("Uriel", true)), "Bloodcraft", true, RailMemory.UserTookControl));
        // Both are remembered Open; under accordion the first in the list wins and the other's intent is dropped.
        Assert.Equal((true, false), (RailMemory.Expanded["Bloodcraft"], RailMemory.Expanded["Uriel"]));
        Assert.Equal(RailIntent.Closed, RailMemory.Intent["Uriel"]);
        // A header click on an unavailable group produces no expand changes.
        Assert.Empty(RailPolicy.HeaderClick(Rail(("Bloodcraft", false)), "Bloodcraft", true).Expand);
    }

    /// <summary>
    /// Only cooldown, scale and shaping vary; every other argument is an empty or zero filler.
    /// </summary>
    static BeelzAbilityInfo Ability(float cooldown, float scale, BeelzShaping shaping) => new(
        0, 'a', "", "", "", "", "", "", Array.Empty<string>(), "", "", cooldown, Array.Empty<string>(), false,
        true, "", 1f, scale, "", "", 0f, 0f, "", 0, false, shaping);

    [Fact]
    public void AnAbilitysCooldownTakesTheOverlayAndTheMinimumOnlyWhenTheServerAppliesThem()
    {
        // With runtime cooldowns unsupported, the configured minimum and shaping value have no
        // effect: 8 × 0.5 gives 4, a zero scale leaves 8 as it is, and a 1-second cooldown still
        // reports 1.
        BeelzState.SupportsRuntimeCooldowns = false;
        BeelzState.Config["Grant_MinimumCooldownSeconds"] = 6f;
        Assert.Equal(4f, Ability(8f, 0.5f, new BeelzShaping(2f)).EffectiveCooldownSeconds);
        Assert.Equal(1f, Ability(1f, 0.5f, null).EffectiveCooldownSeconds);
        Assert.Equal(8f, Ability(8f, 0f, null).EffectiveCooldownSeconds);

        // With support on, 8 × 0.5 = 4 rises to the 6-second configured minimum when shaping gives
        // 2, and to 10 when shaping gives 10.
        BeelzState.SupportsRuntimeCooldowns = true;
        Assert.Equal(6f, Ability(8f, 0.5f, new BeelzShaping(2f)).EffectiveCooldownSeconds);
        Assert.Equal(10f, Ability(8f, 0.5f, new BeelzShaping(10f)).EffectiveCooldownSeconds);
        // Clearing the config removes the minimum, so with no shaping value the scaled 4 comes
        // back.
        BeelzState.Config.Clear();
        Assert.Equal(4f, Ability(8f, 0.5f, new BeelzShaping(null)).EffectiveCooldownSeconds);
        // The flag is static, so it is reset for later tests.
        BeelzState.SupportsRuntimeCooldowns = false;

        // "9" is covered through "cat:Ranged" with category "ranged", "1234" by its exact id even
        // with no category, while "12345" is not covered by a shorter id.
        var group = new BeelzLockGroup("ranged", 1, new[] { "cat:Ranged", "1234" });
        Assert.True(group.Covers("9", "ranged"));
        Assert.True(group.Covers("1234", null));
        Assert.False(group.Covers("12345", ""));
    }

    [Fact]
    public void FaustTagsParseWithTypedGettersAndItsDiagnosticsLogOnlyWhenOn()
    {
        // The results show underscores read as spaces through GetText, "on=1" read as true, an
        // empty value still counting as present, and GetClean returning empty for x=-1.
        var line = FaustWireParser.Parse("[FAUST:claim] region=Dunley_Farmlands owner=Ana level=3 on=1 classland= x=-1");
        Assert.Equal(("claim", "Dunley Farmlands", 3, true), (line.Tag, line.GetText("region"), line.GetInt("level"), line.GetBool("on")));
        Assert.True(line.Has("classland"));
        Assert.Equal("", line.GetClean("x"));
        // A missing key falls back to the default passed in.
        Assert.Equal(7, line.GetInt("missing", 7));
        // An empty tag or a line without the bracketed tag parses to null.
        Assert.Null(FaustWireParser.Parse("[FAUST:] x=1"));
        Assert.Null(FaustWireParser.Parse("Faust says hello"));

        // Diagnostics are off here, so a tagged line adds nothing to the log.
        var host = TestHost.Fresh();
        host.ServerSays("[FAUST:castle] owner=Ana land=North");
        Assert.Empty(TestHost.Log);
        // Settings are bound to a config file with FaustDiagnostics on, then rebound to an empty
        // path before asserting, so the setting does not carry into later tests.
        string cfg = Path.Combine(BepInEx.Paths.ConfigPath, "faust-on.cfg");
        File.WriteAllText(cfg, "[Diagnostics]\nFaustDiagnostics = true\n");
        Settings.Bind(new BepInEx.Configuration.ConfigFile(cfg));
        host.ServerSays("[FAUST:castle] owner=Ana land=North");
        host.ServerSays("Faust says hello");
        Settings.Bind(new BepInEx.Configuration.ConfigFile(""));
        // Only the tagged line is logged, prefixed with "<<"; the untagged line reaches chat
        // instead, and the tagged one never does.
        Assert.Equal(new[] { "Info: [Faust][diag] << [FAUST:castle] owner=Ana land=North" }, TestHost.Log);
        Assert.Equal(new[] { "Faust says hello" }, TestHost.Chat);
    }

    [Fact]
    public void KindredTemplatesNameTheirQuotedAndBlankableFields()
    {
        // Templates are keyed by name so single fields can be checked.
        var all = KindredAdminCommands.All().ToDictionary(t => t.Name, t => t.Value);
        Assert.Equal(".rename {player} {newName}", all["RenamePlayer"]);
        // Quoting and blankability are read from the template text, so passing the name
        // "ClanRename" instead finds nothing.
        Assert.True(KindredAdminCommands.IsQuoted(all["ClanRename"], "leaderName"));
        Assert.True(KindredAdminCommands.IsBlankable(all["ClanRename"], "leaderName"));
        Assert.False(KindredAdminCommands.IsBlankable(all["ClanRename"], "newClanName"));
        Assert.False(KindredAdminCommands.IsQuoted("ClanRename", "leaderName"));
        // Every declared field must appear as a {field} placeholder in its own template.
        foreach (var (_, template, field) in KindredAdminCommands.Declarations())
            Assert.Contains("{" + field + "}", template);
    }

    [Fact]
    public void VcfArgumentsAreQuotedOrRefused()
    {
        // Input is trimmed and wrapped in double quotes; embedded quotes, line separators such as
        // U+2028 and whitespace-only input are refused with a message.
        Assert.True(VcfArg.TryEncode("  Red Fox ", out string token, out _));
        Assert.Equal("\"Red Fox\"", token);
        Assert.False(VcfArg.TryEncode("Fox\"", out _, out string error));
        Assert.Equal("can't contain a double quote", error);
        Assert.False(VcfArg.TryEncode("Fox\u2028", out _, out error));
        Assert.Equal("can't contain a line break", error);
        Assert.False(VcfArg.TryEncode("  ", out _, out error));

        // A comma works as the decimal point, "-0" becomes "0", and values with more fractional
        // digits than allowed (3.125 with 2), exponent notation, or values outside the min–max
        // range (11 above 10) are refused.
        Assert.True(VcfArg.TryDecimal(" 1,5 ", 0, 10, 2, out string text));
        Assert.Equal("1.5", text);
        Assert.True(VcfArg.TryDecimal("-0", -1, 1, 0, out text));
        Assert.Equal("0", text);
        Assert.False(VcfArg.TryDecimal("3.125", 0, 10, 2, out _));
        Assert.False(VcfArg.TryDecimal("1e3", 0, 10000, 2, out _));
        Assert.False(VcfArg.TryDecimal("11", 0, 10, 2, out _));
    }

    [Fact]
    public void UnitSearchMatchesEveryWordAgainstHandleOrFaction()
    {
        // Every word must match the handle or the faction: "wolves vb" keeps only the VBlood wolf.
        Assert.Equal(new[] { "CHAR_Forest_Wolf", "CHAR_Forest_Wolf_VBlood" }, UnitCatalog.Search("forest wolf").Select(r => r.Handle));
        Assert.Equal(new[] { "CHAR_Forest_Wolf_VBlood" }, UnitCatalog.Search("wolves vb").Select(r => r.Handle));
        // Results pair a display label, holding the faction and level in a grey color tag, with
        // the handle.
        Assert.Contains(("Bandit Thug  <color=#888888>(Bandits · L16)</color>", "CHAR_Bandit_Thug"), UnitCatalog.Search("CHAR_Bandit_Thug"));
        // A max of 0 still returns one result.
        Assert.Single(UnitCatalog.Search("wolf", max: 0));
        // Input made only of separators yields no results.
        Assert.Empty(UnitCatalog.Search(" _ "));
    }

    [Fact]
    public void VBloodNamesResolveThroughTheGamesLocalisationTable()
    {
        // With the game's table empty, nothing resolves and IsReady stays false.
        Localization.LocalizedStrings.Clear();
        Assert.False(VBloodLocalization.TryResolveLocalized("Adam der Erstgeborene", out _));
        Assert.False(VBloodLocalization.IsReady);
        Localization.LocalizedStrings[AssetGuid.FromString("590ff5f7-b82f-47cc-9545-57e2b33996c6")] = "Adam der Erstgeborene";
        // Lookup ignores case and surrounding spaces and returns the canonical English name for
        // the entry under that GUID.
        Assert.True(VBloodLocalization.TryResolveLocalized("  adam der erstgeborene ", out string canonical));
        Assert.Equal("Adam the Firstborn", canonical);
        Assert.False(VBloodLocalization.TryResolveLocalized("Nobody", out _));
    }
}
