/*
 * Detects the Nyarlathotep chat API, sends its read and action commands, and turns the server's
 * reply lines into NyarState. Tick first drives the probe loop. Once NyarState reports presence,
 * it pumps NyarClient's queue, flushes debounced refetches and runs the polls. HandleLine
 * dispatches each parsed line: data rows go into static accumulators, `end` commits or pages them,
 * and ok/err/ev update results and set need-flags that FlushRefetch later turns into reads. All
 * state is static and shared across these paths, and Reset returns it to the undetected state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garrivo.Config;
using Garrivo.UI.ModContent;
using Garrivo.Utils;
using UnityEngine;

namespace Garrivo.Services.Nyar;

/// <summary>
/// Client side of the Nyarlathotep chat API. Detection sends `.nyar api version` once the world
/// has settled (4 s) and retries a bounded number of times; a ready reply marks the server as
/// having Nyar. Reads are paged into accumulators and committed to NyarState on their `end` line;
/// ok/err/ev lines become results, errors and toasts.
/// </summary>
internal static class NyarProtocolService
{
    private const float REFETCH_DEBOUNCE_SECONDS = 0.75f;
    private static float _lastRefetchAt;
    /// <summary>
    /// Need-flags raised by OnOk, OnEv, Tick's admin watch and the batch runner's ok path; each is
    /// cleared only when FlushRefetch issues the matching read, or by Reset.
    /// </summary>
    private static bool _needStatus, _needVersion, _needDefs, _needMe, _needPillars, _needKillswitch, _needRegions;

    // Polling floors: status more often while the tab is visible, killswitch while it is running.
    private const float STATUS_EVERY_VISIBLE = 60f, STATUS_EVERY_HIDDEN = 300f, KILLSWITCH_EVERY = 5f;
    /// <summary>
    /// Realtime stamps of the last status read, killswitch read and countdown tick; zero means
    /// never, so the first check after Reset passes at once.
    /// </summary>
    private static float _lastStatusAt, _lastKillswitchAt, _lastCountdownAt;
    /// <summary>
    /// Set on first detection and consumed by the next completed status read, which shows the login
    /// summary once; a timed-out or failed status read drops it instead.
    /// </summary>
    private static bool _loginToastPending;
    /// <summary>
    /// Absolute realtime at which ScheduleStatusFollowUp wants another status read; zero means none
    /// is scheduled.
    /// </summary>
    private static float _statusDueAt;

    /// <summary>
    /// Row buffers for paged reads: data lines append here and the matching `end` line copies them
    /// into NyarState, then clears them.
    /// </summary>
    private static readonly List<NyarEvent> _accStatus = new();
    private static readonly List<NyarMeRow> _accMe = new();
    private static readonly List<NyarTopRow> _accTop = new();
    private static readonly List<NyarDef> _accDefs = new();
    private static readonly List<NyarZone> _accZones = new();
    private static readonly List<NyarRegion> _accRegions = new();
    private static readonly List<NyarTemplate> _accTemplates = new();
    private static readonly List<NyarPillar> _accPillars = new();
    /// <summary>
    /// _templatesPillar is taken from the page-1 wire actually sent; _templatesWanted is the pillar
    /// of the latest BeginTemplatesRead. OnEnd keeps a templates result only when the two match.
    /// </summary>
    private static string _templatesPillar = "", _templatesWanted = "";
    /// <summary>
    /// Last seen value of MessageService.IsLocalAdmin, polled every 2 s so a change triggers a
    /// version re-read.
    /// </summary>
    private static bool _lastLocalAdmin;
    private static float _lastAdminCheckAt;

    public static bool IsPresent => NyarState.Present;
    /// <summary>
    /// Set after the last probe goes unanswered; only Reset clears it, so detection does not
    /// restart by itself.
    /// </summary>
    public static bool DetectionGaveUp { get; private set; }
    public static event Action AvailabilityChanged;
    /// <summary>1 Hz while an event is active (end-datetime countdowns).</summary>
    public static event Action CountdownTick;

    // ---- lifecycle --------------------------------------------------------------------------

    /// <summary>
    /// Until Nyar is detected, sends the `.nyar api version` probe and stops after
    /// HANDSHAKE_MAX_ATTEMPTS probes. Once present, pumps the request queue and runs the
    /// batched refreshes, polls and countdowns.
    /// </summary>
    public static void Tick()
    {
        // Nothing is sent until the chat message layer is initialized, and neither the settle
        // timer nor the probe count starts before then.
        if (!MessageService.IsInitialized) return;

        if (!NyarState.Present)
        {
            if (DetectionGaveUp) return;
            float t = Time.realtimeSinceStartup;
            // The settle clock starts on the first Tick after MessageService is ready, not at
            // process start.
            if (_detectStartAt <= 0f) { _detectStartAt = t; NyarDiag.Log($"detection started (settle {DETECTION_START_DELAY_SECONDS}s)"); }
            if (t - _detectStartAt < DETECTION_START_DELAY_SECONDS) return; // let the login summary settle
            // Each probe gets HANDSHAKE_RETRY_AFTER_SECONDS to be answered before the next one or
            // the give-up check, so the last probe is also waited for.
            if (_handshakeAttempts > 0 && t - _handshakeSentAt < HANDSHAKE_RETRY_AFTER_SECONDS) return;
            // With a 4 s settle, 4 s between probes and 12 attempts, giving up happens about 4 +
            // 12 × 4 = 52 s after detection starts, Tick granularity aside.
            if (_handshakeAttempts >= HANDSHAKE_MAX_ATTEMPTS)
            {
                DetectionGaveUp = true;
                LogUtils.LogInfo($"[Nyar] No response to `.nyar api version` after {_handshakeAttempts} probes — Nyarlathotep not present on this server.");
                FireAvailability(); // nudge the tab out of its probing state
                return;
            }
            _handshakeAttempts++;
            _handshakeSentAt = t;
            NyarClient.SendProbe();
            NyarDiag.Log($"`.nyar api version` probe {_handshakeAttempts}/{HANDSHAKE_MAX_ATTEMPTS} sent");
            return;
        }

        // Pump must run before the refetch flush so that replies completing requests free the
        // queue before new reads are enqueued; OnSending and OnTimedOut keep the accumulators in
        // step with what is on the wire.
        NyarClient.Pump(OnSending, OnTimedOut);
        NyarBatchRunner.Tick();
        NyarState.ExpireKillswitch();

        float now = Time.realtimeSinceStartup;

        // Event-driven refreshes are batched here, after Pump, and debounced.
        if (_needStatus || _needVersion || _needDefs || _needMe || _needPillars || _needKillswitch || _needRegions)
        {
            // Flags raised by several lines in one burst collapse into one round of reads, at most
            // once per 0.75 s; the first flush after Reset is immediate because _lastRefetchAt is
            // zero.
            if (now - _lastRefetchAt >= REFETCH_DEBOUNCE_SECONDS) FlushRefetch();
        }

        // Re-read the version when the local admin flag changes.
        if (now - _lastAdminCheckAt >= 2f)
        {
            _lastAdminCheckAt = now;
            // Only a change is acted on; the baseline is recorded at detection, so the first check
            // does not flag a re-read.
            bool it = MessageService.IsLocalAdmin();
            if (it != _lastLocalAdmin)
            {
                _lastLocalAdmin = it;
                _needVersion = true;
            }
        }

        // Zeroing the due time before reading means a follow-up fires once; the next status `end`
        // schedules a new one.
        if (_statusDueAt > 0f && now >= _statusDueAt)
        {
            _statusDueAt = 0f;
            RefreshStatus();
        }

        if (NyarState.SupportsReads)
        {
            bool visible = false;
            // Any failure reaching the UI counts as hidden, which selects the slower 300 s floor.
            try { visible = Plugin.UIManager?.IsNyarTabVisible == true; } catch { }
            // RefreshStatus stamps _lastStatusAt, so a status read from any path also pushes back
            // this poll.
            if (now - _lastStatusAt >= (visible ? STATUS_EVERY_VISIBLE : STATUS_EVERY_HIDDEN)) RefreshStatus();
            // Killswitch polling runs only while a killswitch is active and only for admins on
            // servers that support twin commands.
            if (NyarState.Killswitch && NyarState.ServerAdmin && NyarState.SupportsTwins && now - _lastKillswitchAt >= KILLSWITCH_EVERY) RefreshKillswitch();
        }

        // Fires about once per second only while there is something to count down; a throwing
        // handler is logged and does not stop the rest of Tick.
        if (now - _lastCountdownAt >= 1f && (NyarState.ActiveEvents.Count > 0 || NyarState.KillswitchSecondsLeft > 0))
        {
            _lastCountdownAt = now;
            try { CountdownTick?.Invoke(); } catch (Exception ex) { LogUtils.LogError($"[Nyar] CountdownTick handler threw: {ex}"); }
        }
    }

    /// <summary>
    /// Returns to the pre-detection state, so the next Tick restarts the 4 s settle and the probe
    /// count from zero. Collaborators are reset after the local fields.
    /// </summary>
    public static void Reset()
    {
        DetectionGaveUp = false;
        _detectStartAt = _handshakeSentAt = 0f; _handshakeAttempts = 0;
        _lastKillswitchAt = _lastStatusAt = _lastCountdownAt = _lastRefetchAt = 0f;
        _needRegions = _needKillswitch = _needPillars = _needMe = _needDefs = _needVersion = _needStatus = false;
        _loginToastPending = false; _statusDueAt = 0f;
        _lastLocalAdmin = false; _lastAdminCheckAt = 0f;
        _accStatus.Clear(); _accMe.Clear(); _accTop.Clear(); _accDefs.Clear(); _accZones.Clear();
        _accRegions.Clear(); _accTemplates.Clear(); _accPillars.Clear(); _templatesPillar = _templatesWanted = "";
        NyarBatchRunner.Reset();
        NyarClient.ResetQueue();
        NyarCapture.Reset();
        NyarState.Reset();
    }

    // ---- commands ---------------------------------------------------------------------------

    public static void RefreshStatus()
    {
        if (!NyarState.SupportsReads) return;
        // The poll clock is stamped when the request is made, not when its reply arrives.
        _lastStatusAt = Time.realtimeSinceStartup;
        NyarClient.RequestStatus();
    }

    public static void RefreshMe()
    {
        if (!NyarState.SupportsReads || !NyarState.StatsOn) return;
        NyarClient.RequestMe();
    }

    public static void RefreshTop(string stat, string window, int page)
    {
        if (!NyarState.SupportsReads || !NyarState.StatsOn) return;
        // Page numbers below 1 are clamped: page 0 or -3 requests page 1.
        NyarClient.RequestTop(stat, window, Math.Max(1, page));
    }

    /// <summary>Event definitions. Server admins only.</summary>
    public static void RefreshDefs()
    {
        if (!NyarState.SupportsReads || !NyarState.ServerAdmin) return;
        // Definitions, zones and regions always start at page 1; OnEnd requests later pages
        // itself.
        NyarClient.RequestEvents(1);
    }

    public static void RefreshZones()
    {
        if (!NyarState.SupportsZoneReads) return;
        NyarClient.RequestZones(1);
    }

    public static void RefreshRegions()
    {
        if (!NyarState.SupportsRegions) return;
        NyarClient.RequestRegions(1);
    }

    public static void RefreshPillars()
    {
        if (!NyarState.SupportsTwins || !NyarState.ServerAdmin) return;
        NyarClient.RequestPillars();
    }

    public static void RefreshKillswitch()
    {
        if (!NyarState.SupportsTwins || !NyarState.ServerAdmin) return;
        _lastKillswitchAt = Time.realtimeSinceStartup;
        NyarClient.RequestKillswitch();
    }

    /// <summary>
    /// Status is read for everyone; the admin reads are skipped when the server does not report
    /// admin rights.
    /// </summary>
    public static void RefreshAllAdmin()
    {
        RefreshStatus();
        if (!NyarState.ServerAdmin) return;
        RefreshDefs();
        RefreshPillars();
        RefreshKillswitch();
    }

    // ---- wire -------------------------------------------------------------------------------

    public static void HandleLine(string raw)
    {
        NyarDiag.LogIn(raw);

        // A null parse means the chat line is not an API line, and it is ignored without logging
        // beyond NyarDiag.
        NyarLine line = NyarWireParser.Parse(raw);
        if (line == null)
        {
            // Not a parseable API line.
            return;
        }

        switch (line.Tag.ToLowerInvariant())
        {
            // Tags are matched case-insensitively. Row tags only append, `end` commits, and `ev`
            // lines are unsolicited pushes that complete no request.
            case "version":
                // Its arrival completes the version request.
                NyarClient.CompleteVersion();
                OnVersion(line);
                break;
            case "event":
                // Rows are appended blindly; the accumulator is emptied by page-1 sends, timeouts,
                // errors and the `end` commit.
                _accStatus.Add(ReadEvent(line));
                break;
            case "me":
                _accMe.Add(ReadMe(line));
                break;
            case "top":
                _accTop.Add(new NyarTopRow(line.GetInt("rank"), line.GetText("name"), line.GetLong("value"), line.GetBool("self")));
                break;
            case "def":
                _accDefs.Add(ReadDef(line));
                break;
            case "zone":
                _accZones.Add(ReadZone(line));
                break;
            case "region":
                _accRegions.Add(new NyarRegion(line.Get("id", ""), line.GetInt("events")));
                break;
            case "tpl":
                _accTemplates.Add(new NyarTemplate(line.Get("id", ""), line.Get("pillar", ""), line.Get("trigger", ""), line.GetInt("duration"), line.GetText("summary")));
                break;
            case "pillar":
                _accPillars.Add(new NyarPillar(line.Get("id", ""), line.GetBool("on")));
                break;
            case "ks":
                // Killswitch data is applied directly from its row, so the later `end
                // cmd=killswitch` line has nothing to commit.
                NyarState.SetKillswitchRead(line.GetBool("on", false), line.GetInt("secs"), line.GetInt("events"), line.GetInt("units"));
                break;
            case "end":
                NyarClient.Complete();  // arrival is completion — the next read can go out now
                OnEnd(line);
                break;
            case "ok":
                // The stale check comes before Complete so that a straggler cannot close the gate
                // of the request now in flight.
                if (StaleTwinReply(line)) break;   // straggler from a previous world
                NyarClient.Complete();
                // A batch step was applied: the definitions list changed.
                if (NyarBatchRunner.OnOk(line)) { _needDefs = true; break; }
                OnOk(line);
                break;
            case "err":
                if (StaleTwinReply(line)) break;
                // The in-flight wire is passed on so the batch runner can tell whether the error
                // belongs to its current step.
                var errInflight = NyarClient.Complete();   // read before it is cleared
                OnErr(line, errInflight);
                break;
            case "ev":
                OnEv(line);
                break;
            default:
                LogUtils.LogDiagnostic("[Nyar] unhandled tag '" + line.Tag + "': " + line.Raw);
                break;
        }
    }

    /// <summary>
    /// A twin (pillar/killswitch/purge) reply that arrives while the client is quarantined belongs
    /// to no outstanding request; applying it would act on the new world, so it is dropped.
    /// </summary>
    private static bool StaleTwinReply(NyarLine line)
    {
        // Outside quarantine, or for non-twin commands, every ok/err is processed normally.
        if (!NyarClient.Quarantined || !NyarClient.IsTwinReply(line.Get("cmd", "").ToLowerInvariant()))
            return false;

        // Close the client's gate if a twin request is still marked in flight.
        if (NyarClient.IsTwin(NyarClient.InFlight)) NyarClient.Complete();
        NyarDiag.Log("stale twin reply discarded during quarantine: " + line.Raw);
        return true;
    }

    // ---- responses --------------------------------------------------------------------------

    private static void OnVersion(NyarLine line)
    {
        // Both flags are captured before SetVersion overwrites them so that first detection and a
        // gain of admin rights can be told apart.
        bool wasPresent = NyarState.Present, wasAdmin = NyarState.ServerAdmin;
        NyarState.SetVersion(line);

        // The server is up but not ready yet: keep probing until it is.
        if (!NyarState.Ready)
        {
            LogUtils.LogDiagnostic("[Nyar] api version ready=0 — will retry.");
            return;
        }

        // A version reply while already present is a re-read (admin change, pillar toggle, config
        // change); it only loads admin data when admin was just gained.
        if (wasPresent)
        {
            if (!wasAdmin && NyarState.ServerAdmin) LoadAdminReads();
            return;
        }

        // Seeds the admin watch so Tick's 2 s check compares against the state at detection.
        _lastLocalAdmin = MessageService.IsLocalAdmin();
        LogUtils.LogInfo($"[Nyar] Nyarlathotep detected (api={NyarState.ApiVersion}, plugin={NyarState.PluginVersion}, admin={(NyarState.ServerAdmin ? 1 : 0)}).");
        FireAvailability();

        // Presence is announced even when reads are unsupported; subscription and initial reads
        // only happen when they are.
        if (!NyarState.SupportsReads) return;

        // Subscription comes first so that pushes about changes during the initial reads are not
        // missed.
        NyarClient.Subscribe(true);
        _loginToastPending = true;
        RefreshStatus();
        RefreshRegions();
        RefreshMe();

        if (NyarState.ServerAdmin) LoadAdminReads();
    }

    private static void LoadAdminReads()
    {
        RefreshDefs();
        if (NyarState.SupportsTwins)
        {
            RefreshPillars();
            RefreshKillswitch();
            // An empty pillar matches the empty _templatesWanted that OnEnd compares against, so
            // this read commits as the unfiltered list.
            BeginTemplatesRead("");
        }
        if (NyarState.Zones) RefreshZones();
    }

    /// <summary>
    /// Splits an outgoing wire into tokens. ".nyar api events 2" gives cmd "events" and page 2;
    /// ".nyar api status" gives page 1. A non-numeric last token leaves page 1, and any wire not
    /// starting ".nyar api &lt;cmd&gt;" returns false so callers ignore it.
    /// </summary>
    private static bool ParseRead(string wire, out string cmd, out int page, out string[] parts)
    {
        cmd = "";
        page = 1;

        parts = wire.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 3 || parts[0] != ".nyar" || parts[1] != "api") return false;

        cmd = parts[2].ToLowerInvariant();

        // The page number is always the last token.
        if (parts.Length > 3 && int.TryParse(parts[^1], out int p)) page = p;
        return true;
    }

    /// <summary>Page 1 of each read discards anything a timed-out or canceled one left behind.</summary>
    private static void ClearAccumulator(string cmd)
    {
        // Keys are request command names; a command not listed clears nothing.
        switch (cmd)
        {
            case "status":    _accStatus.Clear(); break;
            case "me":        _accMe.Clear(); break;
            case "top":       _accTop.Clear(); break;
            case "events":    _accDefs.Clear(); break;
            case "zones":     _accZones.Clear(); break;
            case "regions":   _accRegions.Clear(); break;
            case "templates": _accTemplates.Clear(); break;
            case "pillar":    _accPillars.Clear(); break;
        }
    }

    private static void OnSending(string wire)
    {
        // Called by NyarClient.Pump as each wire goes out.
        if (!ParseRead(wire, out string cmd, out int page, out string[] parts)) return;

        // Examples: "templates Blood 1" (5 tokens) gives "Blood"; "templates 2" (4 tokens,
        // numeric) gives ""; "templates Blood" gives "Blood". Later pages keep the page-1 value,
        // because only page 1 sets it.
        if (cmd == "templates" && page == 1)
        {
            // ".nyar api templates [pillar] [page]": the pillar, when present, is the fourth token.
            _templatesPillar = parts.Length == 5 ? parts[3]
                : (parts.Length == 4 && !int.TryParse(parts[3], out _) ? parts[3] : "");
        }
        // Clearing only on page 1 lets later pages append to the rows already gathered.
        if (page == 1) ClearAccumulator(cmd);
    }

    private static void OnTimedOut(string wire)
    {
        if (!ParseRead(wire, out string cmd, out int page, out _)) return;

        // Any timed-out page discards the whole partial read, whatever its page number.
        ClearAccumulator(cmd);
        if (cmd == "status") _loginToastPending = false;
    }

    private static void OnEnd(NyarLine line)
    {
        string cmd = line.Get("cmd", "").ToLowerInvariant();
        // An absent or garbled page field reads as 1/1, so single-page commands commit at once.
        ParsePage(line.Get("page", ""), out int cur, out int total);

        switch (cmd)
        {
            case "status":
                NyarState.SetStatus(_accStatus.ToArray());
                _accStatus.Clear();
                NyarState.ClearError();
                // Scheduling runs after SetStatus so that it sees the new active events.
                ScheduleStatusFollowUp();
                if (_loginToastPending)
                {
                    _loginToastPending = false;
                    LoginToast();
                }
                break;

            case "me":
                NyarState.SetMe(_accMe.ToArray());
                _accMe.Clear();
                break;

            case "top":
                // Top is not auto-paged: the page position is handed to NyarState so the caller
                // asks for other pages with RefreshTop.
                NyarState.SetTop(line.Get("stat", ""), line.Get("window", ""), cur, total, line.GetInt("count"), _accTop.ToArray());
                _accTop.Clear();
                break;

            case "events":
                // Example: "end cmd=events page=2/3" sends page 3 and commits nothing; page 3/3
                // commits all rows from the three pages.
                if (cur < total) { NyarClient.SendNext($".nyar api events {cur + 1}"); break; }
                NyarState.SetDefs(_accDefs.ToArray());
                _accDefs.Clear();
                break;

            case "zones":
                if (cur < total) { NyarClient.SendNext($".nyar api zones {cur + 1}"); break; }
                NyarState.SetZones(_accZones.ToArray());
                _accZones.Clear();
                break;

            case "regions":
                if (cur < total) { NyarClient.SendNext($".nyar api regions {cur + 1}"); break; }
                NyarState.SetRegions(_accRegions.ToArray());
                _accRegions.Clear();
                break;

            case "templates":
                // A read begun for an older pillar must not prefill the new one later.
                if (!string.Equals(_templatesPillar, _templatesWanted, StringComparison.OrdinalIgnoreCase)) { _accTemplates.Clear(); break; }
                if (cur < total)
                {
                    // The pillar argument is repeated on every page so later pages stay filtered
                    // the same way as page 1.
                    NyarClient.SendNext(_templatesPillar.Length == 0
                        ? $".nyar api templates {cur + 1}"
                        : $".nyar api templates {_templatesPillar} {cur + 1}");
                    break;
                }
                NyarState.SetTemplates(_templatesPillar, _accTemplates.ToArray());
                _accTemplates.Clear();
                break;

            case "template":
                // A template creation reply ends with this line; any rows it carried are
                // discarded.
                _accTemplates.Clear();
                break;

            case "pillar":
                NyarState.SetPillars(_accPillars.ToArray());
                _accPillars.Clear();
                break;

            // Already applied from the `ks` row.
            case "killswitch":
                break;

            default:
                LogUtils.LogDiagnostic("[Nyar] end for unhandled cmd '" + cmd + "'.");
                break;
        }
    }

    /// <summary>
    /// After a status load, schedule another status read a couple of seconds past the soonest
    /// event end (10 s when one is already at zero), instead of waiting for the slow idle poll.
    /// </summary>
    private static void ScheduleStatusFollowUp()
    {
        int soonest = int.MaxValue;
        foreach (NyarEvent e in NyarState.ActiveEvents)
        {
            // Events with no known time left read as -1 and are skipped.
            int left = e.SecondsLeftNow;
            if (left >= 0 && left < soonest) soonest = left;
        }

        // Examples: soonest 30 s gives a read at now + 32 s; soonest 0 gives now + 10 s; no
        // countdown leaves zero, so no follow-up is scheduled.
        _statusDueAt = soonest == int.MaxValue
            ? 0f
            : Time.realtimeSinceStartup + (soonest == 0 ? 10f : soonest + 2f);
    }

    /// <summary>
    /// Start (or restart) the full templates read for a pillar; a different pillar re-reads with
    /// that pillar's argument instead of reusing the prior set.
    /// </summary>
    public static void BeginTemplatesRead(string pillar)
    {
        if (!NyarState.SupportsTwins || !NyarState.ServerAdmin) return;
        // Stores the pillar as NyarClient.Tok returns it; OnEnd compares it case-insensitively
        // with the pillar parsed from the wire.
        _templatesWanted = NyarClient.Tok(pillar);
        // A stale unsent page-1 would return the previous pillar's list after this read's own reply.
        NyarClient.DropQueued(".nyar api templates");
        NyarClient.RequestTemplates(_templatesWanted, 1);
    }

    private static void OnOk(NyarLine line)
    {
        string cmd = line.Get("cmd", "").ToLowerInvariant();
        string verb = line.Get("verb", "").ToLowerInvariant();
        string id = line.Get("id", "");

        // Subscription acks only update the subscribed flag; they neither clear the error nor set
        // a result.
        if (cmd == "sub")
        {
            NyarState.SetSubscribed(line.GetBool("on", false));
            return;
        }

        // Any other ok is a success.
        NyarState.ClearError();
        string name = NyarState.NameOf(id);
        string text;
        switch (cmd)
        {
            case "event":
                text = verb switch
                {
                    "start" => $"Started {name}.",
                    "stop" => $"Stopped {name}.",
                    "enable" => line.GetInt("changed") == 0 ? $"{name} was already enabled." : $"Enabled {name}.",
                    "disable" => line.GetInt("changed") == 0 ? $"{name} was already disabled." : $"Disabled {name}.",
                    "set" => $"{id}: {line.Get("field", "")} = {Decode(line.Get("value", ""))}",
                    "reload" => $"Reloaded {line.GetInt("count")} definition(s) from disk.",
                    "new" => $"Created {id} ({line.Get("pillar", "")}), disabled.",
                    "copy" => $"Copied {line.Get("from", "")} to {id}, disabled.",
                    // Without `done` the delete was only armed; it gets confirmed here.
                    "delete" => DeleteText(line, id),
                    "unstick" => $"Unstick {name}: {line.GetInt("marked")} unit(s) marked stuck, {line.GetInt("fighting")} still fighting.",
                    _ => $"event {verb} {id}: ok.",
                };
                // Start, stop and unstick change what is running; every verb except delete and
                // unstick changes definitions. Delete raises the refetch itself once confirmed.
                if (verb is "start" or "stop" or "unstick") _needStatus = true;
                if (verb is not ("delete" or "unstick")) _needDefs = true;
                break;
            case "template":
                text = $"Created {id} from template {line.Get("tpl", "")}, disabled.";
                _needDefs = true; break;
            case "pillar":
                text = $"Pillar {id} {(line.GetBool("on") ? "on" : "off")}{(line.GetInt("changed") == 0 ? " (no change)" : "")}{(line.GetInt("ended") > 0 ? $"; ended {line.GetInt("ended")} running event(s)" : "")}.";
                // A pillar toggle also re-reads the version, and re-reads status only when running
                // events were ended.
                _needPillars = true; _needVersion = true; if (line.GetInt("ended") > 0) _needStatus = true; break;
            case "purge":
                // An armed purge is confirmed at once; the confirm reply carries the outcome.
                if (verb != "confirm") { NyarClient.PurgeConfirm(); text = "Purging…"; break; }
                text = $"Purged: {line.GetInt("events")} event(s) ended, {line.GetInt("units")} unit(s) despawning; cooldown {FormatSecs(line.GetInt("secs"))}.";
                // Stores the purge cooldown from the confirm reply.
                NyarState.SetKillswitchSeconds(line.GetInt("secs"));
                _needStatus = _needKillswitch = true;
                break;
            default:
                text = $"{cmd} {verb}: ok."; break;
        }
        NyarState.SetResult(true, text);
    }

    /// <summary>
    /// Two-step delete: the first ok (no `done`) sends the confirm and shows progress; the
    /// confirm's ok carries `done` and triggers the definitions refetch.
    /// </summary>
    private static string DeleteText(NyarLine line, string id)
    {
        if (line.Has("done"))
        {
            _needDefs = true;
            return $"Deleted {id}.";
        }
        NyarClient.EventDeleteConfirm(id);
        return $"Deleting {id}…";
    }

    /// <summary>Nyar error -> user-facing text.</summary>
    internal static string ErrorText(string code, string reason, string arg, int secs, string pillar = "")
        => NyarMessages.ErrorText(code, reason, arg, secs, pillar, NyarState.PluginVersion);

    /// <summary>
    /// inFlight is the wire NyarClient had outstanding when the error arrived, captured before
    /// Complete cleared it.
    /// </summary>
    private static void OnErr(NyarLine line, string inFlight)
    {
        string cmd = line.Get("cmd", "");
        string code = line.Get("code", "").ToLowerInvariant();
        string verb = line.Get("verb", "");
        string reason = line.Get("reason", "").ToLowerInvariant();
        string arg = line.Get("arg", "");
        int secs = line.GetInt("secs");

        // The server has not finished starting: not a result.
        if (code == "notready")
        {
            LogUtils.LogDiagnostic("[Nyar] err notready for cmd=" + cmd + ".");
            return;
        }
        // A cooldown error carries the remaining seconds, so the local killswitch countdown is
        // corrected from it.
        if (code == "cooldown") NyarState.SetKillswitchSeconds(secs);
        // Drops any partial rows for the failed read so that a later page 1 starts clean.
        ClearAccumulator(cmd.ToLowerInvariant());

        if (cmd.Equals("status", StringComparison.OrdinalIgnoreCase)) _loginToastPending = false;
        // An internal I/O error may leave server state uncertain, so status and, for admins, all
        // admin data are re-read.
        if (code == "io" && reason == "internal") RefreshAllAdmin();

        string text = ErrorText(code, reason, arg, secs, line.Get("pillar", ""));
        // Errors from a batch step go to the batch runner instead of the shared error and result.
        if (NyarBatchRunner.OnErr(line, inFlight, text)) return;
        // The error is keyed by "cmd verb", or by cmd alone when there is no verb or the verb is
        // "-".
        NyarState.SetError(string.IsNullOrEmpty(verb) || verb == "-" ? cmd : cmd + " " + verb, text);
        // Only commands with a verb, meaning actions, also set a failed result; plain read errors
        // ("-" or no verb) set only the error.
        if (!string.IsNullOrEmpty(verb) && verb != "-") NyarState.SetResult(false, text);
    }

    private static void OnEv(NyarLine line)
    {
        string id = line.Get("id", "");
        int secs = line.GetInt("secs");

        // An event id not in the known set → Status is stale.
        if (id.Length > 0 && id != "-" && line.Get("type", "").ToLowerInvariant() != "event-start" && !NyarState.IsKnownEvent(id)) _needStatus = true;

        switch (line.Get("type", "").ToLowerInvariant())
        {
            case "wave-warn":
                NyarState.SetWaveWarn(id, line.Get("wave", ""), secs);
                if (Settings.NyarToastWaveWarn)
                    NyarToastHost.Show($"<b>{NyarState.NameOf(id)}</b>: wave {line.Get("wave", "")} in {FormatSecs(secs)}", "#FFD75A");
                break;
            case "wave":
                NyarState.ClearWaveWarn(id);
                _needStatus = true;   // wave counter advanced
                if (Settings.NyarToastWave)
                    NyarToastHost.Show($"<b>{NyarState.NameOf(id)}</b>: wave {line.Get("wave", "")} has arrived", "#E6B85C");
                break;
            case "event-start":
            {
                // Regions are re-read as well, because region event counts change when an event
                // starts or ends.
                _needStatus = _needRegions = true;
                if (Settings.NyarToastStartEnd)
                {
                    // Name where it started.
                    string st = line.Get("region", "");
                    NyarToastHost.Show($"<b>{NyarState.NameOf(id)}</b> has begun" + RegionSuffix(st), "#B48CFF");
                }
                break;
            }
            case "event-end":
                NyarState.ClearWaveWarn(id);
                // Ending an event also re-reads the player's own stats.
                _needMe = _needStatus = _needRegions = true;
                if (Settings.NyarToastStartEnd)
                    NyarToastHost.Show($"<b>{NyarState.NameOf(id)}</b> is over", "#888888");
                break;
            case "killswitch":
                NyarState.SetKillswitchSeconds(secs);
                _needRegions = _needStatus = _needVersion = true;
                // The killswitch detail read is queued only for admins; the broader reads go for
                // everyone.
                _needKillswitch = NyarState.ServerAdmin;
                if (Settings.NyarToastKillswitch)
                    NyarToastHost.Show($"<color=#FF8080><b>Kill switch</b></color>: every event was ended. New events are paused for {FormatSecs(secs)}.", "#FF6B6B");
                break;
            case "config-changed":
                _needVersion = true;
                // Config changes re-read the version for everyone, and definitions and pillars
                // only for admins.
                _needDefs = _needPillars = NyarState.ServerAdmin;
                break;
            default:
                LogUtils.LogDiagnostic("[Nyar] unhandled ev type '" + line.Get("type", "") + "'.");
                break;
        }
    }

    // ---- login summary (once) ---------------------------------------------------------------

    private static void LoginToast()
    {
        IReadOnlyList<NyarEvent> active = NyarState.ActiveEvents;
        // Nothing is shown when no event is active or the login toast is turned off in settings.
        if (active.Count == 0 || !Settings.NyarToastLogin) return;

        // Example: six active events list the first four names, each with its remaining time when
        // positive, followed by ", +2 more".
        string names = string.Join(", ", active.Take(4).Select(e =>
        {
            int left = e.SecondsLeftNow;
            return left > 0 ? $"{e.Name} ({FormatMinutes(left)})" : e.Name;
        }));
        string extra = active.Count > 4 ? $", +{active.Count - 4} more" : "";
        NyarToastHost.Show($"<b>{active.Count} event{(active.Count == 1 ? "" : "s")} under way</b>: {names}{extra}", "#B48CFF");
    }

    /// <summary>“ (where)” for a non-empty region id; empty when there is none.</summary>
    private static string RegionSuffix(string region)
    {
        // Each entry returned by NyarState.SplitList is prettified, and the list is joined in a
        // coloured parenthesis.
        string[] regions = NyarState.SplitList(region);
        return regions.Length > 0 ? " <color=#9FD0FF>(" + string.Join(", ", regions.Select(PrettyRegion)) + ")</color>" : "";
    }

    /// <summary>"NorthernMountains" -> "Northern Mountains", for UI display only (the wire keeps the id).</summary>
    internal static string PrettyRegion(string id)
    {
        // Underscores become spaces and a space is inserted at each lower-to-upper boundary:
        // "Dark_forestEdge" gives "Dark forest Edge", while runs of capitals such as "ABCDef" stay
        // joined.
        if (string.IsNullOrEmpty(id)) return "";
        var sb = new System.Text.StringBuilder(id.Length + 4);
        for (int i = 0; i < id.Length; i++)
        {
            char ch = id[i];
            if (ch == '_') { sb.Append(' '); continue; }
            if (i > 0 && char.IsUpper(ch) && char.IsLower(id[i - 1])) sb.Append(' ');
            sb.Append(ch);
        }
        return sb.ToString();
    }

    // ---- re-fetch batching ------------------------------------------------------------------

    private static void FlushRefetch()
    {
        // Stamped before the reads go out, so flags raised by their replies wait at least the
        // debounce interval.
        _lastRefetchAt = Time.realtimeSinceStartup;
        // Admin-only reads are skipped for non-admins.
        if (_needVersion) { NyarClient.RequestVersion(); _needVersion = false; }
        if (_needStatus) { RefreshStatus(); _needStatus = false; }
        if (_needRegions) { RefreshRegions(); _needRegions = false; }
        if (_needMe) { RefreshMe(); _needMe = false; }
        // Admin flags are cleared even when skipped, so a non-admin does not keep a pending admin
        // read.
        if (_needDefs) { if (NyarState.ServerAdmin) RefreshDefs(); _needDefs = false; }
        if (_needPillars) { if (NyarState.ServerAdmin) RefreshPillars(); _needPillars = false; }
        if (_needKillswitch) { if (NyarState.ServerAdmin) RefreshKillswitch(); _needKillswitch = false; }
    }

    // ---- helpers ----------------------------------------------------------------------------

    private static NyarEvent ReadEvent(NyarLine l)
        => new(l.Get("id", ""), l.Get("kind", ""), l.GetText("name"), l.Get("state", ""), l.GetClean("faction").Replace('_', ' ').Replace(",", ", "),
            l.Get("left", "") == "-" ? -1 : l.GetInt("left", -1), l.GetClean("wave"),
            l.Get("units", "") == "-" ? -1 : l.GetInt("units", -1), Time.realtimeSinceStartup, l.GetClean("region"));

    private static NyarMeRow ReadMe(NyarLine l)
        => new(l.Get("window", ""), l.GetText("name"), l.GetInt("kills"), l.GetInt("events"), l.GetInt("waves"),
            l.GetInt("defences"), l.GetInt("bossadds"), l.GetInt("deaths"), l.GetBool("hidden"), l.GetBool("none"));

    private static NyarDef ReadDef(NyarLine l)
        => new(l.Get("id", ""), l.GetText("name"), l.GetBool("enabled"), l.Get("trigger", ""),
            l.Get("action", ""), l.GetInt("duration"), l.Get("state", ""), l.GetClean("reason").Replace('_', ' '),
            l.GetClean("region"));

    private static NyarZone ReadZone(NyarLine l)
        => new(l.GetText("name"), l.GetClean("x"), l.GetClean("z"), l.GetClean("r"), l.GetInt("threshold"), l.GetInt("cooldown"), l.Get("state", ""));

    /// <summary>
    /// Only underscores are turned back into spaces; null or empty values pass through unchanged.
    /// </summary>
    private static string Decode(string v) =>
        string.IsNullOrEmpty(v) ? v : v.Replace('_', ' ');

    /// <summary>"2/5" -> (2, 5); a garbled page field reads as a one-page response.</summary>
    private static void ParsePage(string v, out int cur, out int total)
    {
        // Examples: "2/5" gives 2,5; "3" gives 3,1; "/5" gives 1,1 because a leading slash is
        // parsed as a whole number and fails; "x/5" gives 1,5; "2/x" gives 2,1.
        cur = 1; total = 1;
        if (string.IsNullOrEmpty(v)) return;
        int slash = v.IndexOf('/');
        if (slash <= 0) { if (!int.TryParse(v, out cur) || cur < 1) cur = 1; return; }
        int.TryParse(v[..slash], out cur);
        int.TryParse(v[(slash + 1)..], out total);
        if (cur < 1) cur = 1;
        if (total < 1) total = 1;
    }

    /// <summary>"2m 30s" etc., for user-facing text; delegates to NyarMessages.</summary>
    internal static string FormatSecs(int secs) => NyarMessages.FormatSecs(secs);

    private static string FormatMinutes(int secs)
    {
        // Examples: 3725 gives "1 h 02 min"; 90 gives "2 min", because minutes are rounded up
        // below an hour; 45 gives "45 s".
        if (secs >= 3600) return $"{secs / 3600} h {secs % 3600 / 60:00} min";
        if (secs >= 60) return $"{(secs + 59) / 60} min";
        return $"{secs} s";
    }

    private static void FireAvailability()
    {
        // A throwing subscriber is logged so that detection and Tick carry on.
        try { AvailabilityChanged?.Invoke(); }
        catch (Exception e) { LogUtils.LogError($"[Nyar] AvailabilityChanged handler threw: {e}"); }
    }

    /// <summary>
    /// Probe bookkeeping: first ready Tick, last probe sent, and probes sent; all three are zeroed
    /// by Reset.
    /// </summary>
    private static float _detectStartAt;
    private static float _handshakeSentAt;
    private static int _handshakeAttempts;

    /// <summary>
    /// Settle delay before the first probe, wait between probes, and probe limit used by Tick.
    /// </summary>
    private const float DETECTION_START_DELAY_SECONDS = 4f;
    private const float HANDSHAKE_RETRY_AFTER_SECONDS = 4f;
    private const int HANDSHAKE_MAX_ATTEMPTS = 12;
}
