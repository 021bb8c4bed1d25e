using UnityEngine;

/// <summary>
/// Lists the game's credits, one line each.
/// </summary>
public class CreditsWindow : Window
{
	public TextMesh creditsDisplay;

	public override void Show()
	{
		creditsDisplay.text = string.Join("\n", GameData.instance.credits.ToArray());
		base.Show();
	}

	void CloseAction()
	{
		Hide();
	}
}
