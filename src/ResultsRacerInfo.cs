using DG.Tweening;
using UnityEngine;

/// <summary>
/// One racer's row on the results: the badge with name, car, rating and tier picture, then the
/// result (winner or loser), time, finish speed and the 0-60 and 0-100 times.
/// </summary>
public class ResultsRacerInfo : MonoBehaviour
{
	public RacerInfoBadge badge;
	public GameObject resultGroup;
	public TextMesh resultDisplay;
	public TextMesh timeDisplay;
	public TextMesh speedDisplay;
	public TextMesh timeTo60Display;
	public TextMesh timeTo100Display;

	public void SetRacer(string playerName, string carName, int rating, int tier)
	{
		this.badge.Set(playerName, carName, rating, tier);
	}

	public void SetPolice()
	{
		this.badge.SetForPolice();
	}

	public void SetCriminal(int index)
	{
		this.badge.SetForCriminal(index);
	}

	public void SetBoss(Sprite sprite)
	{
		this.badge.SetForBoss(sprite);
	}

	public void SetMultiplayerAvatar(Texture2D tex)
	{
		this.badge.SetForMultiplayer(tex);
	}

	/// <summary>
	/// Times are given in milliseconds.
	/// </summary>
	public void SetRaceResult(bool won, int timeMillis, float finishSpeed, int timeTo60Millis, int timeTo100Millis)
	{
		this.resultDisplay.text = StringManager.Get(won ? "results_winner" : "results_loser");
		this.timeDisplay.text = timeMillis.FormatTimeMillis(true);
		this.speedDisplay.text = ((int)System.Math.Round(finishSpeed)).ToString();
		this.timeTo60Display.text = timeTo60Millis.FormatTimeMillis(true);
		this.timeTo100Display.text = timeTo100Millis.FormatTimeMillis(true);
	}

	/// <summary>
	/// The badge slides in after the delay and the result appears with it; completing the tweens
	/// (skipping the results) shows everything at once.
	/// </summary>
	public void StartAnimation(float delay)
	{
		this.badge.PrepareForAnimation();
		this.badge.StartAnimation(delay);
		this.resultGroup.SetActive(false);
		DOTween.Sequence().AppendInterval(delay).OnComplete(ShowResult);
	}

	private void ShowResult()
	{
		// The row may be gone when the pane is torn down before the delay ends.
		if (this.resultGroup)
		{
			this.resultGroup.SetActive(true);
		}
	}

	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}
}
