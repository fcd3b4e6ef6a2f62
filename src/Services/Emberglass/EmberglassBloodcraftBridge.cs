using BloodcraftEclipseBridge.Messages;
using ProjectM.Network;
using Garrivo.Behaviors;
using Garrivo.Patches;
using Garrivo.Utils;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Garrivo.Services.Emberglass;
/// <summary>
/// Adapter: registers Garrivo's receiver for Bloodcraft's Emberglass data channel
/// (BloodcraftEclipseBridge.Messages.EclipseServerMessagePacket). There is no
/// compile-time reference to the Emberglass assembly: its VNetwork type is found by
/// reflection, and the generic RegisterClientbound is closed over the packet type
/// at runtime. Controlled by the setting passed to <see cref="Schedule"/>.
///</summary>
internal static class EmberglassBloodcraftBridge
{
    private const string EMBERGLASS_ASSEMBLY = "Emberglass";
    private const string VNETWORK_TYPE = "Emberglass.API.Shared.VNetwork";

    /// <summary>What the bridge has seen this session, and why it is in its state.</summary>
    public static readonly EmberglassBridgeState State = new EmberglassBridgeState();

    private static bool _scheduled;
    private static bool _initialized;
    private static int _mainThreadId;

    /// <summary>Actions must run on the IL2CPP-attached main thread; packets that show
    /// up on a worker are queued rather than run there.</summary>
    private static readonly ConcurrentQueue<string> _offThread = new ConcurrentQueue<string>();
    private static int _warnedOffThread;

    private static Action _drain;
    private static Action _initOnce;

    /// <summary>
    /// The setting at load, for the config dump. Not "what the bridge is doing";
    /// <see cref="State"/> carries that.
    /// </summary>
    public static bool SettingAtLoad { get; private set; }

    private static double Now => Time.realtimeSinceStartup;

    /// <summary>
    /// Called once at startup. Records the setting and the main thread, and, when the
    /// setting is on, queues a one-shot update action that does the actual
    /// registration, so it happens at least one frame after Emberglass's own Awake.
    /// </summary>
    public static void Schedule(bool settingOn)
    {
        // Startup may call this more than once; only the first call records the setting and the
        // main thread id.
        if (_scheduled)
            return;
        _scheduled = true;
        SettingAtLoad = settingOn;
        // Taken now, on the thread that is allowed near the engine API.
        _mainThreadId = Environment.CurrentManagedThreadId;

        if (!settingOn)
        {
            State.SetDecided(EmberglassBridgeStatus.Off);
            return;
        }

        // One-shot initializer: removes itself and registers on the next update.
        _initOnce = delegate
        {
            CoreUpdateBehavior.Actions.Remove(_initOnce);
            Initialize();
        };
        CoreUpdateBehavior.Actions.Add(_initOnce);
    }

    public static bool EmberglassLoaded() => ResolveVNetwork() is not null;

    private static void Initialize()
    {
        // Guards against a second registration, which would handle every packet twice.
        if (_initialized)
            return;
        _initialized = true;

        try
        {
            Type vNetwork = ResolveVNetwork();
            EmberglassBridgeStatus decided =
                EmberglassBridgeState.Decide(SettingAtLoad, vNetwork is not null, EclipseProtocolService.IsEclipseModLoaded());
            State.SetDecided(decided);

            // Decide returns RegisteredNoData only when the setting is on, Emberglass is loaded
            // and Eclipse is not, so any other status means no receiver is registered.
            if (decided != EmberglassBridgeStatus.RegisteredNoData)
            {
                LogUtils.LogInfo($"[Garrivo] Emberglass bridge not registered: {decided}.");
                return;
            }

            // Register to receive Bloodcraft's Emberglass data channel. Locate the open
            // static generic RegisterClientbound<T> on Emberglass's VNetwork by name/arity
            // and close it over EclipseServerMessagePacket through reflection before invoking.
            vNetwork!
                .GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Single(m => m.Name == "RegisterClientbound" && m.IsGenericMethodDefinition && m.GetParameters().Length == 1)
                .MakeGenericMethod(typeof(EclipseServerMessagePacket))
                .Invoke(null, new object[] { new Action<User, EclipseServerMessagePacket>(OnPacket) });

            State.Registered();

            // Drains packets that arrived off the main thread, once per frame.
            _drain = delegate
            {
                while (_offThread.TryDequeue(out string message))
                    Handle(message);
            };
            CoreUpdateBehavior.Actions.Add(_drain);

            LogUtils.LogInfo("[Garrivo] Emberglass bridge registered for Bloodcraft data (experimental).");
        }
        catch (Exception ex)
        {
            // Reflection wraps whatever RegisterClientbound throws in a TargetInvocationException,
            // so the inner exception gives the reason worth showing.
            Exception inner = ex is TargetInvocationException tie && tie.InnerException is not null ? tie.InnerException : ex;
            State.Fail(inner.GetType().Name + ": " + inner.Message);
            LogUtils.LogWarning($"[Garrivo] Emberglass bridge disabled for this session: {State.FailReason}");
        }
    }

    private static void OnPacket(User sender, EclipseServerMessagePacket packet)
    {
        // A null packet or message is passed on as "", which Deliver counts as empty.
        string message = packet?.Message ?? "";

        // This can run on any thread the native layer chooses, and everything past
        // this point is engine API. Queue off-thread packets and let the update
        // delegate drain them.
        if (Environment.CurrentManagedThreadId != _mainThreadId)
        {
            _offThread.Enqueue(message);
            // Exchange returns the previous value, so only the first off-thread packet of a
            // session logs the warning.
            if (Interlocked.Exchange(ref _warnedOffThread, 1) == 0)
                LogUtils.LogWarning("[Garrivo] Emberglass bridge: packet arrived off the main thread; handling it on the next frame.");
            return;
        }

        Handle(message);
    }

    private static void Handle(string message)
    {
        bool delivered = State.Deliver(message, Now, EclipseProtocolService.TryHandleServerMessage);
        // Blank messages also return false but are only counted as empty, so no signature warning
        // is logged for them.
        if (!delivered && !string.IsNullOrWhiteSpace(message))
            LogUtils.LogWarning("[Garrivo] Emberglass bridge: a Bloodcraft packet failed the signature check (check secrets.json matches the server).");
        else if (delivered && State.Packets == 1)
            LogUtils.LogInfo("[Garrivo] Emberglass bridge: first Bloodcraft packet received.");
    }

    private static Type ResolveVNetwork()
    {
        try
        {
            Assembly asm = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => a.GetName().Name == EMBERGLASS_ASSEMBLY);
            // The false argument makes a missing type return null instead of throwing.
            return asm?.GetType(VNETWORK_TYPE, false); // never throw on a miss during probing
        }
        catch
        {
            return null;
        }
    }
}
