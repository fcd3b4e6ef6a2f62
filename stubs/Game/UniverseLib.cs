// Stand-in for the UniverseLib UI helpers, as the mod names them: builds plain objects in the
// UnityEngine stand-in's tree (groups with a background Image, labels with a text component).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garrivo.UI.Framework.UniverseLib.UI
{
    /// <summary>A created label: its object and its text component.</summary>
    public sealed class Label
    {
        public GameObject GameObject { get; }
        public TextMeshProUGUI TextMesh { get; }
        public Label(GameObject gameObject, TextMeshProUGUI textMesh) { GameObject = gameObject; TextMesh = textMesh; }
    }

    public static class UIFactory
    {
        public static GameObject CreateUIObject(string name, GameObject parent)
        {
            var go = new GameObject(name, rect: true);
            if (parent != null) go.transform.SetParent(parent.transform);
            return go;
        }

        /// <summary>
        /// No layout group is added and the layout arguments (expand, child control, spacing,
        /// padding, alignment) are ignored in this stub, unlike UniverseLib, which adds a
        /// HorizontalLayoutGroup set from them before adding the background Image.
        /// </summary>
        public static GameObject CreateHorizontalGroup(GameObject parent, string name, bool forceExpandWidth, bool forceExpandHeight,
            bool childControlWidth, bool childControlHeight, int spacing, Vector4 padding, Color bgColor, TextAnchor? childAlignment = null)
            => CreateGroup(parent, name, bgColor);

        /// <summary>
        /// Same here: no VerticalLayoutGroup is added and the layout arguments are ignored, unlike
        /// UniverseLib, which sets one up from them.
        /// </summary>
        public static GameObject CreateVerticalGroup(GameObject parent, string name, bool forceExpandWidth, bool forceExpandHeight,
            bool childControlWidth, bool childControlHeight, int spacing, Vector4 padding, Color bgColor, TextAnchor? childAlignment = null)
            => CreateGroup(parent, name, bgColor);

        /// <summary>The background keeps the colour given, a transparent one included.</summary>
        private static GameObject CreateGroup(GameObject parent, string name, Color bgColor)
        {
            var go = CreateUIObject(name, parent);
            go.AddComponent<Image>().color = bgColor;
            return go;
        }

        public static Label CreateLabel(GameObject parent, string name, string text, TextAlignmentOptions alignment,
            Color? color = null, int fontSize = 14, float outlineWidth = 0f)
        {
            var go = CreateUIObject(name, parent);
            var tmp = go.AddComponent<TextMeshProUGUI>();
            tmp.text = text;
            tmp.alignment = alignment;
            tmp.fontSize = fontSize;
            if (color.HasValue) tmp.color = color.Value;
            return new Label(go, tmp);
        }

        public static LayoutElement SetLayoutElement(GameObject go, int? minWidth = null, int? minHeight = null, int? flexibleWidth = null,
            int? flexibleHeight = null, int? preferredWidth = null, int? preferredHeight = null)
        {
            var le = go.GetComponent<LayoutElement>() ?? go.AddComponent<LayoutElement>();
            if (minWidth.HasValue) le.minWidth = minWidth.Value;
            if (minHeight.HasValue) le.minHeight = minHeight.Value;
            if (flexibleWidth.HasValue) le.flexibleWidth = flexibleWidth.Value;
            if (flexibleHeight.HasValue) le.flexibleHeight = flexibleHeight.Value;
            if (preferredWidth.HasValue) le.preferredWidth = preferredWidth.Value;
            if (preferredHeight.HasValue) le.preferredHeight = preferredHeight.Value;
            return le;
        }
    }
}
