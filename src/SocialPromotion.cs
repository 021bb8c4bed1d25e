using UnityEngine;

/// <summary>
/// The social panel's contents: a mark on each reward still to take, and the indicator of news.
/// </summary>
public class SocialPromotion : MonoBehaviour
{
	public static SocialPromotion instance;

	public GameObject indicator;
	public GameObject followReward;
	public GameObject tweetReward;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void Init()
	{
		followReward.SetActive(SocialMedia.instance.CanFollowForFuel());
		tweetReward.SetActive(SocialMedia.instance.CanTweetForFuel());
	}

	/// <summary>
	/// Turning the indicator off means the player has seen what is new.
	/// </summary>
	public void IndicatorState(bool on)
	{
		indicator.SetActive(on);
		if (!on)
			SocialMedia.instance.NotificationsSeen();
	}
}
