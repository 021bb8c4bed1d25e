/*
 * Watches the network from one persistent instance that is spawned when Instance is first read, so
 * Update only runs, and networkStateChange only fires, after something has read Instance.
 */
using System;
using UnityEngine;

/// <summary>
/// Watches the network state each frame and raises networkStateChange when it changes.
/// </summary>
public class Connectivity : MonoBehaviour
{
	static Connectivity instance;

	public static event Action<bool> networkStateChange;

	bool connected;

	public static Connectivity Instance
	{
		get
		{
			if (instance == null)
			{
				instance = CreationHelper.SpawnScriptInstance<Connectivity>(PersistentAnchor.Get());
				// Seeding the state at creation means the first Update reports only real changes,
				// not the starting state.
				instance.connected = instance.IsConnected();
			}
			return instance;
		}
	}

	public bool IsConnected()
	{
		return Device.IsConnected();
	}

	void Update()
	{
		bool nowConnected = IsConnected();
		if (nowConnected != connected)
		{
			connected = nowConnected;
			if (networkStateChange != null)
				networkStateChange(connected);
		}
	}
}
