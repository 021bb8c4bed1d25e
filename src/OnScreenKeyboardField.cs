using UnityEngine;

/// <summary>
/// A text field shown on the TextMesh of its object. ToggleKeyboard opens the field for typing and
/// closes it; while it is open a caret follows the text.
/// </summary>
public class OnScreenKeyboardField : MonoBehaviour
{
	const string Caret = "|";

	public TextMesh display;

	public string text { get; private set; }

	bool keyboardOpen;

	void Awake()
	{
		if (text == null)
		{
			text = string.Empty;
		}
	}

	public void SetText(string newText)
	{
		text = newText ?? string.Empty;
		Refresh();
	}

	public void ToggleKeyboard(bool open)
	{
		keyboardOpen = open;
		Refresh();
	}

	void Refresh()
	{
		if (!display)
		{
			display = GetComponent<TextMesh>();
			if (!display)
			{
				display = gameObject.AddComponent<TextMesh>();
			}
		}

		display.text = keyboardOpen ? text + Caret : text;
	}
}
