/*
 * Builds and keeps one tier's items on the race map. CreateItems makes a street item with star
 * sprites for the zone group, and a ranking item with a position text for each of the six other
 * groups. AddItem then links each item to the map pane, names it, sets it up from its group, and
 * stores it by type. Init must run before CreateItems, since AddItem reads the map pane's list.
 * Refresh and RefreshMultiplayerStatus then go over every stored item.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tier's page of the race map: an item for each of its race groups under itemsAnchor.
/// </summary>
public class MapTier : MonoBehaviour
{
	const int StarCount = 3;

	public Transform itemsAnchor;

	MapPane mapPane;
	/// <summary>
	/// Keyed by type, so adding the same type again replaces the stored item.
	/// </summary>
	Dictionary<MapItem.Type, RaceMapItem> items = new Dictionary<MapItem.Type, RaceMapItem>();

	public void Init(MapPane mapPane)
	{
		this.mapPane = mapPane;
		// Without an anchor, the items sit straight under the tier's own transform.
		if (itemsAnchor == null)
			itemsAnchor = transform;
	}

	public void CreateItems(RaceTier tierData)
	{
		AddItem(MapItem.Type.RaceZone, CreateStreetItem(), tierData.zoneRaceGroup);
		AddItem(MapItem.Type.RaceInfluence, CreateRankingItem(), tierData.influenceRaceGroup);
		AddItem(MapItem.Type.RaceBoss, CreateRankingItem(), tierData.bossRaceGroup);
		AddItem(MapItem.Type.RaceModified, CreateRankingItem(), tierData.modifiedGroup);
		AddItem(MapItem.Type.RaceDaily, CreateRankingItem(), tierData.dailyRaceGroup);
		AddItem(MapItem.Type.RaceLimited, CreateRankingItem(), tierData.limitedRaceGroup);
		AddItem(MapItem.Type.RaceMaster, CreateRankingItem(), tierData.masterRaceGroup);
	}

	/// <summary>
	/// Items are named after their type and tier, as RaceZone_1.
	/// </summary>
	void AddItem<T>(MapItem.Type type, RaceMapItem item, RaceGroup<T> group) where T : RaceData
	{
		item.type = type;
		item.mapPane = mapPane;
		item.name = type + "_" + group.Tier;
		item.transform.parent = itemsAnchor;
		item.GetComponent<MenuButton>().roller = mapPane.list;
		item.Setup(group);
		item.Refresh();
		items[type] = item;
	}

	StreetRaceMapItem CreateStreetItem()
	{
		StreetRaceMapItem item = StreetRaceMapItem.Create();
		// With StarCount at 3, the stars are named star1 to star3, and each loads the same sprite
		// from Resources.
		item.stars = new GameObject[StarCount];
		for (int i = 0; i < StarCount; i++)
		{
			item.stars[i] = new GameObject("star" + (i + 1));
			item.stars[i].transform.parent = item.transform;
			item.stars[i].AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Map/star");
		}
		return item;
	}

	RankingRaceMapItem CreateRankingItem()
	{
		RankingRaceMapItem item = RankingRaceMapItem.Create();
		GameObject position = new GameObject("position");
		position.transform.parent = item.transform;
		item.positionDisplay = position.AddComponent<TextMesh>();
		return item;
	}

	public RaceMapItem GetRaceItem(MapItem.Type type)
	{
		RaceMapItem item;
		// Null when CreateItems has not yet run for this tier.
		return items.TryGetValue(type, out item) ? item : null;
	}

	public void Refresh()
	{
		foreach (RaceMapItem item in items.Values)
		{
			item.Refresh();
		}
	}

	public void RefreshMultiplayerStatus()
	{
		foreach (RaceMapItem item in items.Values)
		{
			item.CheckMultiplayerLoadStatus(MultiplayerController.loadedLeaderboards);
		}
	}
}
