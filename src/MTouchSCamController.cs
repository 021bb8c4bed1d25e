using UnityEngine;

/// <summary>
/// Hands touches to the race's touch buttons, the MultiTouchables under touchRoot (the root
/// of this object when unset); while it is off they take no touches.
/// </summary>
public class MTouchSCamController : MonoBehaviour
{
	public Transform touchRoot;

	private bool active = true;

	public bool IsActive()
	{
		return this.active;
	}

	public void Toggle(bool active)
	{
		this.active = active;
		Transform root = this.touchRoot;
		if (!root)
		{
			root = this.transform;
			while (root.parent)
			{
				root = root.parent;
			}
		}
		foreach (MultiTouchable touchable in root.GetComponentsInChildren<MultiTouchable>(true))
		{
			touchable.enabled = active;
		}
	}
}
