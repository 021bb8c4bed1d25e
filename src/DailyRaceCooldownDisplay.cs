using UnityEngine;

/// <summary>
/// The wait until the next daily race, counting down each second, under a label saying whether the
/// race after it is the next day or a repeat.
/// </summary>
public class DailyRaceCooldownDisplay : MonoBehaviour
{
	public TextMesh labelDisplay;
	public TextMesh timeDisplay;

	int secondsToGo;

	public void Set(int seconds)
	{
		secondsToGo = Mathf.Max(0, seconds);
		RefreshTime();

		// Restarting the tick keeps a second Set from stacking another countdown.
		if (secondsToGo > 0)
		{
			this.ReinvokeRepeating(Tick, 1f, 1f);
		}
		else
		{
			this.CancelInvoke(Tick);
		}
	}

	public void SetForNext()
	{
		labelDisplay.text = StringManager.Get("daily_cooldown_next");
	}

	public void SetForRepeat()
	{
		labelDisplay.text = StringManager.Get("daily_cooldown_repeat");
	}

	public void SetActive(bool active)
	{
		if (!active)
		{
			this.CancelInvoke(Tick);
		}

		gameObject.SetActive(active);
	}

	void Tick()
	{
		secondsToGo = Mathf.Max(0, secondsToGo - 1);
		RefreshTime();

		if (secondsToGo == 0)
		{
			this.CancelInvoke(Tick);
		}
	}

	void RefreshTime()
	{
		timeDisplay.text = FormatHelper.FormatSeconds(secondsToGo);
	}
}
