using UnityEngine;

/// <summary>
/// Lays the items out in a row, evenly from minX to maxX; a single item sits in the middle.
/// </summary>
public class HorizontalItemSpacer : MonoBehaviour
{
	public Transform[] items;
	public float minX;
	public float maxX;

	public void Refresh()
	{
		if (items.Length == 1)
		{
			items[0].SetLocalPositionX((minX + maxX) / 2f);
			return;
		}

		for (int i = 0; i < items.Length; i++)
		{
			items[i].SetLocalPositionX(Mathf.Lerp(minX, maxX, i / (float)(items.Length - 1)));
		}
	}
}
