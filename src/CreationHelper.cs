using UnityEngine;

/// <summary>
/// Spawns prefabs by their resource path, or a prefab object, and bare script instances. The
/// spawned object is named after its prefab and carries the requested component, its fields
/// holding what the prefab would (placeholders, as there are no prefab files).
/// </summary>
public static class CreationHelper
{
	public static T Spawn<T>(string path) where T : Component
	{
		return Spawn<T>(path, Vector3.zero);
	}

	public static T Spawn<T>(string path, Vector3 position) where T : Component
	{
		return Create<T>(NameOf(path), null, position, false, true);
	}

	public static GameObject SpawnLocal(string path, Transform parent)
	{
		return SpawnLocal<Transform>(path, parent).gameObject;
	}

	public static T SpawnLocal<T>(string path, Transform parent) where T : Component
	{
		return SpawnLocal<T>(path, parent, Vector3.zero);
	}

	public static T SpawnLocal<T>(string path, Transform parent, Vector3 localPosition) where T : Component
	{
		return Create<T>(NameOf(path), parent, localPosition, true, true);
	}

	public static T SpawnLocal<T>(Object prefab, Transform parent) where T : Component
	{
		return SpawnLocal<T>(prefab, parent, Vector3.zero);
	}

	public static T SpawnLocal<T>(Object prefab, Transform parent, Vector3 localPosition) where T : Component
	{
		return Create<T>(prefab.name, parent, localPosition, true, true);
	}

	public static T SpawnScriptInstance<T>(Transform parent) where T : Component
	{
		return Create<T>(typeof(T).Name, parent, Vector3.zero, true, false);
	}

	/// <summary>
	/// The object wakes up only once it is placed and, for a prefab, its fields are filled.
	/// </summary>
	static T Create<T>(string name, Transform parent, Vector3 position, bool local, bool fromPrefab) where T : Component
	{
		var spawned = new GameObject(name);
		spawned.SetActive(false);
		spawned.transform.parent = parent;
		if (local)
			spawned.transform.localPosition = position;
		else
			spawned.transform.position = position;
		T component = spawned.GetComponent<T>();
		if (component == null)
			component = spawned.AddComponent<T>();
		if (fromPrefab)
			EngineLoop.FillPlaceholders(component);
		spawned.SetActive(true);
		return component;
	}

	static string NameOf(string path)
	{
		return path.Substring(path.LastIndexOf('/') + 1);
	}
}
