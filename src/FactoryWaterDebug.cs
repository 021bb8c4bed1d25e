/*
 * Holds a reference to a water object; its OnGUI draws nothing.
 */
using UnityEngine;

public class FactoryWaterDebug : MonoBehaviour
{
	public GameObject water;

	void OnGUI()
	{
	}
}
