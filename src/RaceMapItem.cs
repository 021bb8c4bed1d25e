using System;
using UnityEngine;

/// <summary>
/// A race group's item on the map: its picture and name at the group's map position, shown while
/// the group can be raced. Tapping it tells the map pane, which selects it or, if it is already
/// selected, starts the race. The parts and the button are built on Awake.
/// </summary>
public class RaceMapItem : MapItem
{
	const string MapPicPath = "Sprites/Map/";
	const float SelectedScale = 1.2f;

	public SpriteRenderer pic;
	public TextMesh nameDisplay;
	public GameObject multiplayerLoading;
	public MapPane mapPane;

	int tier;
	RaceVariant variant;
	Func<bool> canRace = () => false;

	void Awake()
	{
		if (pic == null)
			pic = AddPart("pic").AddComponent<SpriteRenderer>();
		if (nameDisplay == null)
			nameDisplay = AddPart("name").AddComponent<TextMesh>();
		if (multiplayerLoading == null)
			multiplayerLoading = AddPart("multiplayerLoading").AddComponent<SpriteRenderer>().gameObject;
		SpriteRenderer loadingPic = multiplayerLoading.GetComponent<SpriteRenderer>();
		if (loadingPic != null)
			loadingPic.sprite = Resources.Load<Sprite>(MapPicPath + "loading");
		multiplayerLoading.SetActive(false);

		MenuButton button = gameObject.AddComponent<MenuButton>();
		button.control = this;
		button.methodToCall = "SelectAction";
	}

	GameObject AddPart(string partName)
	{
		GameObject part = new GameObject(partName);
		part.transform.parent = transform;
		part.transform.localPosition = Vector3.zero;
		return part;
	}

	public virtual void Setup<T>(RaceGroup<T> raceGroup) where T : RaceData
	{
		tier = raceGroup.Tier;
		canRace = raceGroup.CanRace;
		variant = raceGroup.races.Length > 0 ? raceGroup.races[0].Variant : RaceVariant.Career;
		transform.localPosition = new Vector3(raceGroup.mapPosition.x, raceGroup.mapPosition.y, 0f);
		pic.sprite = Resources.Load<Sprite>(MapPicPath + raceGroup.MapPicId);
		nameDisplay.text = StringManager.Get(raceGroup.DefaultNameId);
	}

	/// <summary>
	/// Shown only in an unlocked tier while its group can be raced, limited and modified races only
	/// once unlocked; the daily item follows the daily cooldown instead.
	/// </summary>
	public virtual void Refresh()
	{
		bool available = tier <= RaceManager.Instance.UnlockedTier;
		switch (type)
		{
			case Type.RaceDaily: available &= DailyManager.Instance.CanRace(); break;
			case Type.RaceLimited: available &= canRace() && RaceManager.Instance.IsLimitedUnlocked(); break;
			case Type.RaceModified: available &= canRace() && RaceManager.Instance.IsModifiedUnlocked(); break;
			default: available &= canRace(); break;
		}
		SetActive(available);
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// The selected item stands out a little larger.
	/// </summary>
	public void ToggleAnim(bool on)
	{
		pic.transform.localScale = on ? Vector3.one * SelectedScale : Vector3.one;
	}

	/// <summary>
	/// While online races are in use, shows the loading mark until the leaderboards up to this
	/// item's tier have loaded.
	/// </summary>
	public void CheckMultiplayerLoadStatus(int loadedTiers)
	{
		multiplayerLoading.SetActive(MultiplayerController.CanUseMultiplayer(variant) && loadedTiers < tier);
	}

	void SelectAction()
	{
		mapPane.PlayerSelectedRace(this);
	}
}
