/*
 * Keeps a static stack of back-key handlers, and on the first registration spawns under
 * PersistentAnchor the one component that polls the key each frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands the Android back key to the last registered handler only.
/// </summary>
public class EscapeButtonHandler : MonoBehaviour
{
	static List<IEscapeBackable> handlers = new List<IEscapeBackable>();
	static EscapeButtonHandler instance;

	public static void Register(IEscapeBackable handler)
	{
		// Removing first moves a handler that is already registered to the top rather than listing
		// it twice.
		handlers.Remove(handler);
		handlers.Add(handler);

		if (instance == null)
		{
			instance = CreationHelper.SpawnScriptInstance<EscapeButtonHandler>(PersistentAnchor.Get());
		}
	}

	public static void Deregister(IEscapeBackable handler)
	{
		handlers.Remove(handler);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && handlers.Count > 0)
		{
			handlers[handlers.Count - 1].EscapeButtonAction();
		}
	}
}
