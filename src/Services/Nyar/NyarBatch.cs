using UnityEngine;

namespace Garrivo.Services.Nyar;

/// <summary>
/// A Save: some changes that have to be sent one at a time because the server reads the whole
/// server->bot queue as FIFO (§8). Pure state machine - <see cref="Tick"/> asks for the next command,
/// <see cref="OnOk"/>/<see cref="OnErr"/> feed it back - so the ordering is testable without a Unity runtime.
///
/// Three failure positions, three different promises. Getting these wrong is invisible: the data saves fine.
///  1. A REFUSAL (this change is wrong) stops the batch. The command never entered the queue, so
///     only that command is dropped, never the whole up-queue (§17: purging a command that
///     is not there evicts an innocent one). A ratelimit ("server busy") is the exception: waited out once,
///     silently, then treated as a refusal.
///  2. An UNKNOWN (6 s with no answer) stops the batch without acknowledging the step. The command MAY
///     have landed and is still draining through the 2 s-per-item queue, so the server's OWN quarantine
///     outlasts ours (§8.3, 8 s = two polls): we mirror that locally for 10 s before letting the next
///     command or a reload reach the bot, or a reload's answer would be billed to a command still draining
///     and a command after it would be rejected whole.
///     We stop rather than guess that it landed, because guessing would silently drop every later step.
///  3. CANCEL is not a refusal, it is a decision. If a command is already on the wire, the quarantine
///     covers why a Reload just after the cancel must be refused; if it has not reached the bot yet, it
///     is dropped exactly (§17: a purge-by-prefix here would also drop the identical change typed in the
///     chat input a moment later, and no reply would ever explain why).
/// </summary>
internal sealed class NyarBatch
{
    /// <summary>A pause between accepted steps (seconds), enough for a per-item mutation to finish before the next (§8.4).</summary>
    public const double Gap = 0.4;

    /// <summary>
    /// How long one INTERACTIVE step may stay unanswered before the batch gives up on it (seconds).
    ///
    /// NOT a way to measure the server: the bot's queue is FIFO and a twin's items are 2 s each, so how
    /// long a step waits on ME is how long the queue behind it is. That is exactly the trap §8.3 warns
    /// about for measuring "per item" - the same number read two different ways. For an Interact reply
    /// what matters is that the player is not left guessing, so this is that wait, not a duty response.
    /// </summary>
    public const double ReplyTimeout = 6.0;
    /// <summary>How long a command may sit in our up-queue without reaching the bot before the batch stops without claiming it was sent (seconds).</summary>
    public const double QueueTimeout = 20.0;

    public NyarBatchState State { get; private set; }
    /// <summary>Next step to issue; equals the number of steps that have been acknowledged when not working.</summary>
    public int Index { get; private set; }
    /// <summary>The command we asked the bot to queue and have not answered yet.</summary>
    public bool Outstanding { get; private set; }
    /// <summary>It has reached the bot, so the next step cannot overtake this command.</summary>
    public bool OnWire { get; private set; }
    public string RefusedMessage { get; private set; } = "";
    /// <summary>We gave up on a COMMAND THAT MAY HAVE LANDED rather than being refused (§8.9).</summary>
    public bool AbandonedInFlight { get; private set; }

    public readonly string Id;
    public readonly string Title;
    /// <summary>Pool sends are atomic on the server (§8.5): a refusal leaves the OLD pool in place. The UI says "pool" rather than "change" so the player knows Save replaces the whole pool, not the unit they picked.</summary>
    public readonly bool IsPool;
    public readonly System.Collections.Generic.IReadOnlyList<NyarBatchStep> Steps;

    /// <summary>Steps acknowledged: the only number that means "saved OK". A step we gave up on (<see cref="NyarBatchState.Unknown"/>) is NOT counted - it may still fail or land, and counting it would tell the player something we do not know.</summary>
    public int Acknowledged => Index;
    /// <summary>
    /// Set by Tick when a command is issued; QueueTimeout is counted from here only until
    /// MarkOnWire.
    /// </summary>
    double _queuedAt;
    /// <summary>
    /// Zero until a ratelimit, then the earliest time Tick may reissue the same step.
    /// </summary>
    double _retryAt;
    /// <summary>
    /// Allows one silent ratelimit retry per step; cleared on each ok so every later step gets its
    /// own retry.
    /// </summary>
    bool _retried;
    /// <summary>
    /// Starts at negative infinity so the Gap check lets the first step go at once; after an ok it
    /// still holds the last step's wire time, so the next step waits Gap from that point.
    /// </summary>
    double _onWireAt = double.NegativeInfinity;

    public NyarBatch(string id, string title, bool isPool, System.Collections.Generic.IReadOnlyList<NyarBatchStep> steps)
    {
        Id = id ?? "";
        Title = title ?? "";
        IsPool = isPool;
        Steps = steps ?? System.Array.Empty<NyarBatchStep>();
        // An empty batch is Done at once, so Tick returns null and Summary reports "Saved 0
        // changes."
        if (Steps.Count == 0) State = NyarBatchState.Done;
    }

    public bool Finished => State != NyarBatchState.Working;
    public NyarBatchStep Current => Index < Steps.Count ? Steps[Index] : null;

    /// <summary>
    /// The next command to put on the wire, or null. Everything is measured from the reply (never a clock
    /// from the start of the batch): a duty response proves the bot is a duty behind, and summing
    /// per-step timeouts would freeze the panel far past them (§8.3).
    /// </summary>
    /// <returns>The command to queue, or null if there is nothing to do yet.</returns>
    public string Tick(double now)
    {
        if (Finished) return null;

        if (Outstanding)
        {
            // Queued on our side is not the same thing as on the wire: Bottender can be offline, and a
            // command can wait behind the queue depth cap. Measure each separately, so a down bot is
            // reported honestly (nothing was sent) while a busy one keeps being waited for.
            if (OnWire && now - _onWireAt >= ReplyTimeout) { State = NyarBatchState.Unknown; AbandonedInFlight = true; return null; }
            // A command that never reached the bot is reported as Stopped, not Unknown: nothing
            // was sent, so no quarantine is needed.
            if (!OnWire && now - _queuedAt >= QueueTimeout)
            {
                State = NyarBatchState.Stopped;
                RefusedMessage = "it couldn't be sent (the queue was busy)";
                return null;
            }
            return null;
        }

        // After a ratelimit, Outstanding is already false, so this line alone holds the retry
        // back; after an ok it spaces steps Gap apart, e.g. on wire at 10.0 means the next goes no
        // earlier than 10.4.
        if (now < _retryAt || now - _onWireAt < Gap) return null;
        Outstanding = true;
        // Reset here because a retried step reuses the same Index and must reach the wire again
        // before its reply counts.
        OnWire = false;
        _queuedAt = now;
        return Steps[Index].Command;
    }

    /// <summary>The controller calls this once the command this batch is waiting on is the one in flight.</summary>
    public void MarkOnWire(double now)
    {
        // Ignored twice or before Tick issued anything, so a repeated report cannot push the reply
        // clock forward.
        if (!Outstanding || OnWire) return;
        OnWire = true;
        _onWireAt = now;
    }

    /// <summary>A verified nyar.ok for the step this batch is waiting on.</summary>
    public bool OnOk(string cmd, string verb, string id, string field)
    {
        // An ok before the command is on the wire cannot be this step's answer; it belongs to
        // whatever the bot was draining.
        if (Finished || !Outstanding || !OnWire) return false;
        // cmd, verb and id compare case-insensitively, but the field must match exactly, so a
        // neighbouring field's ok never advances the batch.
        if (!Eq(cmd, "event") || !Eq(verb, "set") || !Eq(id, Id) || !string.Equals(field, Steps[Index].Field, System.StringComparison.Ordinal)) return false; // §8.9
        Outstanding = OnWire = false;
        _retried = false;
        Index++;
        if (Index >= Steps.Count) State = NyarBatchState.Done;
        return true;
    }

    /// <summary>The controller supplies a verified error line and the exact command in flight.
    /// The batch owns its clock; <see cref="NyarClient"/> owns the up-queue and quarantine.</summary>
    public bool OnErr(string cmd, string verb, string code, int secs, string message, string inFlight, double now)
    {
        if (Finished || !Outstanding || !OnWire) return false;
        // A missing or "-" verb is still accepted, since an error line may omit it.
        if (!Eq(cmd, "event") || (!string.IsNullOrEmpty(verb) && verb != "-" && !Eq(verb, "set"))) return false;
        // The error only binds if the client's in-flight command is exactly this step's text.
        if (!string.Equals(inFlight, Steps[Index].Command, System.StringComparison.Ordinal)) return false; // §8.9
        Outstanding = OnWire = false;
        if (Eq(code, "ratelimit") && !_retried) // §8.11: wait it out, once, silently.
        {
            _retried = true;
            // Waits at least one second even if secs is zero or missing; Index is unchanged, so
            // Tick resends the same step.
            _retryAt = now + Mathf.Max(1, secs);
            return true;
        }
        State = NyarBatchState.Stopped;
        RefusedMessage = message ?? "";
        return true;
    }

    /// <summary>
    /// The player cancelled. Three positions, three different promises (§17: a user decision must never be
    /// rewritten by a later timeout):
    ///  1. Nothing has been put on the wire yet: drop THIS command exactly. Quarantining or purging would
    ///     also eat an identical change typed in the chat input a moment later, and no reply would ever
    ///     explain why that change never saved.
    ///  2. A command is already on the wire: we cannot recall it. The quarantine covers the one thing we do
    ///     know - that a reload sent just after this cancel would be refused.
    ///  3. Nothing is left to cancel: the batch is already over and must report what actually happened.
    /// Dropping the still-queued command is the CONTROLLER's call (it owns the up-queue and the transport),
    /// so this returns true when the command was already on the wire; otherwise
    /// <see cref="NyarClient.DropExact"/> should follow.
    /// </summary>
    public bool Cancel()
    {
        if (Finished) return false;
        State = NyarBatchState.Cancelled;
        // Only a command already on the wire counts as abandoned; one still queued on our side is
        // dropped by the caller instead.
        AbandonedInFlight = Outstanding && OnWire;
        return AbandonedInFlight;
    }

    /// <summary>Units covered by the acknowledged steps.</summary>
    public int ConfirmedNames
    {
        // Also bounded by Steps.Count, since Index equals Steps.Count once the batch is Done.
        get { int n = 0; for (int i = 0; i < Index && i < Steps.Count; i++) n += Steps[i].Covers.Length; return n; }
    }

    public int TotalNames
    {
        get { int n = 0; foreach (var s in Steps) n += s.Covers.Length; return n; }
    }

    /// <summary>
    /// Turning a pool off deletes it (§8.5: "none => empty"), so its completion must be reported as a deletion.
    /// The single step is the unambiguous marker; a multi-step pool that happens to end in "none" is a save.
    /// </summary>
    public bool IsPoolDelete => IsPool && Steps.Count == 1 && Steps[0].Value == "none";

    /// <summary>The progress line shown while the batch is working.</summary>
    public string Progress => IsPool
        ? $"Saving pool {Title}… {ConfirmedNames} of {TotalNames} units"
        : $"Saving {Title}… {Index} of {Steps.Count}";

    /// <summary>The sentence shown and logged when the batch stops (§8.9: no silent continuation).</summary>
    public string Summary()
    {
        // When Done, Current is null, so "at" is empty; the Done branch never uses it.
        string at = Current?.Label ?? "";
        switch (State)
        {
            case NyarBatchState.Done:
                if (IsPoolDelete) return "Pool " + Title + " deleted.";
                if (IsPool) return $"Pool {Title} saved ({TotalNames} unit{(TotalNames == 1 ? "" : "s")}).";
                return Steps.Count == 1 && !string.IsNullOrEmpty(Steps[0].Label) ? "Saved " + Steps[0].Label + "." : $"Saved {Steps.Count} changes.";
            case NyarBatchState.Stopped:
                if (IsPoolDelete) return "Pool " + Title + " was not deleted: " + RefusedMessage;
                if (IsPool)
                    return Index == 0
                        ? $"Pool {Title} was not saved: {RefusedMessage} Fix it and Save again."
                        : $"Pool {Title} stopped after {ConfirmedNames} of {TotalNames} units: {at} was refused ({Trim(RefusedMessage)}). Fix it and Save again (Save replaces the whole pool).";
                return Index == 0 ? $"{at} was refused: {RefusedMessage}" : $"Saved {Index} of {Steps.Count} changes; {at} was refused: {RefusedMessage} Fix it and save again.";
            case NyarBatchState.Unknown:
                return IsPool ? $"Pool {Title}: no answer for {at}. Press Reload values to see what was saved."
                              : $"No answer for {at}. Press Reload values to see what was saved.";
            case NyarBatchState.Cancelled:
                return AbandonedInFlight
                    ? $"{(IsPool ? "Pool " + Title : "Saving")} stopped: {at} may or may not have been saved. Press Reload values."
                    : $"{(IsPool ? "Pool " + Title : "Saving")} stopped before {at}.";
            default:
                return Progress;
        }
    }

    /// <summary>
    /// Null and empty compare equal here.
    /// </summary>
    static bool Eq(string a, string b) => string.Equals(a ?? "", b ?? "", System.StringComparison.OrdinalIgnoreCase);
    static string Trim(string s) => (s ?? "").TrimEnd('.', ' ');
}

/// <summary>
/// A local mirror of the server's own quarantine after a command that may have landed: while it is on,
/// nothing else should reach the bot.
/// </summary>
internal sealed class NyarQuarantine
{
    /// <summary>How long the quarantine lasts (seconds).</summary>
    public const double Seconds = 10.0;

    double _until = double.NegativeInfinity;

    /// <summary>Starts or extends the quarantine; never shortens one already running.</summary>
    public void Start(double now)
    {
        // Taking the later end means a second abandoned command during a running quarantine
        // extends it, e.g. started at 5 with 15 to go, Start(8) moves the end to 18.
        if (now + Seconds > _until) _until = now + Seconds;
    }

    public bool On(double now) => now < _until;

    /// <summary>
    /// Rounded up so a remaining 0.2 s shows as 1, not 0, while still On.
    /// </summary>
    public int SecondsLeft(double now) => On(now) ? (int)System.Math.Ceiling(_until - now) : 0;

    public void Clear() => _until = double.NegativeInfinity;
}
