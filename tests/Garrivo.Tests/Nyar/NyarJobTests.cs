/*
 * Exercises the client for the Nyar server plugin, with NyarServer standing in for the server and
 * TestHost advancing frames. Detection probes with a version command after a settle delay; reads
 * and admin actions go out as ".nyar api" commands whose tagged reply lines fill NyarState when
 * the end line arrives, while player commands go out as plain ".nyar" messages. Event notices
 * become fading toasts, "event info" cards load into NyarForm, and NyarBatchRunner saves the
 * form's changes one command per step, stopping on a refusal or cancel.
 */
using Garrivo.Services.Nyar;
using UnityEngine;
using Xunit;

namespace Garrivo.Tests.Nyar;

public class NyarJobTests
{
    [Fact]
    public void DetectionProbesAfterTheSettleDelayAndGivesUpAfterItsBoundedProbes()
    {
        TestHost.Fresh();
        // No probe is sent for the first 38 frames; the first appears by frame 43.
        TestHost.Frames(38);
        Assert.Empty(TestHost.Sent);
        TestHost.Frames(5);
        Assert.Equal(new[] { ".nyar api version" }, TestHost.Sent);

        // Probing is bounded: twelve commands in all, then detection gives up and Nyar stays
        // absent.
        TestHost.Frames(600);
        Assert.Equal(12, TestHost.Sent.Count);
        Assert.True(NyarProtocolService.DetectionGaveUp);
        Assert.False(NyarState.Present);
    }

    [Fact]
    public void AVersionLineMarksNyarPresentWithItsApiAndAdminFlags()
    {
        NyarServer.Detected(admin: true, api: 5);
        Assert.True(NyarState.Present);
        Assert.Equal(5, NyarState.ApiVersion);
        Assert.True(NyarState.ServerAdmin);
        // The tagged version line is consumed, not shown in chat.
        Assert.DoesNotContain(TestHost.Chat, line => line.StartsWith("[NYAR:"));
    }

    [Fact]
    public void ReadsLandInStateOnTheirEndLineAndAskForLaterPages()
    {
        NyarServer.Detected(admin: true);
        // Serve answers sent commands with the lines the responder returns; commands not listed
        // fall back to NyarServer.Default.
        NyarServer.Serve(12, cmd => cmd switch
        {
            ".nyar api status" => new[] { "[NYAR:event] id=ev1 kind=units name=Bandit_raid state=running faction=Bandits left=300 wave=1/3 units=12 region=Farbane", "[NYAR:end] cmd=status page=1/1" },
            ".nyar api me" => new[] { "[NYAR:me] window=all name=Player kills=7 events=2", "[NYAR:end] cmd=me" },
            ".nyar api events 1" => new[] { "[NYAR:def] id=ev1 name=Bandit_raid enabled=1 trigger=timer action=units duration=600 state=ready", "[NYAR:end] cmd=events page=1/2" },
            ".nyar api events 2" => new[] { "[NYAR:def] id=ev2 name=Wolves enabled=0 trigger=timer action=units duration=300 state=off", "[NYAR:end] cmd=events page=2/2" },
            ".nyar api regions 1" => new[] { "[NYAR:region] id=Farbane events=1", "[NYAR:end] cmd=regions page=1/1" },
            ".nyar api templates 1" => new[] { "[NYAR:tpl] id=raid pillar=spawns trigger=timer duration=600 summary=A_raid", "[NYAR:end] cmd=templates page=1/1" },
            ".nyar api pillar list" => new[] { "[NYAR:pillar] id=spawns on=1", "[NYAR:end] cmd=pillar" },
            ".nyar api killswitch" => new[] { "[NYAR:ks] on=0 secs=0 events=0 units=0", "[NYAR:end] cmd=killswitch" },
            _ => NyarServer.Default(cmd),
        });
        // Underscores in names become spaces: "Bandit_raid" is shown as "Bandit raid".
        Assert.Equal("Bandit raid", Assert.Single(NyarState.ActiveEvents).Name);
        Assert.Equal(7, Assert.Single(NyarState.Me).Kills);
        // The events end line says page 1/2, so the client asks for page 2 and both definitions
        // land.
        Assert.Equal(new[] { "ev1", "ev2" }, NyarState.Defs.Select(d => d.Id));
        Assert.Equal("Farbane", Assert.Single(NyarState.RegionList).Id);
        Assert.Equal("raid", Assert.Single(NyarState.Templates).Id);
        Assert.True(Assert.Single(NyarState.Pillars).On);

        // RefreshTop queues a top read for the given stat, window and page; its reply sets Top.
        NyarProtocolService.RefreshTop("kills", "week", 1);
        NyarServer.Serve(1, NyarServer.On(".nyar api top", "[NYAR:top] rank=1 name=Ana value=40 self=0", "[NYAR:end] cmd=top stat=kills window=week page=1/1 count=1"));
        Assert.Equal(40, Assert.Single(NyarState.Top).Value);
    }

    [Fact]
    public void EventNoticesShowToastsThatFadeAndExpire()
    {
        var host = NyarServer.Detected(admin: false);
        NyarServer.Serve(2);
        host.ServerSays("[NYAR:ev] type=wave-warn id=ev1 wave=2 secs=30");
        host.ServerSays("[NYAR:ev] type=event-start id=ev1 region=NorthernMountains");
        // The event id is bolded, and the CamelCase region "NorthernMountains" is shown as
        // "Northern Mountains".
        Assert.Contains("<b>ev1</b>: wave 2 in 30s", host.Screen());
        Assert.Contains("<b>ev1</b> has begun <color=#9FD0FF>(Northern Mountains)</color>", host.Screen());

        TestHost.Frames(57);
        // At 57 frames every toast is mid-fade, with alpha strictly between 0.01 and 0.99; four
        // frames later all are gone.
        Assert.All(Plugin.UIManager.UiRootObject.GetComponentsInChildren<CanvasGroup>(), cg => Assert.InRange(cg.alpha, 0.01f, 0.99f));
        TestHost.Frames(4);
        Assert.Empty(host.Screen());
    }

    [Fact]
    public void AdminActionsSendTheirTwinsAndRepliesSetTheResultAndError()
    {
        NyarServer.Detected(admin: true);
        NyarServer.Serve(12);
        // The admin action goes out as its api twin, and the ok reply sets the result text.
        NyarClient.EventStart("ev1");
        NyarServer.Serve(1, NyarServer.On(".nyar api event start", "[NYAR:ok] cmd=event verb=start id=ev1"));
        Assert.Contains(".nyar api event start ev1", TestHost.Sent);
        Assert.Equal("Started ev1.", NyarState.LastResult);

        NyarClient.EventDelete("ev1");
        // Delete takes two sends: a reply without done=1 makes the client send the confirm form,
        // and done=1 finishes it.
        NyarServer.Serve(2, cmd => cmd == ".nyar api event delete ev1 confirm" ? new[] { "[NYAR:ok] cmd=event verb=delete id=ev1 done=1" }
            : cmd == ".nyar api event delete ev1" ? new[] { "[NYAR:ok] cmd=event verb=delete id=ev1" } : NyarServer.Default(cmd));
        Assert.Contains(".nyar api event delete ev1 confirm", TestHost.Sent);
        Assert.Equal("Deleted ev1.", NyarState.LastResult);

        NyarClient.Purge();
        // Purge arms first and then confirms; the counts from the confirm reply make up the
        // result.
        NyarServer.Serve(2, cmd => cmd == ".nyar api purge confirm" ? new[] { "[NYAR:ok] cmd=purge verb=confirm events=2 units=9 secs=600" }
            : cmd == ".nyar api purge" ? new[] { "[NYAR:ok] cmd=purge verb=arm" } : NyarServer.Default(cmd));
        Assert.StartsWith("Purged: 2 event(s) ended, 9 unit(s) despawning", NyarState.LastResult);

        NyarClient.PillarSet("boss", false);
        NyarServer.Serve(1, NyarServer.On(".nyar api pillar boss", "[NYAR:err] cmd=pillar verb=off code=state reason=running"));
        // false is sent as "off"; the error reply fails the result and names the command and verb,
        // "pillar off".
        Assert.Contains(".nyar api pillar boss off", TestHost.Sent);
        Assert.False(NyarState.LastResultOk);
        Assert.Equal("pillar off", NyarState.LastErrorCmd);
    }

    [Fact]
    public void AReadErrorWithADashVerbSetsTheErrorButNoFailedResult()
    {
        NyarServer.Detected(admin: false);
        NyarServer.Serve(3);
        NyarState.SetResult(true, "Started ev1.");
        // With verb "-" the error names only the command and leaves the earlier successful result
        // in place.
        TestHost.ServerSays("[NYAR:err] cmd=status verb=- code=io reason=busy");
        Assert.Equal("status", NyarState.LastErrorCmd);
        Assert.True(NyarState.LastResultOk);
    }

    [Fact]
    public void PlayerCommandsGoOutAsThePlayersOwnMessages()
    {
        NyarServer.Detected(admin: false);
        NyarServer.Serve(3);
        int before = TestHost.Sent.Count;
        NyarClient.StatsHide();
        NyarClient.Share("kills", "week");
        NyarClient.Spawn("CHAR_Wolf 3");
        NyarClient.Announce("Raid \"tonight\"");
        NyarClient.ZoneAdd("north gate", 20);
        NyarClient.StatsReset("Ana");
        // Spaces in a zone name become underscores, and double quotes inside announced text become
        // single quotes so the text can be wrapped in double quotes.
        Assert.Equal(new[] { ".nyar stats hide", ".nyar top kills week share", ".nyar spawn CHAR_Wolf 3", ".nyar announce \"Raid 'tonight'\"", ".nyar zone add north_gate 20", ".nyar stats reset Ana" },
            TestHost.Sent.Skip(before));
        TestHost.ServerSays("Your stats are hidden.");
        // Replies to the player's own commands are shown in chat.
        Assert.Contains("Your stats are hidden.", TestHost.Chat);
    }

    /// <summary>
    /// Server lines of an "event info" card, in the form NyarForm.Read parses.
    /// </summary>
    static readonly string[] Card =
    {
        "ev1 \"Bandit raid\" enabled pillar spawns, duration 600s",
        "conditions: minPlayers 1, cooldown 15 min, chance 50%",
        "action: 3 waves every 20s, radius 10, units 2 CHAR_Bandit_Thug, 5 from marauders",
        "spawn: hunt 30 m",
    };

    static NyarForm LoadCard()
    {
        NyarServer.Detected(admin: true);
        NyarServer.Serve(12);
        // Info goes out as a plain player command, and the card lines are captured in
        // NyarCapture.InfoLines.
        NyarClient.EventInfo("ev1");
        Assert.Equal(".nyar event info ev1", TestHost.Sent.Last());
        foreach (string line in Card) TestHost.ServerSays(line);
        var form = new NyarForm();
        form.Apply(NyarForm.Read(NyarCapture.InfoLines));
        return form;
    }

    [Fact]
    public void EventInfoLoadsTheEditorAndABatchSavesItsChangesStepByStep()
    {
        NyarForm form = LoadCard();
        Assert.Equal(NyarEventKind.Units, form.Load.Kind);
        Assert.Equal("10", form.Get("action.radius"));
        // "units 2 CHAR_Bandit_Thug, 5 from marauders" becomes prefab:count and pool:name:count
        // entries.
        Assert.Equal("CHAR_Bandit_Thug:2,pool:marauders:5", form.Get("action.units"));
        // 40 is outside the radius range, so the check returns a message.
        Assert.NotNull(NyarFieldRules.CheckValue(NyarFieldRules.Spec("action.radius"), "40"));
        // The singular "1 wave" parses too, giving waves "1".
        var oneWave = NyarForm.Read(Card.Select(l => l.Replace("3 waves", "1 wave")).ToList());
        Assert.Equal((NyarEventKind.Units, "1", "CHAR_Bandit_Thug:2,pool:marauders:5"),
            (oneWave.Kind, oneWave.Values["action.waves"], oneWave.Values["action.units"]));

        form.Set("action.radius", "20");
        form.Set("durationSeconds", "900");
        Assert.True(NyarBatchRunner.Start(NyarBatchFactory.FromForm("ev1", "Bandit raid", form)));
        // The reply echoes the field from the command: in ".nyar api event set ev1 durationSeconds
        // 900", item 5 after splitting on spaces is "durationSeconds".
        NyarServer.Serve(3, cmd => cmd.StartsWith(".nyar api event set")
            ? new[] { $"[NYAR:ok] cmd=event verb=set id=ev1 field={cmd.Split(' ')[5]}" }
            : NyarServer.Default(cmd));
        // Changes go out in save order, duration before radius, although radius was set first.
        Assert.Equal(new[] { ".nyar api event set ev1 durationSeconds 900", ".nyar api event set ev1 action.radius 20" },
            TestHost.Sent.Where(c => c.StartsWith(".nyar api event set")));
        Assert.Equal("Saved 2 changes.", NyarState.LastResult);
    }

    [Fact]
    public void ABatchStopsOnARefusalAndACancelDropsTheQueuedStep()
    {
        NyarForm form = LoadCard();
        form.Set("durationSeconds", "900");
        form.Set("action.radius", "20");
        NyarBatchRunner.Start(NyarBatchFactory.FromForm("ev1", "Bandit raid", form));
        // Refusing the first step stops the batch, and the result uses the field's label,
        // "Duration".
        NyarServer.Serve(2, NyarServer.On(".nyar api event set", "[NYAR:err] cmd=event verb=set code=invalid arg=durationSeconds"));
        Assert.Equal(NyarBatchState.Stopped, NyarBatchRunner.Current.State);
        Assert.StartsWith("Duration was refused", NyarState.LastResult);

        NyarBatchRunner.Start(NyarBatchFactory.FromForm("ev1", "Bandit raid", form));
        // Cancelling right after Start drops the queued first step, so nothing more is sent.
        NyarBatchRunner.Cancel();
        int before = TestHost.Sent.Count;
        NyarServer.Serve(1);
        Assert.Equal(before, TestHost.Sent.Count);
        Assert.Equal("Saving stopped before Duration.", NyarState.LastResult);
    }

    [Fact]
    public void AnEmptyBatchIsDoneAtOnce()
    {
        NyarServer.Detected(admin: true);
        // A form with no changes gives a batch that finishes at once.
        Assert.True(NyarBatchRunner.Start(NyarBatchFactory.FromForm("ev1", "Bandit raid", new NyarForm())));
        Assert.Equal("Saved 0 changes.", NyarState.LastResult);
    }

    [Fact]
    public void ADisabledEventsInfoReplyReachesTheForm()
    {
        NyarServer.Detected(admin: true);
        NyarClient.EventInfo("ev1");
        TestHost.ServerSays("ev1 disabled: the spawns pillar is off");
        NyarFormLoad load = NyarForm.Read(NyarCapture.InfoLines);
        // A "disabled:" line loads only the reason, the text after the colon.
        Assert.True(load.ReasonOnly);
        Assert.Equal("the spawns pillar is off", load.NotReady);
    }

    [Fact]
    public void DebugHereCapturesTheUnitsReply()
    {
        NyarServer.Detected(admin: true);
        NyarClient.DebugHere(50);
        Assert.Equal(".nyar debug here 50", TestHost.Sent.Last());
        TestHost.ServerSays("CHAR_Bandit_Thug ev1 left 120 lvl 30 hp 400/500 pp 20 at 100,-200");
        TestHost.ServerSays("+3 more");
        NyarUnitRow row = Assert.Single(NyarCapture.Units);
        // "hp 400/500" gives Hp 400, and "at 100,-200" gives Z -200, the second coordinate.
        Assert.Equal(("CHAR_Bandit_Thug", 400, -200), (row.Prefab, row.Hp, row.Z));
        // Lines that are not unit rows, such as "+3 more", are kept apart.
        Assert.Equal(new[] { "+3 more" }, NyarCapture.UnitsOther);
    }
}
