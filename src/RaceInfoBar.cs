using System;
using UnityEngine;

/// <summary>
/// The map's bar about the chosen race: the tier, the race's name and description, the cash it
/// pays for a win and the fuel it costs; for a locked tier the tier's boss instead.
/// </summary>
public class RaceInfoBar : MonoBehaviour
{
	public int currentTier;

	public GameObject unlockedGroup;
	public GameObject lockedGroup;
	public TextMesh tierDisplay;
	public TextMesh nameDisplay;
	public TextMesh descriptionDisplay;
	public TextMesh rewardDisplay;
	public TextMesh fuelDisplay;
	public SpriteRenderer bossPic;

	private string nameId;
	private string descriptionId;
	// Read again on every Refresh, as the group's current race changes (a won race, a zone rank).
	private Func<RaceData> currentRace;
	private bool locked;

	public void LoadRace<T>(RaceGroup<T> group) where T : RaceData
	{
		this.nameId = group.DefaultNameId;
		this.descriptionId = group.DefaultDescriptionId;
		this.currentRace = () => group.GetCurrentRace();
		Refresh();
	}

	public void SetForUnlocked()
	{
		this.locked = false;
		this.unlockedGroup.SetActive(true);
		this.lockedGroup.SetActive(false);
		Refresh();
	}

	public void SetForLocked(int tier, string bossPicId)
	{
		this.locked = true;
		this.unlockedGroup.SetActive(false);
		this.lockedGroup.SetActive(true);
		this.bossPic.sprite = MenuSprites.Instance.GetMapSprite(bossPicId);
		Refresh();
	}

	public void Refresh()
	{
		this.tierDisplay.text = StringManager.Get("tier_label", this.currentTier.ToString());
		if (this.locked || this.currentRace == null)
		{
			return;
		}
		RaceData race = this.currentRace();
		this.nameDisplay.text = StringManager.Get(this.nameId);
		this.descriptionDisplay.text = StringManager.Get(this.descriptionId);
		this.rewardDisplay.text = race.winReward.Cash.ToString("n0", FormatHelper.numberFormatter);
		this.fuelDisplay.text = race.fuelCost.ToString();
	}
}
