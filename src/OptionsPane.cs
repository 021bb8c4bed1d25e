/*
 * Draws the settings pane. Each toggle flips a static Options flag and then redraws. An enabled
 * setting shows its icon at full alpha with an "on" label, and a disabled one shows it at 0.4
 * alpha with an "off" label. DebugLangButtons is hidden while this pane is shown. The language
 * action toggles forced English and reloads the current scene.
 */
using UnityEngine;


public class OptionsPane : Pane
{
	public SpriteRenderer musicIcon;
	public StringLabel musicLabel;
	public SpriteRenderer soundIcon;
	public StringLabel soundLabel;
	/// <summary>
	/// Optional; Refresh skips it when unassigned and hides it once unlimited fuel is owned.
	/// </summary>
	public GameObject freeFuelButton;
	public SpriteRenderer freeFuelIcon;
	public SpriteRenderer notificationIcon;
	public StringLabel notificationLabel;
	public GameObject languageButton;
	public TextMesh languageLabel;
	
	
	
	protected override void WillShow()
	{
		base.WillShow();
		Refresh();
		DebugLangButtons.show = false;
	}
	
	protected override void WillHide()
	{
		base.WillHide();
		DebugLangButtons.show = true;
	}
	
	public override void Refresh()
	{
		
		// Music
		if (Options.MusicEnabled)
		{
			musicIcon.SetSpriteAlpha(1f);
			musicLabel.RefreshWithId("options_music_on");
		}
		else
		{
			musicIcon.SetSpriteAlpha(0.4f);
			musicLabel.RefreshWithId("options_music_off");
		}
		
		// Sound
		if (Options.SoundEnabled)
		{
			soundIcon.SetSpriteAlpha(1f);
			soundLabel.RefreshWithId("options_sound_on");
		}
		else
		{
			soundIcon.SetSpriteAlpha(0.4f);
			soundLabel.RefreshWithId("options_sound_off");
		}
		
		// Notifications
		if (Options.NotificationsEnabled)
		{
			notificationIcon.SetSpriteAlpha(1f);
			notificationLabel.RefreshWithId("options_notifications_on");
		}
		else
		{
			notificationIcon.SetSpriteAlpha(0.4f);
			notificationLabel.RefreshWithId("options_notifications_off");
		}

        // Free fuel
        if(freeFuelButton != null) freeFuelButton.SetActive(!PlayerData.UnlimitedFuel);
		
		// The language switch appears only when the system language is not "en".
		languageButton.SetActive(StringManager.SystemLang != "en");
		// The label names the language that the button would switch to: the system language while
		// English is forced, and "English" otherwise.
		languageLabel.text = StringManager.ForceEnglish ? Application.systemLanguage.ToString() : "English";
	}
	
	void MusicAction()
	{
		Options.MusicEnabled = !Options.MusicEnabled;
		Refresh();
	}
	
	void SoundAction()
	{
		Options.SoundEnabled = !Options.SoundEnabled;
		Refresh();
	}
	
	void GetFreeFuelAction()
	{
		// Opens the mechanic pane directly in its Fuel mode.
		MenuControl.instance.ShowMechanic(MechanicPane.Mode.Fuel);
	}
    
	void NotificationAction()
	{
		Options.NotificationsEnabled = !Options.NotificationsEnabled;
		Refresh();
	}
	
	void CreditsAction()
	{
		MenuControl.instance.creditsWindow.Show();
	}
	
	void RestoreAction()
	{
		if (Device.IsConnected())
		{
			StoreManager.RestorePurchases();
		}
		else
		{
			PopupManager.CreateNoNetPopup();
		}
	}
	
	void LanguageAction()
	{
		// Toggle force english
		StringManager.ForceEnglish = !StringManager.ForceEnglish;
		
		// Close all popups
		PopupManager.ClearAll();
		
		// Reload scene to reflect changes
		Application.LoadLevel(Application.loadedLevelName);
		Refresh();
	}
}
