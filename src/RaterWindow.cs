/*
 * Rating prompt: Show resets to the question group, queues a 1st_session_end analytics event and
 * registers for escape. No closes at once, while Low and High report to Rater and switch to a
 * thanks group.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaterWindow : Window, IEscapeBackable {
	public GameObject mainGroup;
	public GameObject thanksGroup;

	public override void Show () {
		base.Show();

		mainGroup.SetActive(true);
		thanksGroup.SetActive(false);

        Dictionary<string, object> evntParams = new Dictionary<string, object>();
        evntParams.Add("rater_popup", 1);
        Analytics.AddPendingEvent("1st_session_end", evntParams);

		EscapeButtonHandler.Register(this);
	}

	public override void Hide() {
		EscapeButtonHandler.Deregister(this);
		base.Hide();
	}

	void ShowThanks() {
		thanksGroup.SetActive(true);
		mainGroup.SetActive(false);
	}

	public void NoAction() {
		Rater.NoAction();
		Hide();
	}

	public void LowAction() {
		Rater.LowAction();
        ShowThanks();
	}

	public void HighAction() {
		Rater.HighAction();
		ShowThanks();
	}

	void ThanksAction() {
		Hide();
	}

	/// <summary>
	/// Escape counts as No on the question and closes the thanks group.
	/// </summary>
	public void EscapeButtonAction() {
		if (mainGroup.activeSelf) {
			NoAction();
		} else if (thanksGroup.activeSelf) {
			ThanksAction();
		}
	}
}
