using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Garrivo.Services;

namespace Garrivo.Services.Uriel
{
    // The Block 5 seam between the server's authoritative feature state and the
    // panel control surface. Holds the model, converts raw lines into model
    // updates, and notifies the panel - so every Mode_E widget is rebuilt from
    // server truth and nothing defaults to ON client-side.
    internal static class UrielFeatureState
    {
        public static readonly UrielFeatureModel Model = new UrielFeatureModel();
        public static readonly UrielControlFlow Flow = new UrielControlFlow();
        public static float FeaturesAskedAt { get; private set; } = -1;

        // Strips rich-text tags from a chat line before it is classified.
        private static readonly Regex Tags = new Regex("<[^>]+>", RegexOptions.Compiled);

        public static event Action Changed;

        // Clock shared by every control window.
        public static double Now => Time.realtimeSinceStartup;

        // Set once the server has declared a domain off (a Refusal with its name),
        // rather than us inferring it from "no features seen yet".
        public static bool ReportedDisabled { get; private set; }

        public static void Observe(string raw)
        {
            if (string.IsNullOrEmpty(raw)) return;
            // Tags are stripped before trimming, so a line that was only markup becomes empty and
            // is dropped.
            string line = (raw.IndexOf('<') >= 0 ? Tags.Replace(raw, "") : raw).Trim();
            if (line.Length == 0) return;

            bool changed = false;
            // A feature snapshot line is never passed to the control flow; only non-snapshot lines
            // can be replies.
            UrielFeatureSnapshot snap = UrielFeatures.Parse(line);
            if (snap != null)
            {
                // Observe's result ORs both handlers so the panel is notified once per line, only
                // when something changed.
                changed |= Model.Apply(snap);
                // Sync the events-adminonly cache WITHOUT its network round-trip:
                // we already hold the real server value in this snapshot.
                UrielEvents.SetFromVersion(
                    Model.Effective(UrielFeature.Events) == UrielSwitch.On,
                    !snap.EventsAdminOnly, true);
            }
            else
            {
                UrielRefusal? refusal = UrielFeatures.ClassifyRefusal(line);
                if (refusal != null) changed |= Model.Apply(refusal.Value);
                // Runs even after a refusal matched, because the same text may also close a
                // control window.
                changed |= Flow.OnLine(line, Now);
            }
            if (changed) Fire();
        }

        public static void RequestFeatures()
        {
            // Recorded before sending, so the panel can time a reply to this request.
            FeaturesAskedAt = Time.realtimeSinceStartup;
            UrielClient.Send(".uriel features");
            // Fires even with no change, so the panel can show the request as outstanding.
            Fire();
        }

        internal static void NoteObjectsOff()
        {
            if (Model.SetOff(UrielFeature.Objects)) Fire();
        }

        internal static void NoteReportedDisabled()
        {
            ReportedDisabled = true;
            // Fires unconditionally, since ReportedDisabled changes even when Objects was already
            // off.
            Model.SetOff(UrielFeature.Objects);
            Fire();
        }

        // Called from the existing 2 s panel cadence, not a new timer: drives
        // every pending control window's deadline.
        public static void Tick()
        {
            // Fires only when some slot's step changed or a gather window closed, which keeps the
            // 2 s cadence from rebuilding the panel for nothing.
            if (Flow.Tick(Now).Count > 0) Fire();
        }

        internal static void Reset()
        {
            // Does not fire Changed; ResetFlow is the variant that notifies.
            Model.Clear();
            Flow.Reset();
            ReportedDisabled = false;
            FeaturesAskedAt = -1;
        }

        internal static void ResetFlow() { Flow.Reset(); Fire(); }

        // A handler exception must not blow up the engine thread that runs
        // ChatMessageSystem / coroutines - panel refresh is the only consumer.
        private static void Fire()
        {
            if (Changed == null) return;
            // A throwing handler stops the remaining subscribers for this notification, but the
            // caller keeps running.
            try { Changed(); }
            catch (Exception ex) { Utils.LogUtils.LogError($"[Uriel] UrielFeatureState handler threw: {ex}"); }
        }
    }
}
