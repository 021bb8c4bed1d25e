using UnityEngine;

/// <summary>
/// Marks the selected race on the map; it sits on the item, so it moves and hides with it.
/// </summary>
public class ChosenRaceIndicator : MonoBehaviour
{
	public void SetItem(Transform item)
	{
		transform.parent = item;
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
	}
}
