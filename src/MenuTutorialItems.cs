using UnityEngine;

/// <summary>
/// The menu's tutorial pointers; MechanicPane turns them on and off.
/// </summary>
public class MenuTutorialItems : MonoBehaviour
{
	public static MenuTutorialItems instance;

	public GameObject mechanicBuy;
	public GameObject mechanicLeave;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
