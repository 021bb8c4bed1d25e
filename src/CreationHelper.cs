using UnityEngine;

/// <summary>
/// Spawns prefabs by their resource path, or a prefab object, and bare script instances. The
/// spawned object is named after its prefab and carries the requested component.
/// </summary>
public static class CreationHelper
{
	public static T Spawn<T>(string path) where T : Component
	{
		return Spawn<T>(path, Vector3.zero);
	}

	public static T Spawn<T>(string path, Vector3 position) where T : Component
	{
		T spawned = Create<T>(NameOf(path), null);
		spawned.transform.position = position;
		return spawned;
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
		T spawned = Create<T>(NameOf(path), parent);
		spawned.transform.localPosition = localPosition;
		return spawned;
	}

	public static T SpawnLocal<T>(Object prefab, Transform parent) where T : Component
	{
		return SpawnLocal<T>(prefab, parent, Vector3.zero);
	}

	public static T SpawnLocal<T>(Object prefab, Transform parent, Vector3 localPosition) where T : Component
	{
		T spawned = Create<T>(prefab.name, parent);
		spawned.transform.localPosition = localPosition;
		return spawned;
	}

	public static T SpawnScriptInstance<T>(Transform parent) where T : Component
	{
		return Create<T>(typeof(T).Name, parent);
	}

	static T Create<T>(string name, Transform parent) where T : Component
	{
		var spawned = new GameObject(name);
		spawned.transform.parent = parent;
		T component = spawned.GetComponent<T>();
		return component != null ? component : spawned.AddComponent<T>();
	}

	static string NameOf(string path)
	{
		return path.Substring(path.LastIndexOf('/') + 1);
	}
}
