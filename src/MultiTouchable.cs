using UnityEngine;

/// <summary>
/// Takes each finger on its own, with the screen position where it lands and where it lifts.
/// </summary>
public class MultiTouchable : MonoBehaviour
{
	void OnMouseDown()
	{
		OnTouchDown(Input.mousePosition);
	}

	void OnMouseUp()
	{
		OnTouchUp(Input.mousePosition);
	}

	public virtual void OnTouchDown(Vector2 position)
	{
	}

	public virtual void OnTouchUp(Vector2 position)
	{
	}
}
