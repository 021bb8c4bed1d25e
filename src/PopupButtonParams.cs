using System;

/// <summary>
/// One popup button: its look, what it runs when pressed (null runs nothing), whether pressing it
/// closes the popup, and its label's string id.
/// </summary>
public class PopupButtonParams
{
	public PopupButton.Variant variant;
	public Action action;
	public bool closesPopup;
	public string labelId;

	public PopupButtonParams(PopupButton.Variant variant, Action action, bool closesPopup, string labelId)
	{
		this.variant = variant;
		this.action = action;
		this.closesPopup = closesPopup;
		this.labelId = labelId;
	}
}
