using UnityEngine;

/// <summary>
/// A touch area that hands its press, drags and release to the roller.
/// </summary>
public class RollerControl : Touchable
{
	public Roller roller;

	public override void OnTouchDown()
	{
		roller.Pressed(Input.mousePosition);
	}

	public override void OnTouchDrag()
	{
		roller.Dragged(Input.mousePosition);
	}

	public override void OnTouchUp()
	{
		roller.Released();
	}
}
