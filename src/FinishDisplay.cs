using UnityEngine;

/// <summary>
/// The finish banner with the player's time, shown once the race control reports the race
/// finished.
/// </summary>
public class FinishDisplay : MonoBehaviour
{
	public RaceControl control;
	public GameObject banner;
	public TextMesh timeDisplay;

	private void Update()
	{
		bool finished = this.control && this.control.state == RaceControl.State.Finished;
		if (this.banner.activeSelf != finished)
		{
			this.banner.SetActive(finished);
		}
		if (finished)
		{
			this.timeDisplay.text = this.control.GetPlayerRaceTime().FormatTimeMillis(true);
		}
	}
}
