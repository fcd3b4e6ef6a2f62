using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Garrivo.UI.Framework.CustomLib.Util;
using UIFactory = Garrivo.UI.Framework.UniverseLib.UI.UIFactory;

namespace Garrivo.UI.ModContent
{
    /// <summary>
    /// Fleeting Nyar-voiced toasts (level-ups, milestones) shown at the very top of the screen above
    /// every panel and the HUD. Gated by Settings.NyarToasts; capped + auto-fading so they never
    /// linger or pile up. Lives on the REAL backdrop (above the BackdropCapture passthrough cover),
    /// so unlike console output they always appear during gameplay.
    /// </summary>
    internal static class NyarToastHost
    {
        private const int MAX_VISIBLE = 4;
        private const float FADE_SECONDS = 0.6f;

        private sealed class Toast
        {
            public GameObject Go;
            public CanvasGroup Cg;
            public float Until;
        }

        private static readonly List<Toast> _toasts = new List<Toast>();
        private static GameObject _stack;

        /// <summary>Show a fleeting Nyar toast. No-op when the NyarToasts setting is off.</summary>
        public static void Show(string text, string accentHex = "#B48CFF")
        {
            // The setting is read on every call, so turning it off takes effect at once.
            if (!Garrivo.Config.Settings.NyarToasts)
            {
                return;
            }
            ShowUngated(text, accentHex);
        }

        /// <summary>Show a toast even when the NyarToasts setting is off (e.g. the first-run welcome).</summary>
        public static void ShowUngated(string text, string accentHex = "#B48CFF")
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            try
            {
                if (!EnsureStack())
                {
                    return;
                }
                // Evicts the oldest cards first so that adding this one leaves at most MAX_VISIBLE
                // on screen.
                while (_toasts.Count >= MAX_VISIBLE)
                {
                    Remove(_toasts[0]);
                }

                // Card: accent strip + text, anchored in a horizontal row, fading in/out.
                var card = UIFactory.CreateHorizontalGroup(
                    _stack, "NyarToast", false, true, true, true, 8,
                    new Vector4(8, 8, 6, 12), new Color(0.08f, 0.06f, 0.12f, 0.92f));
                UIFactory.SetLayoutElement(card, minWidth: 260, minHeight: 34, flexibleWidth: 0, flexibleHeight: 0, preferredWidth: 420);

                var bar = UIFactory.CreateUIObject("NyarToastBar", card);
                var barImg = bar.AddComponent<Image>();
                // An accent string that does not parse falls back to the default violet rather
                // than failing the toast.
                barImg.color = ColorUtility.TryParseHtmlString(accentHex, out var ac) ? ac : new Color(0.7f, 0.55f, 1f, 1f);
                barImg.raycastTarget = false;
                UIFactory.SetLayoutElement(bar, minWidth: 4, minHeight: 22, flexibleWidth: 0, flexibleHeight: 1, preferredWidth: 4);

                var label = UIFactory.CreateLabel(card, "NyarToastText", text,
                    TMPro.TextAlignmentOptions.MidlineLeft, null, Theme.ScaledOverlay(14), 0.15f);
                label.TextMesh.enableWordWrapping = true;
                label.TextMesh.raycastTarget = false;
                UIFactory.SetLayoutElement(label.GameObject, minWidth: 220, minHeight: 22, flexibleWidth: 0, flexibleHeight: 0, preferredWidth: 390);

                var cg = card.AddComponent<CanvasGroup>();
                // Cards never take input, so a toast over a button does not block clicking it.
                cg.blocksRaycasts = false;
                cg.interactable = false;
                _toasts.Add(new Toast
                {
                    Go = card,
                    Cg = cg,
                    Until = Time.realtimeSinceStartup + Garrivo.Config.Settings.NyarToastSeconds,
                });
            }
            catch (Exception ex)
            {
                // Any failure while building a card is logged and ignored so that a toast can
                // never break its caller.
                Garrivo.Utils.LogUtils.LogError("[Nyar] toast failed: " + ex.Message);
            }
        }

        /// <summary>Expire + fade toasts. Call each UI frame.</summary>
        public static void Tick()
        {
            if (_toasts.Count == 0)
            {
                return;
            }
            float now = Time.realtimeSinceStartup;
            // Walks backwards because both RemoveAt and Remove shrink the list while it is being
            // iterated.
            for (int i = _toasts.Count - 1; i >= 0; i--)
            {
                var t = _toasts[i];
                // A card destroyed from outside (for example with its parent root) drops out of
                // the list without a Destroy call.
                if (t.Go == null)
                {
                    _toasts.RemoveAt(i);
                    continue;
                }
                float left = t.Until - now;
                if (left <= 0f)
                {
                    Remove(t);
                }
                else if (t.Cg != null)
                {
                    // Alpha is 1 until the last FADE_SECONDS, then falls linearly to 0; with 0.3s
                    // left the alpha is 0.3 / 0.6 = 0.5.
                    t.Cg.alpha = left < FADE_SECONDS ? left / FADE_SECONDS : 1f;
                }
            }
        }

        /// <summary>Hide/show the toast layer (mirrors the Nyar UI visibility).</summary>
        public static void SetVisible(bool visible)
        {
            if (_stack != null)
            {
                try
                {
                    _stack.SetActive(visible);
                }
                catch { }
            }
        }

        /// <summary>Clear everything (exiting a game session).</summary>
        public static void Clear()
        {
            // Iterates over a copy because Remove edits _toasts during the loop.
            foreach (var t in _toasts.ToArray())
            {
                Remove(t);
            }
            if (_stack != null)
            {
                try
                {
                    UnityEngine.Object.Destroy(_stack);
                }
                catch { }
            }
            // Reset even if Destroy threw, so the next Show builds a fresh stack on the current
            // root.
            _stack = null;
        }

        private static void Remove(Toast t)
        {
            _toasts.Remove(t);
            if (t.Go != null)
            {
                try
                {
                    UnityEngine.Object.Destroy(t.Go);
                }
                catch { }
            }
        }

        private static bool EnsureStack()
        {
            if (_stack != null)
            {
                return true;
            }
            var root = Plugin.UIManager?.UiRootObject;
            if (root == null)
            {
                // There is no UI root yet, so the toast is dropped instead of being queued.
                return false;
            }
            // Top-center vertical stack directly on the UIBase root — the same backdrop the
            // first-run welcome card sits on, so it's visible above every panel and the HUD.
            _stack = UIFactory.CreateVerticalGroup(
                root, "NyarToastStack", false, false, true, true, 6,
                new Vector4(0, 0, 0, 0), new Color(0, 0, 0, 0), TextAnchor.UpperCenter);
            var rt = _stack.GetComponent<RectTransform>();
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 1f);
            rt.pivot = new Vector2(0.5f, 1f);
            // Sits 90 units below the top edge; the pivot at the top centre makes cards grow
            // downward.
            rt.anchoredPosition = new Vector2(0f, -90f);
            var fit = _stack.AddComponent<ContentSizeFitter>();
            fit.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            fit.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            // The vertical-group creator gives the stack a backdrop Image that would catch raycasts.
            var bg = _stack.GetComponent<Image>();
            if (bg != null)
            {
                // Leaves the transparent stack background out of raycasts so it does not swallow
                // clicks meant for panels beneath it.
                bg.raycastTarget = false;
            }
            // Ensure it draws above the BackdropCapture passthrough cover (created later in time).
            _stack.transform.SetAsLastSibling();
            return true;
        }
    }
}
