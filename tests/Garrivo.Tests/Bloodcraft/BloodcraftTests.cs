/*
 * Drives Bloodcraft player resets and the Emberglass packet bridge through TestHost, which
 * simulates frames, admin auth, server chat lines and leaving the world while recording what was
 * sent, shown and logged. A reset is first validated and built as a plan by BcResetPlan, then
 * handed to BcResetRunner, which sends one command, waits for a reply that BcResetReplies
 * attributes to that step, and only then sends the next. Pauses for silence, denial or a missing
 * player wait for the player's choice, and leaving the world stops and seals the run. The bridge
 * tests check signed-packet counting, the off-thread path and how the bridge status is decided.
 */
using System.Security.Cryptography;
using System.Text;
using Garrivo.Services;
using Garrivo.Services.Bloodcraft;
using Garrivo.Services.Emberglass;
using Xunit;

namespace Garrivo.Tests.Bloodcraft;

public class BloodcraftTests
{
    /// <summary>
    /// Turns off every reset kind except the ones passed; LevelValue is left for the caller to set.
    /// </summary>
    static BcResetOptions Only(bool level = false, bool familiar = false)
        => new() { Prestige = false, Weapons = false, Legacies = false, Professions = false, Level = level, Familiar = familiar };

    [Fact]
    public void AResetRunsOneCommandAtATimeAndEndsWithItsSummary()
    {
        var host = TestHost.Fresh();
        // A null result means valid, and the name comes back trimmed: " Ana Bell " becomes "Ana
        // Bell", as the quoted command later shows.
        Assert.Null(BcResetPlan.ValidateName(" Ana Bell ", out string name));
        // The second argument is the server's max level; 20 is within 90, so the parsed 20 comes
        // back with no message.
        Assert.Null(BcResetPlan.ValidateLevel("20", 90, out int level));
        var options = Only(level: true, familiar: true);
        options.LevelValue = level;
        var steps = BcResetPlan.Build(name, options);
        Assert.Equal("2 commands for Ana Bell: level 1, familiar 1", BcResetPlan.Describe(name, steps));
        // Start returns null on success and otherwise a message saying why it refused; without
        // admin nothing is sent.
        Assert.Equal("You need admin. Run adminauth in the F1 console, then press Re-check admin.", BcResetRunner.Start(name, steps));

        host.AdminAuth();
        Assert.Null(BcResetRunner.Start(name, steps));
        // Only the first step goes out; the familiar command waits until the level reply arrives.
        TestHost.Frames(2);
        Assert.Equal(new[] { ".lvl set \"Ana Bell\" 20" }, TestHost.Sent);
        // The reply is still recognised when wrapped in colour tags.
        host.ServerSays("<color=white>Level set to 20 for Ana Bell!</color>");
        TestHost.Frames(5);
        Assert.Equal(".fam sl \"Ana Bell\" 1", TestHost.Sent.Last());
        // This reply counts the familiar step as skipped with its system off, and handled replies
        // stay out of chat, so Chat stays empty.
        host.ServerSays("Familiars are not enabled.");
        TestHost.Frames(2);
        Assert.Equal(BcRunState.Finished, BcResetRunner.Current.State);
        Assert.Equal("Finished Ana Bell: 1 reset, 1 skipped, system off (familiar).", BcResetRunner.Current.Summary());
        Assert.Empty(TestHost.Chat);

        // Prestige is left unset here and so stays on; the plan's first steps are prestige steps,
        // as the reply built from prestige[0].Type shows.
        var prestige = BcResetPlan.Build(name, new BcResetOptions { Weapons = false, Legacies = false, Professions = false, Level = false });
        Assert.Null(BcResetRunner.Start(name, prestige));
        TestHost.Frames(22);
        Assert.Equal(prestige[0].Command, TestHost.Sent.Last());
        host.ServerSays($"{prestige[0].Type} prestige reset for Ana Bell.");
        TestHost.Frames(3);
        // A reply arriving in time marks the step Ok and not Late, and the next step's command
        // follows it.
        Assert.Equal((BcStepState.Ok, false, prestige[1].Command), (prestige[0].State, prestige[0].Late, TestHost.Sent.Last()));
    }

    [Fact]
    public void NoReplyDenialAndAMissingPlayerPauseTheRunUntilThePlayerChooses()
    {
        var host = TestHost.Fresh();
        host.AdminAuth();
        BcResetRunner.Start("Ana", BcResetPlan.Build("Ana", new BcResetOptions { Prestige = false, Weapons = false, Legacies = false, Level = false }));
        // With no reply within 45 frames the run pauses with NoReply instead of moving on.
        TestHost.Frames(45);
        var run = BcResetRunner.Current;
        Assert.Equal((BcRunState.Paused, BcPause.NoReply), (run.State, run.Pause));
        // RetryStep resends the same command, so it appears twice in Sent.
        Assert.True(BcResetRunner.RetryStep(false));
        TestHost.Frames(2);
        Assert.Equal(2, TestHost.Sent.Count(c => c == run.Steps[0].Command));
        TestHost.Frames(45);
        // Skipping after a second silence leaves the step Unknown, not Ok, since no reply
        // confirmed it.
        Assert.True(BcResetRunner.Skip());
        Assert.Equal(BcStepState.Unknown, run.Steps[0].State);

        TestHost.Frames(2);
        // A denial pauses the run and, unlike handled replies, is shown in chat.
        host.ServerSays("[denied] you are not an admin");
        Assert.Equal(BcPause.Denied, run.Pause);
        Assert.Contains("[denied] you are not an admin", TestHost.Chat);
        // Continue resumes the paused run; the next reply then pauses it again for a missing
        // player.
        Assert.True(BcResetRunner.Continue());
        host.ServerSays("Couldn't find player Ana.");
        Assert.Equal(BcPause.PlayerNotFound, run.Pause);

        BcResetRunner.Stop("Stopped by you.");
        Assert.Equal(BcRunState.Stopped, run.State);
        // The reason given to Stop ends the summary.
        Assert.EndsWith("Stopped by you.", run.Summary());
    }

    [Fact]
    public void LeavingTheWorldStopsTheRunAndNoRetryFollowsIt()
    {
        var host = TestHost.Fresh();
        host.AdminAuth();
        BcResetRunner.Start("Ana", BcResetPlan.Build("Ana", Only(level: true)));
        TestHost.Frames(2);
        host.Leave();
        var run = BcResetRunner.Current;
        Assert.Equal(BcRunState.Stopped, run.State);
        // Leaving seals the run, so StartRetry finds nothing to retry, and a new Start refuses
        // until connected again.
        Assert.True(run.Sealed);
        Assert.Equal("Nothing to retry.", BcResetRunner.StartRetry(false));
        Assert.Equal("Not connected to a server.", BcResetRunner.Start("Ana", BcResetPlan.Build("Ana", Only(level: true))));
    }

    [Fact]
    public void RepliesAttributeOnlyToTheRunsPlayerAndStep()
    {
        var steps = BcResetPlan.Build("Ana", new BcResetOptions { Weapons = true, Prestige = false, Legacies = false, Professions = false, Level = false });
        // Matching ignores the case of the player's name and strips colour tags, and the reply
        // maps to the Sword step's Index.
        var ok = BcResetReplies.Classify(steps, "Ana", "<color=#fff>Sword expertise set to [0] for ana</color>");
        Assert.Equal((BcReplyKind.Ok, steps.First(s => s.Type == "Sword").Index), (ok.Kind, ok.StepIndex));
        // A reply naming another player, or (next line) a value other than the reset's 0, is not
        // attributed to the run.
        Assert.Equal(BcReplyKind.None, BcResetReplies.Classify(steps, "Ana", "Sword expertise set to [0] for Bob").Kind);
        Assert.Equal(BcReplyKind.None, BcResetReplies.Classify(steps, "Ana", "Sword expertise set to [5] for Ana").Kind);
        Assert.True(BcResetReplies.Classify(steps, "Ana", "Exo prestiging is not enabled.").ExoOnly);
        // A not-found line wins over the "[denied]" text inside it.
        Assert.Equal(BcReplyKind.PlayerNotFound, BcResetReplies.Classify(steps, "Ana", "Couldn't find player [denied]").Kind);
        Assert.Equal(BcReplyKind.Invalid, BcResetReplies.Classify(steps, "Ana", "Invalid weapon type.").Kind);

        // A double quote in the name is rejected, since commands quote the name.
        Assert.NotNull(BcResetPlan.ValidateName("Ana\"", out _));
        Assert.Equal("The level can't be negative.", BcResetPlan.ValidateLevel("-5", null, out _));
        Assert.Equal("This server's max level is 90.", BcResetPlan.ValidateLevel("91", 90, out _));
        // With 0 as the server max only the hard cap of 1000 applies, as with null above, which
        // only checks the sign here.
        Assert.Equal("The level must be 1000 or less.", BcResetPlan.ValidateLevel("1001", 0, out _));
    }

    /// <summary>
    /// Appends "|" and the Base64 HMAC-SHA256 of the UTF-8 payload under the given key.
    /// </summary>
    static string Signed(string payload, byte[] key)
        => payload + "|" + Convert.ToBase64String(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(payload)));

    [Fact]
    public void TheEmberglassBridgeRegistersOnTheNextFrameAndCountsSignedPackets()
    {
        var host = TestHost.Fresh();
        // The bridge registers on the next frame, so one frame passes before the first packet.
        TestHost.Frames(1);
        var state = EmberglassBloodcraftBridge.State;
        // A valid packet on the main thread reaches EclipseProtocolService after one frame and
        // sets the status to Receiving.
        Assert.True(host.EmberglassPacket(Signed("xp=40", TestHost.SharedKey), offThread: false));
        TestHost.Frames(1);
        Assert.Equal("xp=40", EclipseProtocolService.LatestMessage);
        Assert.Equal(EmberglassBridgeStatus.Receiving, state.Status);

        int packets = state.Packets, failures = state.MacFailures;
        // A packet signed with a key other than SharedKey fails the check and is logged.
        host.EmberglassPacket(Signed("xp=41", new byte[32]), offThread: false);
        TestHost.Frames(1);
        Assert.Contains(TestHost.Log, l => l.Contains("failed the signature check"));
        // An off-thread packet is not counted at once; it is logged and handled on the next frame,
        // which adds one packet.
        host.EmberglassPacket(Signed("xp=42", TestHost.SharedKey), offThread: true);
        Assert.Equal(packets, state.Packets);
        Assert.Contains(TestHost.Log, l => l.Contains("packet arrived off the main thread"));
        TestHost.Frames(1);
        Assert.Equal((packets + 1, failures + 1), (state.Packets, state.MacFailures));
        Assert.Equal("xp=42", EclipseProtocolService.LatestMessage);
        // Describe takes the current time to show how long ago the last packet came.
        Assert.StartsWith($"Emberglass bridge: receiving ({packets + 1} packet(s), last 0 s ago, {failures + 1} failed", state.Describe(UnityEngine.Time.realtimeSinceStartup));
    }

    [Fact]
    public void TheBridgeDecidesOffFirstThenMissingEmberglassThenEclipse()
    {
        // Decide checks its first flag first (false gives Off whatever the others are), then its
        // second (false gives NotInstalled), then the third.
        Assert.Equal(EmberglassBridgeStatus.Off, EmberglassBridgeState.Decide(false, false, true));
        Assert.Equal(EmberglassBridgeStatus.NotInstalled, EmberglassBridgeState.Decide(true, false, true));
        Assert.Equal(EmberglassBridgeStatus.EclipseHandles, EmberglassBridgeState.Decide(true, true, true));
        var state = new EmberglassBridgeState();
        state.SetDecided(EmberglassBridgeStatus.Off);
        Assert.Equal("Emberglass bridge: off (Bloodcraft data comes over chat).", state.Describe(0));
        // A blank payload counts as Empty, and a verifier that throws counts as a MAC failure;
        // neither counts as a packet, giving (1, 1, 0).
        Assert.False(state.Deliver("  ", 5, _ => true));
        Assert.False(state.Deliver("x", 5, _ => throw new InvalidOperationException()));
        Assert.Equal((1, 1, 0), (state.Empty, state.MacFailures, state.Packets));
    }
}
