using UnityEngine;

/// <summary>
/// A text field shown on the TextMesh of its object. ToggleKeyboard opens the device's keyboard on the
/// field's text and closes it; while it is open the field takes the keyboard's text and a caret follows
/// it. When the keyboard closes, the field closes and tells onClosed whether it was done.
/// </summary>
public class OnScreenKeyboardField : MonoBehaviour
{
	const string Caret = "|";

	public TextMesh display;

	public string text { get; private set; }

	public System.Action<bool> onClosed;

	TouchScreenKeyboard keyboard;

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
		if (keyboard != null)
		{
			keyboard.active = false;
		}
		keyboard = open ? TouchScreenKeyboard.Open(text) : null;
		Refresh();
	}

	void Update()
	{
		if (keyboard == null)
		{
			return;
		}
		bool done = keyboard.done;
		bool closed = done || !keyboard.active;
		text = keyboard.text;
		if (closed)
		{
			keyboard = null;
		}
		Refresh();
		if (closed && onClosed != null)
		{
			onClosed(done);
		}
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

		display.text = keyboard != null ? text + Caret : text;
	}
}
