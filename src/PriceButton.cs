using UnityEngine;

/// <summary>
/// A menu button that shows a price: the premium price when there is one, otherwise the cash price,
/// with the icon of that currency.
/// </summary>
public class PriceButton : MenuButton
{
	public TextMesh priceDisplay;
	public GameObject cashIcon;
	public GameObject premiumIcon;

	public void Set(Price price)
	{
		bool premium = price.HasPremiumPrice();

		priceDisplay.text = (premium ? price.PremiumCurrency : price.Cash).ToString("n0", FormatHelper.numberFormatter);
		cashIcon.SetActive(!premium);
		premiumIcon.SetActive(premium);
	}
}
