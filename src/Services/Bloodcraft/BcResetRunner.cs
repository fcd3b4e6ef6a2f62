using Garrivo.Behaviors;
using Garrivo.Utils;
using System;
using System.Collections.Generic;

namespace Garrivo.Services.Bloodcraft;

/// <summary>
/// Owns the one reset that is allowed to run at a time, on the game thread.
///
/// It rides the mod's existing `CoreUpdateBehavior` tick instead of a `MonoBehaviour` of its own, so
/// commands are sent from the thread that owns the chat.
/// </summary>
internal static class BcResetRunner
{
    private static Action? _ticker;

    public static BcResetRun? Current { get; private set; }

    /// <summary>Bumped whenever the run changes, so an open window knows to redraw.</summary>
    public static int Revision { get; private set; }

    public static bool IsRunning => Current is { Active: true };
    /// <summary>
    /// Real time in seconds, unaffected by Time.timeScale, matching the units of the run's MinGap
    /// and wait constants.
    /// </summary>
    private static double Now => UnityEngine.Time.realtimeSinceStartup;

    /// <summary>Returns null on success, otherwise a sentence for the player.</summary>
    public static string? Start(string player, List<BcResetStep> steps)
    {
        if (IsRunning) return "A reset is already running.";
        if (steps == null || steps.Count == 0) return "Pick at least one thing to reset.";
        if (!MessageService.IsInitialized) return "Not connected to a server.";
        if (!MessageService.IsLocalAdmin()) return "You need admin. Run adminauth in the F1 console, then press Re-check admin.";

        // This replaces the previous run, along with its late notes and retry list.
        Current = new BcResetRun(player, steps);
        Revision++;
        LogUtils.LogInfo($"[Garrivo] Bloodcraft reset started for {player}: {steps.Count} commands.");
        EnsureTicker();
        return null;
    }

    /// <summary>Start over with only the steps that didn't confirm, against the same character.</summary>
    public static string? StartRetry(bool includeReroll)
    {
        if (Current == null) return "Nothing to retry.";
        if (IsRunning) return "A reset is already running.";
        List<BcResetStep> steps = Current.RetryList(includeReroll);
        if (steps.Count == 0) return "Nothing to retry.";
        // Player is read before Start replaces Current.
        return Start(Current.Player, steps);
    }

    public static void Stop(string reason)
    {
        if (Current == null || !Current.Active) return;
        Current.Stop(Now, reason);
        Revision++;
        LogUtils.LogInfo("[Garrivo] Bloodcraft reset stopped: " + Current.Summary());
    }

    public static bool RetryStep(bool confirmReroll) => Bump(Current?.RetryStep(Now, confirmReroll) == true);
    public static bool Skip() => Bump(Current?.Skip(Now) == true);
    public static bool Continue() => Bump(Current?.Continue(Now) == true);

    private static bool Bump(bool changed)
    {
        if (changed) Revision++;
        return changed;
    }

    /// <summary>
    /// One inbound local chat line. Returns true when the run consumed **and suppressed** a reply it
    /// asked for.
    /// </summary>
    public static bool TryHandleInbound(string? text)
    {
        BcResetRun? run = Current;
        // Lines reaching a sealed run pass straight through.
        if (run == null || run.Sealed) return false;
        try
        {
            BcPause before = run.Pause;
            bool wholly = run.HandleLine(text, Now);
            if (wholly || run.Pause != before) Revision++;
            return wholly;
        }
        catch (Exception ex)
        {
            LogUtils.LogWarning("[Garrivo] Bloodcraft reset reply handling failed: " + ex.Message);
            // On an exception the line is shown, never swallowed.
            return false;
        }
    }

    /// <summary>
    /// We left the world. A run against a world we've abandoned must not keep typing into the next one.
    /// </summary>
    public static void OnWorldTeardown()
    {
        if (Current == null) return;
        // This runs even on a run that already ended. Stop returns early there, but the ledger
        // still seals and retries are switched off.
        Current.Detach(Now, "Stopped: you left the server.");
        Revision++;
    }

    // --- The ticker ---

    private static void EnsureTicker()
    {
        // Only one hook is kept, so Tick runs once per frame.
        if (_ticker != null) return;
        _ticker = Tick;
        CoreUpdateBehavior.Actions.Add(_ticker);
    }

    private static void Tick()
    {
        // Once nothing runs and the ledger has sealed, the tick unhooks itself — otherwise the plugin
        // pays for an idle method call every frame until the world is torn down.
        BcResetRun? current = Current;
        if (current == null || current.Sealed)
        {
            // A later Start hooks it back in through EnsureTicker.
            CoreUpdateBehavior.Actions.Remove(_ticker!);
            _ticker = null;
            return;
        }

        try
        {
            // Losing the connection isn't proof a command failed — but sending into a dead connection
            // only logs. Stop, and record that the outcome is unknown.
            if (current.Active && current.State != BcRunState.Paused)
            {
                if (!MessageService.IsInitialized) { Stop("Stopped: not connected."); return; }
                if (!MessageService.IsLocalAdmin()) { Stop("Stopped: you are no longer admin."); return; }
            }

            // Snapshot taken before Tick, so any change it makes bumps Revision.
            BcRunState beforeState = current.State;
            int beforeDone = current.Done;
            bool beforeSealed = current.Sealed;

            string? command = current.Tick(Now);
            if (command is not null)
            {
                // Silent, so the run doesn't announce each step over the player's chat.
                if (!MessageService.EnqueueMessageSilent(command))
                {
                    // The run now ends Stopped, with the step marked Failed rather than Unknown.
                    current.SendFailed(Now);
                    LogUtils.LogWarning("[Garrivo] Bloodcraft reset: couldn't send '" + command + "'. " + current.Summary());
                }
            }

            if (command is not null || beforeState != current.State || beforeDone != current.Done || beforeSealed != current.Sealed)
            {
                Revision++;
            }

            // Logged once, on the frame the run moves into an end state.
            if (beforeState != current.State && current.Ended)
            {
                LogUtils.LogInfo("[Garrivo] Bloodcraft reset: " + current.Summary());
            }
        }
        catch (Exception ex)
        {
            LogUtils.LogWarning("[Garrivo] Bloodcraft reset tick failed: " + ex.Message);
            // Stop only acts on an active run, so a failure after the end just logs.
            Stop("Stopped: internal error (see the BepInEx log).");
        }
    }
}
