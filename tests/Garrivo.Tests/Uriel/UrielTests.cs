/*
 * Drives the Uriel client end to end through TestHost: commands queued with UrielClient go out
 * only as frames run, server replies enter through host.ServerSays, and assertions read the shared
 * feature model, control flow and castle-event state. Confirm-style actions move through ArmSent,
 * Armed and a final step, and queued commands wait while an arm reply is outstanding. The last
 * test drives a fresh UrielControlFlow directly with explicit times, so arm windows and reply
 * timeouts can be checked without frames.
 */
using Garrivo.Services.Uriel;
using Xunit;

namespace Garrivo.Tests.Uriel;

public class UrielTests
{
    /// <summary>
    /// A full feature snapshot, reused to check both the model and the exact-shape parser.
    /// </summary>
    const string Features = "Uriel features: Stair swap on. Object spawning on (admins only). NPC units and castle events OFF, event doors on. "
        + "Public chests on, prison cells on, paid shares OFF. Changes to the config take effect at the next server start.";

    /// <summary>
    /// Both are read on each access, so they reflect the state reset by TestHost.Fresh.
    /// </summary>
    static UrielControlFlow Flow => UrielFeatureState.Flow;
    static double Now => UrielFeatureState.Now;

    [Fact]
    public void FeatureSwitchesFollowTheServersSnapshotAndRefusals()
    {
        var host = TestHost.Fresh();
        // The request is only queued; nothing is sent until a frame runs.
        UrielFeatureState.RequestFeatures();
        TestHost.Frames(1);
        Assert.Equal(new[] { ".uriel features" }, TestHost.Sent);
        host.ServerSays(Features);
        var model = UrielFeatureState.Model;
        // Doors are on in the snapshot but effectively off because castle events are off, and the
        // gate reason names that config key; event availability follows as Disabled.
        Assert.Equal(UrielSwitch.On, model.Raw(UrielFeature.Doors));
        Assert.Equal(UrielSwitch.Off, model.Effective(UrielFeature.Doors));
        Assert.Equal((false, "NPC units and castle events are off on this server ([CastleEvents] Enabled)."), model.Gate(UrielFeature.Doors));
        Assert.Equal(UrielEvents.Availability.Disabled, UrielEvents.State);

        // Refusal lines update the model after the snapshot: stairs turn off, and the admin-only
        // line becomes the objects gate reason verbatim.
        host.ServerSays("Stair swapping is disabled by the server admin.");
        Assert.Equal(UrielSwitch.Off, model.Raw(UrielFeature.Stairs));
        host.ServerSays("Object spawning is admin-only on this server (ObjectSpawn.AdminOnly).");
        Assert.Equal("Object spawning is admin-only on this server (ObjectSpawn.AdminOnly).", model.Gate(UrielFeature.Objects).reason);
    }

    [Fact]
    public void StopAllWaitsForThePurgesArmReplyAndOnePressConfirmsTheArmedPurge()
    {
        var host = TestHost.Fresh();
        // Both queued commands go out in order, and the purge arm without confirm leaves
        // PurgeObjects at ArmSent.
        UrielClient.Send(".uriel features");
        UrielClient.Send(UrielControlFlow.Command(UrielAction.PurgeObjects, false));
        TestHost.Frames(3);
        Assert.Equal(new[] { ".uriel features", ".uriel purgeall" }, TestHost.Sent);
        Assert.Equal(UrielStep.ArmSent, Flow.Step(UrielAction.PurgeObjects));

        // A second press is refused while the first is pending; the stop-all command then stays
        // queued, still two sent after three frames, because the purge arm reply has not arrived.
        Assert.True(Flow.Press(UrielAction.StopEvents, Now));
        Assert.False(Flow.Press(UrielAction.StopEvents, Now));
        UrielClient.Send(UrielControlFlow.Command(UrielAction.StopEvents, true));
        TestHost.Frames(3);
        Assert.Equal(2, TestHost.Sent.Count);
        // The arm reply moves the purge to Armed and frees the queue, so stop-all goes out on the
        // next frame.
        host.ServerSays("This removes every Uriel-spawned object on the server (12 tracked). Run '.uriel purgeall confirm' within 30 s.");
        Assert.Equal(UrielStep.Armed, Flow.Step(UrielAction.PurgeObjects));
        TestHost.Frames(1);
        Assert.Equal(".uriel event stopall", TestHost.Sent.Last());
        host.ServerSays("Stopped 2 castle event(s).");
        Assert.Equal(new[] { "Stopped 2 castle event(s)." }, UrielEvents.LastReply);

        // Pressing the armed purge sends the confirm as the fourth command, and the server's
        // removal count marks it Done.
        Assert.True(Flow.Press(UrielAction.PurgeObjects, Now));
        Assert.False(Flow.Press(UrielAction.PurgeObjects, Now));
        UrielClient.Send(UrielControlFlow.Command(UrielAction.PurgeObjects, true));
        TestHost.Frames(3);
        Assert.Equal(new[] { ".uriel purgeall confirm" }, TestHost.Sent.Skip(3));
        host.ServerSays("Removed 12 Uriel-spawned object(s) server-wide.");
        Assert.Equal(UrielStep.Done, Flow.Step(UrielAction.PurgeObjects));
    }

    [Fact]
    public void KillSwitchRepliesSetDoneThenPartialAndNotArmedOrNotReadyEndTheAttempt()
    {
        var host = TestHost.Fresh();
        // The warning reply arms the kill switch; the done summary followed by a storage failure
        // leaves it Partial with "Storage" as the failed domain.
        UrielClient.Send(".uriel killswitch");
        TestHost.Frames(1);
        host.ServerSays("This removes everything Uriel put in the world: events, units, objects. To keep it off afterwards, set [General] Enabled = false in the config.");
        Flow.Press(UrielAction.KillSwitch, Now);
        UrielClient.Send(".uriel killswitch confirm");
        TestHost.Frames(1);
        host.ServerSays("Kill switch done: 1 event(s) stopped, 4 unit(s) being removed, 2 object(s) removed, 0 container(s) made private.");
        host.ServerSays("Storage: failed (not loaded).");
        Assert.Equal(UrielStep.Partial, Flow.Step(UrielAction.KillSwitch));
        Assert.Equal(new[] { "Storage" }, Flow.FailedDomains(UrielAction.KillSwitch));
        Assert.True(Flow.AnyActive);
        // The finished attempt stays active for a while and clears within 60 frames.
        TestHost.Frames(60);
        Assert.False(Flow.AnyActive);

        UrielClient.Send(".uriel killswitch confirm");
        TestHost.Frames(1);
        // Confirming without an arm ends the attempt as Expired, and an uninitialised server ends
        // it as Refused.
        host.ServerSays("Not armed. Run '.uriel killswitch' first.");
        Assert.Equal(UrielStep.Expired, Flow.Step(UrielAction.KillSwitch));

        UrielClient.Send(".uriel killswitch");
        TestHost.Frames(1);
        host.ServerSays("Uriel is not yet initialized.");
        Assert.Equal(UrielStep.Refused, Flow.Step(UrielAction.KillSwitch));
    }

    [Fact]
    public void AnArmLapsesAndStopAllGoesWithoutOne()
    {
        var host = TestHost.Fresh();
        UrielClient.Send(".uriel unit purge");
        TestHost.Frames(1);
        // The arm reply promises 30 s; after 260 frames the arm has lapsed, and pressing no longer
        // works.
        host.ServerSays("This removes every Uriel unit on the server (3 tracked, 0 pending). Run '.uriel unit purge confirm' within 30 s.");
        TestHost.Frames(260);
        Assert.Equal(UrielStep.Expired, Flow.Step(UrielAction.PurgeUnits));
        Assert.False(Flow.Press(UrielAction.PurgeUnits, Now));

        // Stop-all has no arm step: one press sends it directly and its reply marks it Done.
        Assert.False(Flow.CanArm(UrielAction.StopEvents));
        Assert.True(Flow.Press(UrielAction.StopEvents, Now));
        UrielClient.Send(UrielControlFlow.Command(UrielAction.StopEvents, true));
        TestHost.Frames(1);
        Assert.Equal(".uriel event stopall", TestHost.Sent.Last());
        host.ServerSays("Stopped 2 castle event(s).");
        Assert.Equal(UrielStep.Done, Flow.Step(UrielAction.StopEvents));
        Assert.Equal(new[] { "Stopped 2 castle event(s)." }, UrielEvents.LastReply);
    }

    [Fact]
    public void CastleEventAnnouncementsTrackTheRunAndShowAsToasts()
    {
        var host = TestHost.Fresh();
        UrielClient.Send(".uriel event status");
        TestHost.Frames(1);
        // Elapsed 1m5s plus 4m left gives the 5:05 total shown in the HUD text.
        host.ServerSays("Event running 1m5s, 'Crypt' [hard]: 1/3 group(s) cleared, bosses 1/2 left, 4m left");
        Assert.Equal(UrielEvents.RunPhase.Running, UrielEvents.Phase);
        Assert.Equal(".uriel event status", UrielEvents.LastCommand);
        Assert.Single(UrielEvents.LastReply);
        Assert.Contains("Groups cleared <b>1/3</b>", UrielEvents.HudText());
        Assert.Contains("of 5:05", UrielEvents.HudText());

        // The door line and the completion line both enter RunLog, and completion switches the
        // phase and appears on screen as a toast.
        host.ServerSays("Group 'Hall' is defeated; its door opens (1m30s)");
        host.ServerSays("The castle event is complete: 3m12s");
        Assert.Equal(UrielEvents.RunPhase.Complete, UrielEvents.Phase);
        Assert.StartsWith("<color=#90EE90>Complete</color>  <b>3m12s</b>", UrielEvents.HudText());
        Assert.Contains("The castle event is complete: 3m12s", host.Screen());
        Assert.Equal(2, UrielEvents.RunLog.Count);
    }

    [Fact]
    public void RepliesAreClassifiedByTheirExactShape()
    {
        // An unknown switch word makes the whole snapshot unparsable.
        Assert.Null(UrielFeatures.Parse(Features.Replace("Stair swap on", "Stair swap maybe")));
        Assert.Equal(UrielSwitch.Off, UrielFeatures.Parse("Uriel features: Master switch [General] Enabled is OFF: everything below is off. " + Features["Uriel features: ".Length..]).Values[UrielFeature.Master]);
        // Without its final period the line is not recognised as a refusal.
        Assert.Null(UrielFeatures.ClassifyRefusal("Stair swapping is disabled by the server admin"));
        Assert.Equal(new UrielRefusal(UrielFeature.Cells, false), UrielFeatures.ClassifyRefusal("Prison-cell sharing is disabled by the server admin."));

        // A failure reply still classifies with a line break inside the parentheses, while a
        // removal line without the exact "Uriel-spawned object(s)" wording is not classified.
        Assert.Equal(UrielReplyKind.Failure, UrielControlFlow.ClassifyReply("Events: failed (a\nb).")?.Kind);
        Assert.Null(UrielControlFlow.ClassifyReply("Removed 3 objects server-wide."));
        Assert.Equal(UrielAction.StopEvents, UrielControlFlow.ClassifyReply("No castle event is running.")?.Action);

        // A standalone flow with explicit times, driven without frames.
        var flow = new UrielControlFlow();
        flow.ArmSent(UrielAction.PurgeObjects, 100);
        // A "Not armed" line during ArmSent is consumed but only recorded as unsolicited; the step
        // does not change.
        Assert.True(flow.OnLine("Not armed. Run '.uriel purgeall' first.", 101));
        Assert.Equal(UrielStep.ArmSent, flow.Step(UrielAction.PurgeObjects));
        Assert.Single(flow.Unsolicited);
        // Armed at 105, the purge shows one second left when pressed at 124 and has expired by
        // 127.5.
        flow.OnLine("This removes every Uriel-spawned object on the server (1 tracked). Run '.uriel purgeall confirm' within 30 s.", 105);
        Assert.True(flow.Press(UrielAction.PurgeObjects, 124));
        Assert.Equal(1, flow.ArmSecondsLeft(UrielAction.PurgeObjects, 124));
        flow.Tick(127.5);
        Assert.Equal(UrielStep.Expired, flow.Step(UrielAction.PurgeObjects));
        // With no reply to an arm sent at 200, the step is NoReply by 210.
        flow.ArmSent(UrielAction.KillSwitch, 200);
        flow.Tick(210);
        Assert.Equal(UrielStep.NoReply, flow.Step(UrielAction.KillSwitch));
    }
}
