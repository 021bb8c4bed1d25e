/*
 * Passes messages straight through to Unity's Debug.Log.
 */
using UnityEngine;

public static class DLog
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
