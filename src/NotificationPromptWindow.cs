/// <summary>
/// Asks the player whether the game may notify them when the fuel is full or the next daily race
/// opens. The back key answers no.
/// </summary>
public class NotificationPromptWindow : Window, IEscapeBackable
{
	public StringLabel bodyLabel;

	public void ShowFor(Notifications.Place place)
	{
		bodyLabel.RefreshWithId(place == Notifications.Place.Fuel ? "notif_prompt_fuel" : "notif_prompt_daily");
		Show();
		EscapeButtonHandler.Register(this);
	}

	public override void Hide()
	{
		EscapeButtonHandler.Deregister(this);
		base.Hide();
	}

	void YesAction()
	{
		Options.NotificationsEnabled = true;
		Hide();
	}

	void NoAction()
	{
		Options.NotificationsEnabled = false;
		Hide();
	}

	public void EscapeButtonAction()
	{
		NoAction();
	}
}
