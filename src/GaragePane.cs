/*
 * Lists each car the player owns as an item in a scrolling row and keeps the main showcase's
 * "garage" state on while the pane shows; pressing an item makes that car current and shows it.
 */
using UnityEngine;

/// <summary>
/// The cars the player owns; choosing one shows it and makes it the current car.
/// </summary>
public class GaragePane : Pane
{
	public HorizontalScrollList carList;

	CarShowcase Showcase
	{
		get
		{
			return MenuControl.instance.mainShowcase;
		}
	}

	protected override void WillShow()
	{
		base.WillShow();
		carList.Init();
		carList.Clear();
		foreach (PlayerCar car in CarManager.Instance.GetPlayerCars())
		{
			ButtonListItem.Create().Set(ButtonListItem.Type.GarageCar, car.carId, car.Data.displayName, CarPressed, carList);
		}
		// The end bound comes from the list's element count, so this runs after the loop.
		carList.RefreshEnd();

		Showcase.SetForDealer();
		Showcase.ShowCurrentPlayerCar();
		Showcase.SetActive("garage", true);
	}

	protected override void WillHide()
	{
		base.WillHide();
		Showcase.SetActive("garage", false);
	}

	void CarPressed(ButtonListItem.Type type, string carId)
	{
		CarManager.Instance.CurrentPlayerCarId = carId;
		Showcase.ShowCurrentPlayerCar();
	}
}
