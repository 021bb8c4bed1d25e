/*
 * Hides itself on Start. When SetRandom is called, it shows a random cash or premium shop item
 * with its amount, the matching currency icon and its picture, keeping the item in shopItem.
 */
using System;
using UnityEngine;
using Path = System.IO.Path;

public class ResultsIAP : MonoBehaviour
{

	public GameObject cashIcon;
	public GameObject premiumIcon;
	public TextMesh amountDisplay;
	public SpriteRenderer pic;

	private ShopData.Item shopItem;

	private void Start()
	{
		this.SetActive(false);
	}

	public void SetRandom()
	{
		// The integer overload of Range excludes the upper bound, so this returns 0 or 1, each
		// about half the time.
		CurrencyType type = UnityEngine.Random.Range(0, 2) == 0 ? CurrencyType.Cash : CurrencyType.Premium;
		shopItem = GameData.instance.shopData.GetItemsByType(type).GetRandom();

		// The cash amount is used when positive, otherwise the premium amount.
		int amount = shopItem.amount.Cash > 0 ? shopItem.amount.Cash : shopItem.amount.PremiumCurrency;
		this.amountDisplay.text = amount.ToString("n0", FormatHelper.numberFormatter);

		this.cashIcon.SetActive(type == CurrencyType.Cash);
		this.premiumIcon.SetActive(type == CurrencyType.Premium);

		this.pic.sprite = MenuSprites.GetIAPSprite(shopItem.id);
	}

	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

	#region actions
	
	private void ButtonPressedAction()
	{
	}

	#endregion
	
}
