using UnityEngine;

/// <summary>
/// The paint window of the customize pane: a colour picker with the current car's paints. The paint
/// the picker settles on goes on the car in the showcase and on the player's car, which is saved.
/// </summary>
public class CustomizeDecalsWindow : Window
{
	public ColorPicker paintPicker;

	PlayerCar car;
	int shownColorIndex = -1;

	public void Init()
	{
		paintPicker.Init();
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
