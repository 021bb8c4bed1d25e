using UnityEngine;

/// <summary>
/// The window shown while the race is paused; its buttons call RaceUI's resume, restart and quit
/// actions. Daily races cannot be restarted from it.
/// </summary>
public class RacePauseWindow : Window
{
	public GameObject restartButton;

	public void SetForDaily()
	{
		this.restartButton.SetActive(false);
	}

	/// <summary>
	/// False when the window was not open, so there was nothing to close.
	/// </summary>
	public bool TryClose()
	{
		if (!IsActive())
		{
			return false;
		}
		Hide();
		return true;
	}
}
