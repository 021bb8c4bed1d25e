using UnityEngine;

/// <summary>
/// The in-race tutorial notices that RaceUI shows and hides; the scene keeps them hidden until
/// then.
/// </summary>
public class RaceTutorialElements : MonoBehaviour
{
	public GameObject rev;
	public GameObject shift;
	public GameObject perfectEssential;
	public GameObject keepGreen;
	public GameObject tooFast;
	public GameObject tooFastTap;
	public GameObject shortTooFast;
	public GameObject shortTooLate;
	public GameObject gearShiftReminder;
	public GameObject nitro;

	public GameObject tutorialRestartPopup;
	public StringLabel tutorialPopupText;
	public Button tutorialPopupButton;
}
