using UnityEngine;

/// <summary>
/// A touchable that calls methodToCall, by name, on control when released.
/// </summary>
public class Button : Touchable
{
	public MonoBehaviour control;
	public string methodToCall;

	public override void OnTouchUp()
	{
		if (control != null && !string.IsNullOrEmpty(methodToCall))
		{
			control.Invoke(methodToCall, 0f);
		}
	}
}
