/*
 * Shows the player profile: the editable name, counts and totals, best times overall and per tier,
 * and a list of the owned cars. Each Refresh rebuilds the car list. ClearCarList destroys the old
 * items and puts carSlot back at the position recorded in Init. Each new item is then spawned at
 * carSlot, alternating between the even and odd prefabs, and carSlot moves down one item height.
 * Name edits are saved only when the pane hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ProfilePane : Pane
{
	const string NoTimeString = "--.--";
	
	const string CarItemOdd = "Prefabs/ProfileCarItemOdd";
	const string CarItemEven = "Prefabs/ProfileCarItemEven";
	
	public OnScreenKeyboardField playerNameField;
	public TextMesh carsOwnedDisplay;
	public TextMesh quarterTimeDisplay;
	public TextMesh halfTimeDisplay;
	public TextMesh totalDistanceDisplay;
	public TextMesh totalCashDisplay;
	public TextMesh totalPremiumDisplay;
	public SpriteRenderer unlockedTierDisplay;
	public Transform carList;
	public Transform carSlot;
	
	// Car list logic
	private Vector3 initialCarSlotPosition;
	private List<ProfileCarItem> carItems = new List<ProfileCarItem>();
	/// <summary>
	/// Vertical step between car items. With 20 and a starting y of 0, the items sit at y 0, -20
	/// and -40.
	/// </summary>
	public float carItemHeight = 20.0f;

	// Best times
	public List<ProfileTierItem> tierItems = new List<ProfileTierItem>();


	public override void Init()
	{
		base.Init();
		
		// Calculate initialCarSlotPosition
		initialCarSlotPosition = carSlot.localPosition;
	}
	
	protected override void WillShow()
	{
		base.WillShow();
		Refresh();
	}


	/// <summary>
	/// The keyboard closes; the name is saved only on hide, and only when it has changed.
	/// </summary>
	protected override void WillHide()
	{
		base.WillHide();
		playerNameField.ToggleKeyboard(false);
		// Update name if different
		if (playerNameField.text != PlayerData.Name)
		{
			PlayerData.SetName(playerNameField.text);
		}
	}
	
	
	public override void Refresh()
	{
		base.Refresh();


		// Name
		playerNameField.SetText(PlayerData.Name.ShortenTo(20));

		// Cars owned
		carsOwnedDisplay.text = CarManager.Instance.GetPlayerCarCount().ToString();
		
		// Best times
		quarterTimeDisplay.text = GetFormattedTime(ProfileData.overallBestTime, RaceDistance.Quarter);
		halfTimeDisplay.text = GetFormattedTime(ProfileData.overallBestTime, RaceDistance.Half);
		
		totalDistanceDisplay.text = ProfileData.TotalDistance.ToString("f2", FormatHelper.numberFormatter);
		totalCashDisplay.text = ProfileData.TotalCash.ToString("n0", FormatHelper.numberFormatter);
		totalPremiumDisplay.text = ProfileData.TotalPremium.ToString("n0", FormatHelper.numberFormatter);
		
		unlockedTierDisplay.sprite = MenuSprites.GetTierSprite(RaceManager.Instance.ClampedUnlockedTier);
		
		// Tier items
		for (int i = 0; i < tierItems.Count; i++)
		{
			BestTimePair tierTimes = ProfileData.tierBestTimes[i];

			tierItems[i].SetTimes(GetFormattedTime(tierTimes, RaceDistance.Quarter), GetFormattedTime(tierTimes, RaceDistance.Half));
		}
		
		CreateCarList();
	}
	
	// in case we want to change it later and don't need to check every display
	private string GetFormattedTime(BestTimePair timePair, RaceDistance distance)
	{
		// Any distance other than Quarter reads the half-mile time. An unset time shows "--.--".
		if (distance == RaceDistance.Quarter)
		{
			return timePair.HasBestQuarterTime ? FormatHelper.FormatTimeMillis(timePair.BestQuarterTime, true) : NoTimeString;
		}
		else
		{
			return timePair.HasBestHalfTime ? FormatHelper.FormatTimeMillis(timePair.BestHalfTime, true) : NoTimeString;
		}
	}
	
	void CreateCarList()
	{
		ClearCarList();
		PlayerCar[] cars = CarManager.Instance.GetPlayerCars();
		
		// The first car uses the even prefab, and then the prefabs alternate.
		bool even = true;

		
		foreach (PlayerCar car in cars)
		{
			ProfileCarItem item = CreationHelper.SpawnLocal<ProfileCarItem>(
				even ? CarItemEven : CarItemOdd, 
				carList, 
				carSlot.localPosition);
			
			// Reposition slot position
			carSlot.SetLocalPositionY(carSlot.localPosition.y - carItemHeight);

			string bestTimeString = String.Format(StringManager.Get("profile_best_car"),
			                            GetFormattedTime(car.bestTime, RaceDistance.Quarter));
			
			item.Set(car.Data.displayName, 
				car.GetParams().Rating.ToString(), 
				bestTimeString);
			
			carItems.Add(item);

			even = !even; // flip for next item
		} // end foreach
	}
	
	void ClearCarList()
	{
		// Resets the slot first, so a rebuild does not continue below the previous list.
		carSlot.localPosition = initialCarSlotPosition;
		
		if (carItems.Count > 0)
		{
			foreach (ProfileCarItem item in carItems)
			{
				GameObject.Destroy(item.gameObject);
			}
			carItems.Clear();
		}
	}
	
	void NameAction()
	{
		playerNameField.ToggleKeyboard(true);
	}
}
