/*
 * Keeps a single instance across scene loads; any later copy destroys its own object in Awake.
 */
using UnityEngine;

public class DebugLangButtons: MonoBehaviour
{
	public static DebugLangButtons instance;
	
	private void Awake()
	{
		if (instance)
		{
			Destroy(gameObject);	
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);		
		}
	}
	
	public static bool show = true;
}
