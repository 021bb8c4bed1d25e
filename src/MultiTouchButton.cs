using UnityEngine;

/// <summary>
/// Calls methodToCall, by name, on control as soon as the finger lands, so race actions such as a
/// gear shift happen on the press itself.
/// </summary>
public class MultiTouchButton : MultiTouchable
{
	public MonoBehaviour control;
	public string methodToCall;

	public override void OnTouchDown(Vector2 position)
	{
		if (control != null && !string.IsNullOrEmpty(methodToCall))
		{
			control.SendMessage(methodToCall);
		}
	}
}
