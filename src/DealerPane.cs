using UnityEngine;

/// <summary>
/// The car dealer. SetForSpecialPromo opens it once on the special offer.
/// </summary>
public class DealerPane : Pane
{
	public GameObject specialPromoGroup;

	bool showSpecialPromo;

	public void SetForSpecialPromo()
	{
		showSpecialPromo = true;
	}

	protected override void WillShow()
	{
		base.WillShow();
		specialPromoGroup.SetActive(showSpecialPromo);
		showSpecialPromo = false;
	}
}
