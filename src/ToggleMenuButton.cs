/*
 * A menu button whose label and background show an enabled or disabled state; presses count only
 * while it is enabled.
 */
using UnityEngine;

public class ToggleMenuButton : MenuButton {

	public StringLabel labelDisplay;
	public SpriteRenderer bg;

	public string enabledText;
	public string disabledText;

	bool buttonEnabled;

	public bool invertEnabled;
	public bool transparentWhenDisabled;


	public void Set(bool active, bool buttonEnabled)
	{
		gameObject.SetActive(active);
				
		this.buttonEnabled = buttonEnabled;

		if(!buttonEnabled)
			{
			if(labelDisplay)
				labelDisplay.RefreshWithId(disabledText);
			}
		else
			{
			if(labelDisplay)
				labelDisplay.RefreshWithId(enabledText);
			}

        // Alpha is 0.6 when exactly one of buttonEnabled and transparentWhenDisabled is true, e.g.
        // enabled with the flag off, or disabled with it on; otherwise it is 1.
        if(buttonEnabled ^ transparentWhenDisabled)
        {
            var col = bg.color;
            col.a = 0.6f;
            bg.color = col;
        }else
        {
            var col = bg.color;
            col.a = 1f;
            bg.color = col;
        }
		}       

	protected override bool IsPressValid()
	{
		return base.IsPressValid() && buttonEnabled;
	}
}
