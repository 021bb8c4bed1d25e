/*
 * Shows an option as either text or a sprite between previous and next arrows, and reports a step
 * of -1 or +1 to the change action. A disabled arrow is drawn at half alpha and its press is
 * ignored. For text, the TextMesh label is used when present, otherwise the TextMeshPro label.
 */
using System;
using UnityEngine;

public class OptionCycler : MonoBehaviour
{
	public TextMesh label;
	public TMPro.TextMeshPro tmpLabel;
	public SpriteRenderer pic;
	public SpriteRenderer previousArrow;
	public SpriteRenderer nextArrow;

	bool prevEnabled;
	bool nextEnabled;
	private Action<int> onChangeAction;

	public void SetChangeAction(Action<int> changeAction)
	{
		onChangeAction = changeAction;
	}

	public void Set(bool prevEnabled, bool nextEnabled)
	{
		this.nextEnabled = nextEnabled;
		var c = nextArrow.color;
		// Only alpha changes, so each arrow keeps its own colour.
		c.a = nextEnabled ? 1.0f : 0.5f;
		nextArrow.color = c;

		this.prevEnabled = prevEnabled;
		c = previousArrow.color;
		c.a = prevEnabled ? 1.0f : 0.5f;
		previousArrow.color = c;
	}

	public void Set(string labelText, bool prevEnabled, bool nextEnabled)
	{
		// When both labels exist, only the TextMesh one is updated and shown.
		if (label)
		{
			label.text = labelText;
			label.gameObject.SetActive(true);
		}
		else if (tmpLabel)
		{
			tmpLabel.text = labelText;
			tmpLabel.gameObject.SetActive(true);
		}

		if (pic)
		{
			// Text mode hides the sprite, just as sprite mode hides both labels.
			pic.enabled = false;
		}
		
		Set(prevEnabled, nextEnabled);
	}
	
	public void Set(Sprite sprite, bool prevEnabled, bool nextEnabled)
	{
		if (label)
		{
			label.gameObject.SetActive(false);
		}
		if (tmpLabel)
		{
			tmpLabel.gameObject.SetActive(false);
		}

		if (pic)
		{
			pic.sprite = sprite;
			pic.enabled = true;
		}
		
		Set(prevEnabled, nextEnabled);
	}

	void PreviousButtonPressed()
	{
		// A press does nothing when the arrow is disabled or no change action has been set.
		if (prevEnabled && onChangeAction != null)
		{
			onChangeAction(-1);
		}
	}

	void NextButtonPressed()
	{
		if (nextEnabled && onChangeAction != null)
		{
			onChangeAction(1);
		}
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
