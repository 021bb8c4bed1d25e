/*
 * Shows one racer's result row: an arrow length from a progress value, a winner or loser string,
 * and the race time given in milliseconds.
 */
using UnityEngine;


public class ResultsPlayerDisplay : MonoBehaviour 
{
	public ResultsArrow arrow;
	public TextMesh timeDisplay;
	public StringLabel resultDisplay;
	public SpriteRenderer pic;

	public void Set(float progress, string name, int time, bool won)
	{
		this.arrow.SetProgress(progress);
		this.resultDisplay.RefreshWithId(won ? "results_winner" : "results_loser");
		this.timeDisplay.text = FormatHelper.FormatTimeMillis(time, true);
	}

	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

}
