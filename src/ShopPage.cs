using UnityEngine;

/// <summary>
/// A page of shop items, one under the other, spacing apart.
/// </summary>
public class ShopPage : MonoBehaviour
{
	const string ItemPrefabPath = "Prefabs/ShopItem";

	public float spacing = 1f;

	public void InitItems(ShopData.Item[] items)
	{
		for (int i = 0; i < items.Length; i++)
		{
			ShopItem item = CreationHelper.SpawnLocal<ShopItem>(ItemPrefabPath, transform, new Vector3(0f, -i * spacing, 0f));
			item.Init(items[i]);
		}
	}
}
