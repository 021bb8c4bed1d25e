using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands the Android back key to the last registered handler only.
/// </summary>
public class EscapeButtonHandler : MonoBehaviour
{
	static List<IEscapeBackable> handlers = new List<IEscapeBackable>();
	static EscapeButtonHandler instance;

	/// <summary>
	/// The last registered takes the key; one registered under (a menu pane) takes it only when
	/// nothing else is registered, even what opened over it before it registered.
	/// </summary>
	public static void Register(IEscapeBackable handler, bool under = false)
	{
		handlers.Remove(handler);
		handlers.Insert(under ? 0 : handlers.Count, handler);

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
