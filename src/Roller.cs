using UnityEngine;

/// <summary>
/// Something scrolled by a finger: the touch's screen point on press and on each drag, then the
/// release. Buttons on its elements pass their touches on to it.
/// </summary>
public abstract class Roller : MonoBehaviour
{
	public abstract void Pressed(Vector2 touchPoint);

	public abstract void Dragged(Vector2 touchPoint);

	public abstract void Released();
}
