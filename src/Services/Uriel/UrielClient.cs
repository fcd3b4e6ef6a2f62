namespace Garrivo.Services.Uriel;

/// <summary>
/// The single sender of `.uriel` commands. Its queue goes out, one command a pump, only while no
/// control action is in flight or gathering, so a reply window never holds two commands. An
/// action's confirm goes to the front of the queue. Arms and confirms are reported to the control
/// flow, and castle-event commands to UrielEvents, as they go.
/// </summary>
internal static class UrielClient
{
    private static readonly List<string> _queue = new();

    public static void Send(string cmd)
    {
        if (string.IsNullOrEmpty(cmd)) return;
        if (ActionOf(cmd, confirm: true) != null) _queue.Insert(0, cmd);
        else _queue.Add(cmd);
    }

    /// <summary>Called every frame. Every command, a confirm too, waits while a reply window is open.</summary>
    public static void Pump()
    {
        if (_queue.Count == 0 || !MessageService.IsInitialized || UrielFeatureState.Flow.AnyActive) return;
        string cmd = _queue[0];
        UrielAction? confirm = ActionOf(cmd, confirm: true), arm = ActionOf(cmd, confirm: false);
        _queue.RemoveAt(0);
        double now = UrielFeatureState.Now;
        bool eventCommand = cmd.StartsWith(".uriel event ", StringComparison.Ordinal);
        if (eventCommand) UrielEvents.NoteSent(cmd);
        // Actions are the player's own; reads go quietly.
        if (confirm != null || arm != null || eventCommand) MessageService.EnqueueMessage(cmd);
        else MessageService.EnqueueMessageSilent(cmd);
        if (confirm != null) UrielFeatureState.Flow.ConfirmSent(confirm.Value, now);
        else if (arm != null) UrielFeatureState.Flow.ArmSent(arm.Value, now);
    }

    public static void Reset() => _queue.Clear();

    /// <summary>The action whose confirm (or arm) this command is, if any.</summary>
    private static UrielAction? ActionOf(string cmd, bool confirm)
    {
        foreach (UrielAction a in Enum.GetValues<UrielAction>())
            if ((confirm || UrielControlFlow.HasArm(a)) && cmd == UrielControlFlow.Command(a, confirm)) return a;
        return null;
    }
}
