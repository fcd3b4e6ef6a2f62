using System;
using Garrivo.Utils;
using UnityEngine;

namespace Garrivo.Services.Nyar;

/// <summary>
/// The ONE place a multi-step batch runs. Everything that can fail lives here once:
/// the reserved id, the guard, the clock, the wire, quarantine, exact-drop, timeout, error, result and log.
///
/// A second paragraph wiring any of these separately was what let one box's Save keep "Saved …" after
/// another had started saving, and broke the timing budget without anything failing visibly. The boxes
/// only build commands (<see cref="NyarBatchFactory"/>); binding a command to an answer is owned by ONE
/// object (the batch), which is what lets it be proven from a recorded conversation instead of a server.
/// </summary>
internal static class NyarBatchRunner
{
    static NyarBatch _batch;

    /// <summary>Raised once per accepted answer and on every finish. Every box paints from this; none keeps its own copy.</summary>
    public static event Action Changed;

    public static NyarBatch Current => _batch;
    public static bool Busy => _batch != null && !_batch.Finished;

    /// <summary>
    /// The only gentle line. Changes typed in the chat input go straight away and are not held (§8.3);
    /// only this panel's own batch is.
    /// </summary>
    public static bool Start(NyarBatch batch)
    {
        if (batch == null) return false;
        // Refused rather than queued: a second batch would bind to the first batch's answers.
        if (Busy) { NyarState.SetError("event set", "Still saving — wait for it to finish."); return false; }
        // Starting during quarantine would let the late answer of an abandoned command be billed
        // to this batch's first step.
        if (NyarClient.Quarantined) { NyarState.SetError("event set", WaitText); return false; }
        // The runner is the only path a twin can point travel at, so it owns the one place that can say no.
        if (!NyarState.SupportsTwins) { NyarState.SetError("event set", "This needs Nyarlathotep api 4 or later."); return false; }
        _batch = batch;
        NyarState.ClearError();
        NyarState.SetResult(true, batch.Progress);
        Fire();
        // Ticks once at once so the first command goes out now, not on the next frame. An empty
        // batch is already done, and Tick only runs a busy one, so it finishes here.
        if (batch.Finished) Finish();
        else Tick();
        return true;
    }

    /// <summary>The one place this sentence exists (§8.9), computed and never stored.</summary>
    public static string WaitText => $"Waiting for the server's last answer — {Math.Max(1, NyarClient.QuarantineSecondsLeft)} s.";

    public static void Tick()
    {
        if (!Busy) return;
        double now = Time.realtimeSinceStartup;
        var b = _batch;
        // The command is on the wire once the client reports exactly this command as the one in flight.
        if (b.Outstanding && !b.OnWire && NyarClient.InFlight == b.Current?.Command) b.MarkOnWire(now);
        string next = b.Tick(now);
        if (next != null) NyarClient.SendTwin(next); // whole message quarantined if the bot cannot take it (§17).
        if (b.Finished) Finish();
    }

    /// <summary>An ok for the bot's own account. Only the batch's exact command binds (cmd event, set, this id, this field).</summary>
    public static bool OnOk(NyarLine line)
    {
        if (!Busy) return false;
        if (!_batch.OnOk(line.Get("cmd", ""), line.Get("verb", ""), line.Get("id", ""), line.Get("field", "")))
            return false;
        if (_batch.Finished) Finish();
        else { NyarState.SetResult(true, _batch.Progress); Fire(); }
        return true;
    }

    /// <summary>
    /// An error. Quarantine, exact-drop and the one sentence ("may have been saved, press Reload") all
    /// belong to this object, so Stop and a refusal both report a cancel the same way.
    /// </summary>
    public static bool OnErr(NyarLine line, string inFlight, string message)
    {
        if (!Busy) return false;
        if (!_batch.OnErr(line.Get("cmd", ""), line.Get("verb", ""), line.Get("code", ""), line.GetInt("secs", 0), message, inFlight, Time.realtimeSinceStartup))
            return false;
        if (_batch.Finished) Finish();
        else { NyarState.SetResult(true, _batch.Progress + " (server busy, retrying)"); Fire(); }
        return true;
    }

    public static void Cancel()
    {
        if (!Busy) return;
        var b = _batch;
        // Position 1 of §8.9: if it never reached the bot, drop exactly that command (§17). A purge-by-prefix
        // here would also cancel an identical change typed in the chat input a moment later, and no
        // reply would ever explain why that change never saved.
        var cur = b.Current;
        // True only when the command was already on the wire; then it cannot be dropped and Finish
        // quarantines instead.
        bool middleOfRetry = b.Cancel();
        // Current is read before Cancel, though Cancel does not move Index either way.
        if (!middleOfRetry && cur != null) NyarClient.DropExact(cur.Command);
        Finish();
    }

    public static void Reset() => _batch = null;

    static void Finish()
    {
        var b = _batch;
        if (b.AbandonedInFlight)
        {
            // A late answer must not be billed to the next command: release our in-flight slot and quarantine.
            if (b.Current != null && NyarClient.InFlight == b.Current.Command) NyarClient.Complete();
            NyarClient.StartQuarantine();
        }
        // A QueueTimeout stop leaves the command in our up-queue; dropping it exactly keeps it
        // from going out after the batch has said it was not sent.
        if (b.State == NyarBatchState.Stopped && b.Outstanding && !b.OnWire && b.Current != null)
            NyarClient.DropExact(b.Current.Command); // never purge by prefix (§17)
        bool done = b.State == NyarBatchState.Done;
        NyarState.SetResult(done, b.Summary());
        // Every non-Done ending, including Cancel, is also surfaced as an error with the same
        // sentence.
        if (!done) NyarState.SetError("event set", b.Summary());
        NyarDiag.Log($"batch '{b.Title}' ended {b.State} after {b.Acknowledged}/{b.Steps.Count} steps");
        Fire();
    }

    static void Fire()
    {
        // A throwing handler is logged and swallowed so one box cannot stop the batch from
        // finishing.
        try { Changed?.Invoke(); }
        catch (Exception e) { LogUtils.LogError($"[Nyar] batch Changed handler threw: {e}"); }
    }
}
