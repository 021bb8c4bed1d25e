using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message over the menu: a label, a body and a row of buttons. The parts are built on Awake,
/// named after their role. The back key closes it like a button and runs the action given to Init.
/// </summary>
public class Popup : MonoBehaviour, IEscapeBackable
{
	public TextMesh label;
	public TextMesh body;
	public Transform buttonsAnchor;
	public float buttonSpacing = 300f;

	Action escapeAction;
	PopupButtonParams[] buttonParams = new PopupButtonParams[0];
	List<PopupButton> buttons = new List<PopupButton>();
	bool closed;

	protected virtual void Awake()
	{
		if (label == null)
			label = AddPart("label", new Vector3(0f, 150f, 0f)).AddComponent<TextMesh>();
		if (body == null)
			body = AddPart("body", Vector3.zero).AddComponent<TextMesh>();
		if (buttonsAnchor == null)
			buttonsAnchor = AddPart("buttons", new Vector3(0f, -150f, 0f)).transform;
		// The background covers the screen and takes the touches meant for what is behind.
		AddPart("background", Vector3.zero).AddComponent<BoxCollider>();

		EscapeButtonHandler.Register(this);
	}

	protected GameObject AddPart(string partName, Vector3 localPosition)
	{
		GameObject part = new GameObject(partName);
		part.transform.parent = transform;
		part.transform.localPosition = localPosition;
		return part;
	}

	/// <summary>
	/// The action runs when the popup is closed with the back key; null just closes it.
	/// </summary>
	public void Init(Action escapeAction = null)
	{
		this.escapeAction = escapeAction;
	}

	public void SetLabel(string id)
	{
		label.gameObject.SetActive(true);
		label.text = StringManager.Get(id);
	}

	public void HideLabel()
	{
		label.gameObject.SetActive(false);
	}

	public void SetBody(string id)
	{
		body.text = StringManager.Get(id);
	}

	public void SetBodyExplicit(string text)
	{
		body.text = text;
	}

	/// <summary>
	/// Replaces the buttons, laid out left to right around the middle, each named after its label id.
	/// </summary>
	public void SetButtons(params PopupButtonParams[] buttonParams)
	{
		foreach (PopupButton old in buttons)
		{
			Destroy(old.gameObject);
		}
		buttons.Clear();

		this.buttonParams = buttonParams;
		for (int i = 0; i < buttonParams.Length; i++)
		{
			float x = (i - (buttonParams.Length - 1) / 2f) * buttonSpacing;
			PopupButton button = PopupButton.Create(buttonParams[i].variant, buttonsAnchor, new Vector3(x, 0f, 0f));
			button.name = buttonParams[i].labelId;
			if (button.label == null)
			{
				GameObject labelObject = new GameObject("label");
				labelObject.transform.parent = button.transform;
				button.label = labelObject.AddComponent<TMPStringLabel>();
			}
			button.Init(this, i);
			button.SetLabel(buttonParams[i].labelId);
			buttons.Add(button);
		}
	}

	/// <summary>
	/// Called by the button of that index: a closing button closes the popup before its action runs,
	/// so the action may open the next popup.
	/// </summary>
	public void ButtonAction(int index)
	{
		if (closed || index < 0 || index >= buttonParams.Length)
			return;

		PopupButtonParams pressed = buttonParams[index];
		if (pressed.closesPopup)
			Close();
		if (pressed.action != null)
			pressed.action();
	}

	public void EscapeButtonAction()
	{
		if (closed || !MenuControl.InputEnabled)
			return;

		Close();
		if (escapeAction != null)
			escapeAction();
	}

	public void Close()
	{
		if (closed)
			return;
		closed = true;
		EscapeButtonHandler.Deregister(this);
		PopupManager.Forget(this);
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		EscapeButtonHandler.Deregister(this);
		PopupManager.Forget(this);
	}
}
