using UnityEngine;
using System.Collections;

/// <summary>
/// Invoke, CancelInvoke and StartCoroutine with method groups instead of method name strings.
/// The engine still works by name, so the method must belong to the behaviour it is called on.
/// </summary>
public static class MonoBehExtensions
{
	public delegate void Task();
	public delegate IEnumerator CoroutineTask();

	public static void Invoke(this MonoBehaviour behaviour, Task task, float time)
	{
		behaviour.Invoke(task.Method.Name, time);
	}

	public static void InvokeRepeating(this MonoBehaviour behaviour, Task task, float time, float repeatRate)
	{
		behaviour.InvokeRepeating(task.Method.Name, time, repeatRate);
	}

	public static void CancelInvoke(this MonoBehaviour behaviour, Task task)
	{
		behaviour.CancelInvoke(task.Method.Name);
	}

	/// <summary>
	/// Drops any pending call of the same method first, so only the new timing stays.
	/// </summary>
	public static void Reinvoke(this MonoBehaviour behaviour, Task task, float time)
	{
		behaviour.CancelInvoke(task);
		behaviour.Invoke(task, time);
	}

	public static void ReinvokeRepeating(this MonoBehaviour behaviour, Task task, float time, float repeatRate)
	{
		behaviour.CancelInvoke(task);
		behaviour.InvokeRepeating(task, time, repeatRate);
	}

	public static Coroutine StartCoroutine(this MonoBehaviour behaviour, CoroutineTask task)
	{
		return behaviour.StartCoroutine(task());
	}
}
