using UnityEngine;

/// <summary>
/// The map's heading: the tier shown, with a lock over tiers not yet unlocked.
/// </summary>
public class MapTierDisplay : MonoBehaviour
{
	public TextMesh tierLabel;
	public GameObject lockedMark;

	public void Init()
	{
		tierLabel.text = string.Empty;
		lockedMark.SetActive(false);
	}

	public void SetTier(int tier)
	{
		tierLabel.text = string.Format(StringManager.Get("tier_label"), tier);
		lockedMark.SetActive(tier > RaceManager.Instance.UnlockedTier);
	}
}
