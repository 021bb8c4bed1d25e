using UnityEngine;

/// <summary>
/// One pack of the shop, shown on the TextMesh of its object: its title, the amount with any free
/// bonus, and its price. Pressing it hands it to the shop pane it sits in.
/// </summary>
public class ShopItem : MenuButton
{
	public string itemId;
	public TextMesh display;

	public void Init(ShopData.Item item)
	{
		itemId = item.id;
		name = item.id;
		control = this;
		methodToCall = "PressedAction";

		if (!display)
		{
			display = GetComponent<TextMesh>();
			if (!display)
			{
				display = gameObject.AddComponent<TextMesh>();
			}
		}

		bool cash = item.type == CurrencyType.Cash;
		int amount = cash ? item.amount.Cash : item.amount.PremiumCurrency;
		int free = cash ? item.freeAmount.Cash : item.freeAmount.PremiumCurrency;

		string text = StringManager.Get(item.titleId) + "  " + amount.ToString("n0", FormatHelper.numberFormatter);
		if (free > 0)
		{
			text += " +" + free.ToString("n0", FormatHelper.numberFormatter);
		}
		display.text = text + "  " + GetPrice(item);
	}

	/// <summary>
	/// The store's price, or the reference price in USD while the store has none.
	/// </summary>
	static string GetPrice(ShopData.Item item)
	{
		string price = StoreManager.GetPriceStringFor(item.id);
		return string.IsNullOrEmpty(price) ? item.referenceCost + " USD" : price;
	}

	void PressedAction()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			ShopPane pane = t.GetComponent<ShopPane>();
			if (pane != null)
			{
				pane.ItemClicked(this);
				return;
			}
		}
	}
}
