/*
 * Awake destroys the object at once. A two-second touch hold would call the empty HeldLongEnough,
 * and lifting the touch earlier cancels that call.
 */
using UnityEngine;

public class DebugEnabler : Touchable
{
	private void Awake()
	{
		Destroy(gameObject);
	}
	
	public override void OnTouchDown()
	{
		base.OnTouchDown();
		
		this.Invoke(HeldLongEnough, 2.0f);
	}
	
	public override void OnTouchUp()
	{
		base.OnTouchUp();
		
		this.CancelInvoke(HeldLongEnough);
	}
	
	private void HeldLongEnough()
	{
	}
	
}
