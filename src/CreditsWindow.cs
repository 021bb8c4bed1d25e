/*
 * Shows every credit line from the game data joined by newlines, and keeps the escape button
 * registered only while the window is open.
 */
using UnityEngine;

/// <summary>
/// Lists the game's credits, one line each.
/// </summary>
public class CreditsWindow : Window, IEscapeBackable
{
	public TextMesh creditsDisplay;

	public override void Show()
	{
		creditsDisplay.text = string.Join("\n", GameData.instance.credits.ToArray());
		base.Show();
		EscapeButtonHandler.Register(this);
	}

	public override void Hide()
	{
		EscapeButtonHandler.Deregister(this);
		base.Hide();
	}

	void CloseAction()
	{
		Hide();
	}

	public void EscapeButtonAction()
	{
		Hide();
	}
}
