/*
 * Forwards roller touches only for a press that began while menu input was enabled; drag and
 * release follow only such a press, and release always clears it.
 */
using UnityEngine;

public class MenuRollerControl : RollerControl {

	bool pressed;

	public override void OnTouchDown ()
	{		
		if(MenuControl.InputEnabled)
		{
			base.OnTouchDown();
			pressed = true;
			}
		}

	public override void OnTouchDrag ()
	{
		if(pressed)
		{
			base.OnTouchDrag();
			}
		}

	public override void OnTouchUp ()
	{
		if(pressed)
			base.OnTouchUp();
		pressed = false;
		}
	}
