using UnityEngine;

/// <summary>
/// The paint and decals window of the customize pane: a colour picker with the current car's paints
/// and a row of its decals. The paint the picker settles on goes on the car in the showcase and on the
/// player's car, which is saved. A tapped decal shows on the showcase in its default colour; ApplyAction
/// puts it on the player's car for its price.
/// </summary>
public class CustomizeDecalsWindow : Window
{
	public ColorPicker paintPicker;
	public CompactList decalList;

	PlayerCar car;
	int shownColorIndex = -1;
	CarDecalData shownDecal;

	public void Init()
	{
		paintPicker.Init();
		decalList.SetItemPressedAction(ShowDecal);
	}

	public void LoadCurrentPlayerCar()
	{
		car = CarManager.Instance.CurrentPlayerCar;
		int[] colorIds = car.Data.colorIds;

		Color[] colors = new Color[colorIds.Length];
		for (int i = 0; i < colorIds.Length; i++)
		{
			colors[i] = CarManager.Instance.GetColor(colorIds[i]).bodyColor;
		}

		shownColorIndex = Mathf.Max(0, System.Array.IndexOf(colorIds, car.currentColorId));
		paintPicker.LoadColors(colors, shownColorIndex);

		shownDecal = null;
		decalList.Create(System.Array.ConvertAll(car.Data.decals, decal => decal.decalId));
		decalList.SetItemActive(car.currentDecalId);
	}

	void ShowDecal(string decalId)
	{
		shownDecal = System.Array.Find(car.Data.decals, decal => decal.decalId == decalId);
		decalList.SetItemActive(decalId);
		MenuControl.instance.mainShowcase.SetCurrentCarDecal(decalId);
		MenuControl.instance.mainShowcase.SetCurrentCarDecalColorId(shownDecal.defaultColorId);
	}

	/// <summary>
	/// A decal other than the one the car wears is paid for and saved on the car; with too little
	/// money the insufficient-funds popup opens and nothing changes.
	/// </summary>
	void ApplyAction()
	{
		if (shownDecal == null || shownDecal.decalId == car.currentDecalId)
		{
			return;
		}
		Price price = CarManager.Instance.GetDecal(shownDecal.decalId).price;
		if (!PlayerData.TrySpending(price))
		{
			PopupManager.CreateInsufficientFundsPopup(price);
			return;
		}
		car.currentDecalId = shownDecal.decalId;
		car.currentDecalColorId = shownDecal.defaultColorId;
		CarManager.Instance.Save();
	}

	void Update()
	{
		if (car == null || car.Data.colorIds.Length == 0)
		{
			return;
		}

		int index = paintPicker.scrollList.currentElement;
		if (index != shownColorIndex)
		{
			shownColorIndex = index;
			car.currentColorId = car.Data.colorIds[index];
			MenuControl.instance.mainShowcase.SetCurrentCarColorId(car.currentColorId);
			CarManager.Instance.Save();
		}
	}
}
