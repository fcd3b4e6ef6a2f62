// Stand-in for the Unity engine (UnityEngine): the members the mod calls, no rendering.
// Objects live in a plain tree; a destroyed object compares equal to null, as in Unity.
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Real seconds since start; the host advances it each frame, tests set it.</summary>
        public static float realtimeSinceStartup { get; set; }
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class ColorUtility
    {
        /// <summary>Reads #RGB, #RGBA, #RRGGBB and #RRGGBBAA.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            // Only hex strings that start with '#' are read here. Unity also accepts named colours
            // such as "red" without a '#', which this stub rejects by returning false.
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
            string hex = htmlString.Substring(1);
            if (hex.Length is 3 or 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6) hex += "FF";
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            color = new Color((v >> 24) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    public class Object
    {
        private bool _destroyed;

        /// <summary>
        /// Destruction takes effect at once in this stub, so the object compares equal to null
        /// straight after the call. Unity defers Destroy until after the current frame's update
        /// loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            obj._destroyed = true;
            if (obj is GameObject go) go.OnDestroyed();
        }

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => !IsNull(obj);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        private static bool IsNull(Object o) => o is null || o._destroyed;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { public bool enabled { get; set; } = true; }

    /// <summary>The host calls Update on every live, enabled behaviour once a frame.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Every behaviour added and not destroyed, for the host's frame loop.</summary>
        public static readonly List<MonoBehaviour> Live = new();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            GameObject.SceneRoots.Remove(gameObject);
            if (newParent == null) GameObject.SceneRoots.Add(gameObject);
        }

        public void SetAsLastSibling()
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 anchoredPosition { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new();
        /// <summary>Objects with no parent: the scene's roots.</summary>
        public static readonly List<GameObject> SceneRoots = new();

        public string name { get; set; }
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, false) { }

        /// <summary>A UI object gets a RectTransform, as Unity gives one to objects under a canvas.</summary>
        public GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            SceneRoots.Add(this);
        }

        /// <summary>
        /// AddComponent in this stub only attaches the component, whereas Unity also calls Awake
        /// and OnEnable on a new behaviour.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public T GetComponent<T>() where T : Component => _components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// This stub includes components on inactive children, while Unity's
        /// GetComponentsInChildren with no arguments skips components on inactive child objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
            => GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        private IEnumerable<T> GetComponents<T>() where T : Component => _components.OfType<T>();

        /// <summary>
        /// Only the flag changes in this stub, whereas Unity also sends OnEnable or OnDisable to
        /// the object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        private Component Attach(Component c)
        {
            c.gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour mb) MonoBehaviour.Live.Add(mb);
            return c;
        }

        internal void OnDestroyed()
        {
            foreach (var child in transform.children.ToArray()) Destroy(child.gameObject);
            foreach (var c in _components)
            {
                Destroy(c);
                if (c is MonoBehaviour mb) MonoBehaviour.Live.Remove(mb);
            }
            transform.SetParent(null);
            SceneRoots.Remove(this);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic { }

    public class LayoutElement : Behaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
        public float flexibleHeight { get; set; } = -1f;
    }

    public class ContentSizeFitter : Behaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }
}

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, MidlineLeft, Midline, MidlineRight }

    /// <summary>The label's text component.</summary>
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
        public TextAlignmentOptions alignment { get; set; }
        public float fontSize { get; set; } = 14f;
        public bool enableWordWrapping { get; set; }
    }
}
