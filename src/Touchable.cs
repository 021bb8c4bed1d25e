using UnityEngine;

/// <summary>
/// An object that takes the finger: the engine's press, drag and release on its collider arrive as
/// OnTouchDown, OnTouchDrag (each frame while held) and OnTouchUp.
/// </summary>
public class Touchable : MonoBehaviour
{
	void OnMouseDown()
	{
		OnTouchDown();
	}

	void OnMouseDrag()
	{
		OnTouchDrag();
	}

	void OnMouseUp()
	{
		OnTouchUp();
	}

	public virtual void OnTouchDown()
	{
	}

	public virtual void OnTouchDrag()
	{
	}

	public virtual void OnTouchUp()
	{
	}
}
