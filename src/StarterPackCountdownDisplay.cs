using UnityEngine;

/// <summary>
/// The time left of the current starter pack offer, counting down each second while shown.
/// </summary>
public class StarterPackCountdownDisplay : MonoBehaviour
{
	public TextMesh timeDisplay;

	void OnEnable()
	{
		this.ReinvokeRepeating(RefreshTime, 1f, 1f);
	}

	void OnDisable()
	{
		this.CancelInvoke(RefreshTime);
	}

	public void RefreshTime()
	{
		// An offer past its end shows zero.
		int seconds = Mathf.Max(0, (int)PromotionManager.Instance.SecondsUntilCurrentPackEnd);
		timeDisplay.text = FormatHelper.FormatSeconds(seconds);
	}
}
