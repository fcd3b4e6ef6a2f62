using UnityEngine;

namespace Garrivo.Behaviors;

/// <summary>The mod's one per-frame behaviour: runs every action in <see cref="Actions"/> each frame.</summary>
internal class CoreUpdateBehavior : MonoBehaviour
{
    public static readonly List<Action> Actions = new();

    private void Update()
    {
        // A copy, because actions add and remove themselves while they run.
        foreach (Action action in Actions.ToArray()) action();
    }
}
