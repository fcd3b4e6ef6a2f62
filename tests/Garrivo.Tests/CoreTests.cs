/*
 * Checks the core plumbing through TestHost: plugin load installs the outbound hook, builds the UI
 * root and runs per-frame actions. OutboundLedger tells commands the user typed apart from the
 * mod's own background sends, and ChatReceivePatch uses that to hide replies meant for the mod
 * while showing those meant for the user. Leaving the world resets the ledger and stops
 * MessageService from sending.
 */
using Garrivo.Behaviors;
using Garrivo.Patches;
using Garrivo.Services;
using Xunit;

namespace Garrivo.Tests;

public class CoreTests
{
    [Fact]
    public void PluginLoadAppliesTheHooksAndRunsTheFrameActions()
    {
        TestHost.Fresh();
        Assert.True(OutboundLedger.VanillaHookInstalled);
        Assert.NotNull(Plugin.UIManager.UiRootObject);
        int runs = 0;
        Action count = () => runs++;
        // Actions run once per frame, so two frames give two runs; the action is removed because
        // the list is shared across tests.
        CoreUpdateBehavior.Actions.Add(count);
        TestHost.Frames(2);
        CoreUpdateBehavior.Actions.Remove(count);
        Assert.Equal(2, runs);
    }

    [Fact]
    public void TypedCommandsAreAttributedToTheUserAndTheModsOwnAreNot()
    {
        var host = TestHost.Fresh();
        // Both commands go out in order, but only the typed one is credited to the user; the
        // silent one is still recognised when an error line names it within 5 s.
        host.Type(".nyar status");
        Assert.True(MessageService.EnqueueMessageSilent(".faust api state"));
        Assert.Equal(new[] { ".nyar status", ".faust api state" }, TestHost.Sent);
        Assert.True(OutboundLedger.UserSentToModRecently(OutboundLedger.Mod.Nyar, 10f));
        Assert.False(OutboundLedger.UserSentToModRecently(OutboundLedger.Mod.Faust, 10f));
        Assert.True(OutboundLedger.NamesRecentBackgroundCommand("Command '.faust api state' not found", 5f));
    }

    [Fact]
    public void ReceiveHookHidesRepliesToBackgroundCommandsAndShowsRepliesToTheUser()
    {
        var host = TestHost.Fresh();
        MessageService.EnqueueMessageSilent(".nyar api version");
        // Replies to the background command, both the tagged line and the not-found error, are
        // hidden; the unrelated line is shown.
        host.ServerSays("[NYAR:version] api=4");
        host.ServerSays("[error] Command '.nyar api version' not found");
        host.ServerSays("Welcome to the server");
        Assert.Equal(new[] { "Welcome to the server" }, TestHost.Chat);

        // After the user types a Nyar command, its reply is shown rather than hidden.
        host.Type(".nyar api status");
        host.ServerSays("[NYAR:end] cmd=status");
        Assert.Equal("[NYAR:end] cmd=status", TestHost.Chat.Last());

        Func<string, bool> claim = line => line == "mine";
        // A handler that returns true claims the line, so it never reaches chat.
        ChatReceivePatch.Handlers.Add(claim);
        host.ServerSays("mine");
        ChatReceivePatch.Handlers.Remove(claim);
        Assert.DoesNotContain("mine", TestHost.Chat);
    }

    [Fact]
    public void LeavingTheWorldResetsTheLedgerAndStopsSending()
    {
        var host = TestHost.Fresh();
        host.Type(".nyar status");
        host.Leave();
        // After leaving, sends are refused and the earlier typed command no longer counts as
        // recent.
        Assert.False(MessageService.IsInitialized);
        Assert.False(OutboundLedger.UserSentToModRecently(OutboundLedger.Mod.Nyar, 10f));
        Assert.False(MessageService.EnqueueMessageSilent(".nyar api version"));
    }
}
