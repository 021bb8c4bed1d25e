/*
 * Lets the player customise the current player car on the main showcase, switching between a
 * paint-and-decals state and a licence-plate state. Init must run first so that the plate
 * keyboard's close callback is wired. Showing the pane puts the showcase in customise mode and
 * always opens paint and decals. In plate state, closing the keyboard either saves the typed text
 * or discards it, and both paths return to Main. The showcase's customise setup is switched off
 * only after the hide animation ends.
 */
using UnityEngine;

public class CustomizeCarPane : Pane
{
	public GameObject mainBar;
	public GameObject customizeBar;
	public GameObject decalsBar;
	public CustomizeDecalsWindow paintAndDecalsWindow;
	public OnScreenKeyboardField plateField;

	private State currentState = State.Main;

	CarShowcase Showcase
	{
		get
		{
			return MenuControl.instance.mainShowcase;
		}
	}

	public override void Init ()
	{
		base.Init ();
		paintAndDecalsWindow.Init();
		// Without this, closing the plate keyboard would never save the text or leave the Plate
		// state.
		plateField.onClosed = PlateKeyboardClosed;
	}

	protected override void WillShow ()
	{
		base.WillShow();
		
		Showcase.SetForCustomize();
		Showcase.ShowCurrentPlayerCar();
		Showcase.SetActive("customize", true);
		
		// Every show starts in PaintDecals, which reloads the current car into the decals window.
		SetForState(State.PaintDecals);
		MenuAudio.instance.SwitchToGarage();
	}

	protected override void WillHide ()
	{
		base.WillHide();
		// This resets the shared main showcase to the player's current car as the pane hides.
		MenuControl.instance.mainShowcase.ShowCurrentPlayerCar();

		MenuAudio.instance.SwitchFromGarage();
		
		// Tells the tutorial that the player has left customisation.
		TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.CustomizeLeft);
	}
	
	protected override void HideFinished ()
	{
		base.HideFinished();
		// The customize setup is turned off only once the hide animation has finished.
		Showcase.SetActive("customize", false);
	}

	void SetForState (State state)
	{
		currentState = state;
		
		// Only PaintDecals shows the decals bar; Main and Customize both just hide it.
		switch (currentState)
		{
		case State.Main:

			decalsBar.SetActive(false);
			break;
			
		case State.Customize:

			decalsBar.SetActive(false);
			break;

		case State.PaintDecals:

			decalsBar.SetActive(true);
			paintAndDecalsWindow.LoadCurrentPlayerCar();
			break;

		case State.Plate:
		
			decalsBar.SetActive(false);
			// The field is prefilled with the car's current plate text before the keyboard opens.
			plateField.SetText(CarManager.Instance.CurrentPlayerCar.customPlateText);
			plateField.ToggleKeyboard(true);
			break;
		}
	}

	public void GoBackFromPlate()
	{
		SetForState(State.Main);
	}
	
	public void GoBackFromPlate(string text)
	{
		var car = CarManager.Instance.CurrentPlayerCar;
		// The text is stored on the car before the state returns to Main.
		car.SetCustomPlateText(text);

		SetForState(State.Main);
	}
	
	/// <summary>
	/// The plate field's keyboard stores its text when done; closed unchanged, it stores nothing.
	/// </summary>
	void PlateKeyboardClosed(bool done)
	{
		if (done)
		{
			GoBackFromPlate(plateField.text);
		}
		else
		{
			GoBackFromPlate();
		}
	}

	void PaintDecalsAction()
	{
		SetForState(State.PaintDecals);
	}

	void ChoosePlateAction()
	{
		SetForState(State.Plate);
	}

	void NextAction()
	{
		// Next leads on to the map pane.
		MenuControl.instance.ShowPane(PaneType.Map, true);
	}

	enum State {Main, Customize, PaintDecals, Plate}
}
