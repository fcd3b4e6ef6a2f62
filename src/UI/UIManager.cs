using Garrivo.UI.Framework.UniverseLib.UI;
using UnityEngine;

namespace Garrivo.UI;

/// <summary>Owns the mod's UI root, on which overlays such as the toasts sit.</summary>
internal sealed class UIManager
{
    public GameObject UiRootObject { get; } = UIFactory.CreateUIObject("GarrivoUIRoot", null);
    /// <summary>Whether the Nyarlathotep tab is on screen; no panel shows it yet.</summary>
    public bool IsNyarTabVisible { get; set; }
}
