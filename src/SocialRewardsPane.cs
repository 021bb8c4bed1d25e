using UnityEngine;

/// <summary>
/// The fuel that following and tweeting give, each marked while it is there to take. Opening the
/// pane marks the rewards seen.
/// </summary>
public class SocialRewardsPane : Pane
{
	public GameObject followReward;
	public GameObject tweetReward;

	protected override void WillShow()
	{
		base.WillShow();
		SocialMedia.instance.NotificationsSeen();
		Refresh();
	}

	public override void Refresh()
	{
		followReward.SetActive(SocialMedia.instance.CanFollowForFuel());
		tweetReward.SetActive(SocialMedia.instance.CanTweetForFuel());
	}

	/// <summary>
	/// The mechanic pane's rules: no network, no reward.
	/// </summary>
	void FollowAction()
	{
		MenuControl.instance.mechanicPane.FollowOnTwitter();
		Refresh();
	}

	void TweetAction()
	{
		MenuControl.instance.mechanicPane.Tweet();
		Refresh();
	}
}
