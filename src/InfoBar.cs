using UnityEngine;

/// <summary>
/// The menu's top bar: the player's cash, premium currency and fuel, the current car, and the back
/// button. It shows for the panes that have a top bar, the back button for those that have it on
/// the bar.
/// </summary>
public class InfoBar : MonoBehaviour
{
	public static InfoBar instance;

	public TextMesh cashDisplay;
	public TextMesh premiumDisplay;
	public TextMesh fuelDisplay;
	public TextMesh carNameDisplay;
	public TextMesh carRatingDisplay;
	public MenuButton backButton;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void Start()
	{
		backButton.control = this;
		backButton.methodToCall = "BackAction";
		ResetCar();
	}

	void Update()
	{
		Pane pane = MenuControl.instance != null ? MenuControl.instance.CurrentPane : null;
		bool showBar = pane == null || pane.hasTopBar;
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(showBar);
		}
		backButton.gameObject.SetActive(showBar && pane != null && pane.hasBackOnTopBar);

		cashDisplay.text = PlayerData.Cash.ToString("n0", FormatHelper.numberFormatter);
		premiumDisplay.text = PlayerData.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter);
		// Unlimited fuel shows no count; a unit that comes back shows as soon as it is due.
		PlayerData.Refresh();
		fuelDisplay.text = PlayerData.UnlimitedFuel ? "\u221e" : PlayerData.Fuel + "/" + PlayerData.MaxFuel;

		ResetCar();
	}

	/// <summary>
	/// Shows the current car with its upgrades as they are now.
	/// </summary>
	public void ResetCar()
	{
		PlayerCar car = CarManager.Instance.CurrentPlayerCar;
		if (car == null)
		{
			return;
		}

		carNameDisplay.text = car.Data.displayName;
		carRatingDisplay.text = car.GetParams().Rating.ToString();
	}

	/// <summary>
	/// The back button's action name, which the tutorial may restrict.
	/// </summary>
	public void SetBackButtonActionName(string actionName)
	{
		backButton.actionName = actionName;
	}

	void BackAction()
	{
		MenuControl.instance.CurrentPane.EscapeButtonAction();
	}

	/// <summary>
	/// The cash and fuel counters lead to the shop and to the mechanic's fuel offers.
	/// </summary>
	void ShopAction()
	{
		MenuControl.instance.ShowPane(PaneType.Shop);
	}

	void FuelAction()
	{
		MenuControl.instance.ShowMechanic(MechanicPane.Mode.Fuel);
	}
}
