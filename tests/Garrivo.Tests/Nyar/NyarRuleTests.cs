/*
 * Tests the Nyar rules that need no server round trip: field value checks, save order, pool
 * batching and parsing of "event info" text. NyarFieldRules and NyarForm decide what may be sent
 * and in which order, NyarBatchFactory splits long pools under the command byte limit, and
 * NyarInfoParse turns card text into editor values. The last test drives NyarClient's queue, which
 * sends one command at a time and holds admin twins back while quarantined.
 */
using Garrivo.Services.Nyar;
using UnityEngine;
using Xunit;

namespace Garrivo.Tests.Nyar;

public class NyarRuleTests
{
    [Fact]
    public void FieldRulesCheckRangesNoneAndLists()
    {
        var radius = NyarFieldRules.Spec("action.radius");
        Assert.Null(NyarFieldRules.CheckValue(radius, "30"));
        // Blank input counts as empty, and the message gives the field's range.
        Assert.Equal("Type a value: 2-30 m.", NyarFieldRules.CheckValue(radius, " "));
        Assert.NotNull(NyarFieldRules.CheckValue(radius, "31"));
        // "none" depends on the field: refused for radius, accepted for pursuit.
        Assert.NotNull(NyarFieldRules.CheckValue(radius, "none"));
        Assert.Null(NyarFieldRules.CheckValue(NyarFieldRules.Spec("action.pursuit"), "none"));
        Assert.Equal("Remove the spaces: entries are separated by commas only.", NyarFieldRules.CheckUnitList("CHAR_A, CHAR_B", false));
        Assert.Equal("There's an empty entry (two commas, or a comma at an end).", NyarFieldRules.CheckUnitList("CHAR_A,", false));
        Assert.Equal("CHAR_A is in the pool twice.", NyarFieldRules.CheckPoolMembers(new[] { "CHAR_A", "CHAR_A" }));
    }

    [Fact]
    public void SaveOrderAndStartRulesKeepTheServerConsistentBetweenSends()
    {
        var ordered = NyarFieldRules.OrderForSave(new Dictionary<string, string>
        {
            ["action.bosses"] = "none",
            ["action.waveList.2.units"] = "CHAR_A:1",
            ["action.radius"] = "10",
            ["name"] = "Raid",
        });
        // Plain fields come first, then action fields, then wave-list entries, with bosses last,
        // whatever the input order.
        Assert.Equal(new[] { "name", "action.radius", "action.waveList.2.units", "action.bosses" }, ordered.Select(s => s.Key));
        // Choosing "cleared" for a wave's start sets two fields of that wave, whenCleared and
        // afterSeconds.
        Assert.Equal(new[] { "action.waveList.3.whenCleared", "action.waveList.3.afterSeconds" },
            NyarForm.SetsFor("action.waveList.3.start", "cleared").Select(s => s.Key));
        // A start value the editor does not know is refused.
        Assert.Equal("Pick when this wave starts.", NyarForm.CheckStart("soon"));
    }

    [Fact]
    public void PoolStepsFillTheFirstCommandThenAddOneMemberEach()
    {
        // Thirty long names exceed one command's byte limit, so the pool needs several steps.
        var members = Enumerable.Range(0, 30).Select(i => $"CHAR_Unit_Number_{i:00}").ToList();
        var batch = NyarBatchFactory.FromPool("ev1", "raiders", members);
        Assert.True(batch.Steps.Count > 1);
        Assert.All(batch.Steps, s => Assert.StartsWith(".nyar ", s.Command));
        // After the first step each one adds a single member as "+name", and Covers across all
        // steps gives back the members in order.
        Assert.All(batch.Steps.Skip(1), s => Assert.Equal("+" + s.Covers[0], s.Value));
        Assert.Equal(members, batch.Steps.SelectMany(s => s.Covers));
        // The first command is measured in UTF-8 bytes against MaxCommandBytes.
        Assert.True(System.Text.Encoding.UTF8.GetByteCount(batch.Steps[0].Command) <= NyarFieldRules.MaxCommandBytes);
    }

    [Fact]
    public void InfoParseReadsSpreadsWavesAndLocations()
    {
        // Values come as low, high, max, rate and pool; "+1 per kill" lacks the rest, so Spread
        // returns null.
        Assert.Equal(new[] { "1", "2", "8", "2", "marauders" },
            NyarInfoParse.Spread("+1-2 per kill from marauders, max 8, 2 per minute").Values);
        Assert.Null(NyarInfoParse.Spread("+1 per kill"));

        var waves = NyarInfoParse.Waves(new[]
        {
            "wave 1: 3 units (CHAR_A ×2, 1 from pack), at start",
            "wave 2: 1 units (CHAR_B ×1 elite), after 60 s or when cleared",
            "wave 3: 1 units (??), when cleared",
        });
        // "CHAR_A ×2, 1 from pack" becomes "CHAR_A:2,pool:pack:1"; "elite" sets HasExtras; "after
        // 60 s or when cleared" sets both start fields.
        Assert.Equal("CHAR_A:2,pool:pack:1", waves[0].Units);
        Assert.True(waves[1].HasExtras && waves[1].WhenCleared);
        Assert.Equal(60, waves[1].AfterSeconds);
        // Unreadable units "(??)" leave Units null.
        Assert.Null(waves[2].Units);

        // "around a player 10-40 m" gives aroundplayer with near 10 and far 40; a card with no
        // location gives an empty string.
        Assert.Equal("aroundplayer", NyarInfoParse.Location(new[] { "action: 2 waves every 30s, around a player 10-40 m, units 1 CHAR_A" }, out int near, out int far));
        Assert.Equal((10, 40), (near, far));
        Assert.Equal("", NyarInfoParse.Location(new[] { "action: empower Human" }, out _, out _));
    }

    [Fact]
    public void ClientQueueSendsOneAtATimeAndHoldsTwinsInQuarantine()
    {
        NyarServer.Detected(admin: true);
        NyarServer.Serve(12);
        NyarClient.Send(".nyar api status");
        NyarClient.Send(".nyar api status");
        NyarClient.EventStart("ev1");
        // SendNext jumps the queue, so in ten frames only that command goes out.
        NyarClient.SendNext(".nyar api me");
        int before = TestHost.Sent.Count;
        TestHost.Frames(10);
        Assert.Equal(new[] { ".nyar api me" }, TestHost.Sent.Skip(before));

        // Unanswered reads only free the slot; the twin after them, left unanswered too, starts a quarantine.
        TestHost.Frames(110);
        // The repeated status read goes out only once.
        Assert.Equal(new[] { ".nyar api me", ".nyar api status", ".nyar api event start ev1" }, TestHost.Sent.Skip(before));
        Assert.False(NyarClient.Quarantined);
        TestHost.Frames(55);
        // Fifty-five more frames without an answer to the twin turn quarantine on.
        Assert.True(NyarClient.Quarantined);

        NyarClient.EventStop("ev1");
        NyarClient.Send(".nyar api regions 1");
        TestHost.Frames(5);
        // During quarantine reads still go out while the new stop twin is held back.
        Assert.Equal(".nyar api regions 1", TestHost.Sent.Last());
        TestHost.ServerSays("[NYAR:ok] cmd=event verb=start id=ev1");
        // A late ok for the quarantined start does not set the result.
        Assert.NotEqual("Started ev1.", NyarState.LastResult);

        TestHost.Frames(110);
        // The held twin goes out once the quarantine ends.
        Assert.Contains(".nyar api event stop ev1", TestHost.Sent);
    }
}
