using UnityEngine;

/// <summary>
/// The parent of the objects that live for the whole session; it survives every scene load.
/// </summary>
public static class PersistentAnchor
{
	static Transform anchor;

	public static Transform Get()
	{
		if (anchor == null)
		{
			var anchorObject = new GameObject("_PersistentAnchor");
			Object.DontDestroyOnLoad(anchorObject);
			anchor = anchorObject.transform;
		}

		return anchor;
	}
}
