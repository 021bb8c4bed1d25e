/*
 * Shows a mechanic-help offer: the race count, plus either a premium price with its icon or a
 * localized free label.
 */
using UnityEngine;

public class MechanicButton : MenuButton {

	public StringLabel raceCountDisplay;
	public TextMesh costDisplay;
	public SpriteRenderer icon;

	public void SetData(MechanicHelpData data)
	{
		raceCountDisplay.RefreshWithParams(data.raceCount.ToString());
		costDisplay.text = data.premiumCost.ToString();
		// Shifted to make room for the icon; SetFree moves it back to 0 and hides the icon.
		costDisplay.transform.SetLocalPositionX(27);
		icon.enabled = true;
		}
	public void SetFree(MechanicHelpData data)
	{
		raceCountDisplay.RefreshWithParams(data.raceCount.ToString());
		costDisplay.text = StringManager.Get("upgrades_free");
		costDisplay.transform.SetLocalPositionX(0);
		icon.enabled = false;
		}
	}
