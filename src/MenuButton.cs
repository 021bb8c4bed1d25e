/*
 * Turns touches into button presses. A press counts on release only if the finger stayed inside a
 * deadzone, was held under 2.5 seconds, and the tutorial does not block actionName. Drags also go
 * to an optional roller, so the button can sit inside a scrolling list.
 */
using UnityEngine;

public class MenuButton : Button {

	public Roller roller;
	bool wasPressed;

	float pressedTime;
	
	bool hasLeftDeadzone;
	Vector2 initialInput;
	public string actionName;
    float deadzoneLength = 100f;
    public float deadzoneOverride = -1f;
    void Awake()
	{
        if (!Mathf.Approximately(deadzoneOverride, -1f))
            deadzoneLength = deadzoneOverride;
		// Stored as a squared fraction of screen height so it can be compared with SqrMagnitude;
		// e.g. 100 on a 1000-pixel-high screen becomes 0.1, then 0.01.
		deadzoneLength /= Screen.height;
		deadzoneLength *= deadzoneLength;
    }

	public override void OnTouchDown ()
	{
		if(MenuControl.InputEnabled)
		{
		if(roller != null)
			roller.Pressed(Input.mousePosition);
			initialInput = Input.mousePosition;
		pressedTime = Time.time;
		hasLeftDeadzone = false;

		MenuButtonFlash mbf = GetComponent<MenuButtonFlash>();
		if(mbf)
			mbf.OnPress();

		// Only a touch that started while input was enabled is acted on at release.
		wasPressed = true;
			}
		}

	public override void OnTouchDrag()
	{
		if(MenuControl.InputEnabled)
		{
		if(!hasLeftDeadzone)
		{
		Vector2 offset = (Vector2)Input.mousePosition - initialInput;
		Vector2 scaledOffset = new Vector2(offset.x / Screen.width, offset.y / Screen.height);
		if(Vector2.SqrMagnitude(scaledOffset) > deadzoneLength)
		{
		hasLeftDeadzone =true;
			}
			}
				
			if(roller != null)
				roller.Dragged(Input.mousePosition);
			}
			}

		public override void OnTouchUp ()
	{
		if(wasPressed)
		{
		if(IsPressValid())
		{			
			MenuAudio.instance.PlayButtonSound();

			// methodToCall is looked up by name on control.
			control.Invoke(methodToCall, 0f);
			}

		if(roller != null)
			roller.Released();

		MenuButtonFlash mbf = GetComponent<MenuButtonFlash>();
		if(mbf)
			mbf.OnRelease();
		}

		wasPressed = false;
		}

	protected virtual bool IsPressValid()
	{
		bool res = !TutorialManager.Instance.IsActionRestricted(actionName);
		return !hasLeftDeadzone && Time.time - pressedTime < 2.5f && res;
		}

	public virtual void SetActive(bool active)
	{
		gameObject.SetActive(active);
		}

	}
