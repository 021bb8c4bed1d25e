/*
 * Each test sets up state, saves it, and drives the game with a scripted command string. It then
 * splits the output into screens and checks what each screen shows. Splitting on "^InfoBar" drops
 * that header line, and element 0 holds whatever comes before the first dump.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
	[Fact]
	public void APopupButtonRunsItsActionAndTheFreeRefillComesOnce()
	{
		// The tank is emptied and saved before the run, so the main menu opens on 0/10 fuel.
		Game.FinishTutorial();
		PlayerData.TryUsingFuel(PlayerData.Fuel);
		SaveManager.Instance.ForceSave();

		// first[1] is the screen before the popup's button is tapped, and first[2] is the screen
		// after it.
		string[] first = Regex.Split(Game.Run(Application.persistentDataPath, Game.ToMainMenu + "screen\ntap popup_ok\nwait 1\nscreen\n"), "(?m)^InfoBar\n");
		// Reset and Init reload the game from the save, so the refill from the first run is in
		// place before the tank is emptied again.
		EngineLoop.Reset();
		Global.Init();
		PlayerData.TryUsingFuel(PlayerData.Fuel);
		SaveManager.Instance.ForceSave();
		// No cloud snapshot of the first run to weigh against this edit, made within the same second.
		System.IO.File.Delete(System.IO.Path.Combine(Application.persistentDataPath, "PlayGames.json"));
		string second = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "screen\n");

		// The popup shows on the empty tank, and tapping popup_ok fills the tank to 10/10 and
		// closes the popup.
		Assert.Contains("fuelDisplay: 0/10", first[1]);
		Assert.Contains("body: Your tank is empty. This time the fuel is on us!", first[1]);
		Assert.Contains("fuelDisplay: 10/10", first[2]);
		Assert.DoesNotContain("popup_ok", first[2]);
		// A second empty tank gets no popup and no refill, so the free refill is offered once.
		Assert.Contains("fuelDisplay: 0/10", second);
		Assert.DoesNotContain("This time the fuel is on us!", second);
	}

	/// <summary>
	/// Two level-ups at once stack two popups that share popup_ok: each tap reaches the front one.
	/// </summary>
	[Fact]
	public void TwoStackedPopupsCloseWithTwoTaps()
	{
		Game.FinishTutorial();
		PlayerData.AddReward(new Reward(0, 0, 250));
		CarManager.Instance.CurrentPlayerCar.decalPromptCounter = 4;
		CarManager.Instance.Save();
		SaveManager.Instance.ForceSave();

		string[] screens = Regex.Split(Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap play\nwait 2\n" + StoreTests.LostRace
			+ "screen\ntap popup_ok\nwait 1\ntap popup_ok\nwait 1\nscreen\n"), "(?m)^InfoBar\n");

		// Both level-up popups are in the screen before either tap, and after two taps on popup_ok
		// neither is left.
		Assert.Equal(2, Regex.Matches(screens[1], "body: You reached a new level").Count);
		Assert.DoesNotContain("CharacterPopup", screens[2]);
	}

	/// <summary>
	/// A window takes the taps meant for what is behind it, and the back key before its pane, also one
	/// that opened with the pane (the notification prompt, on an empty tank once the free refill is used).
	/// </summary>
	[Fact]
	public void AnOpenWindowTakesTheTapsAndTheBackKeyBeforeThePaneUnderIt()
	{
		Game.FinishTutorial();
		PlayerData.TryUsingFuel(PlayerData.Fuel);
		PromotionManager.Instance.MarkFreeFuelUsed();
		SaveManager.Instance.ForceSave();

		// The five screens are taken after tap dealer, back, the tap on back under the credits
		// window, the back key, and a last back key.
		string[] screens = PanesTests.Screens(Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap dealer\nwait 1\nscreen\nback\nwait 1\n"
			+ "screen\ntap options\nwait 1\ntap credits\nwait 1\ntap back\nwait 1\nscreen\nback\nwait 1\nscreen\nback\nwait 1\nscreen\n"));

		Assert.Contains("\n  MainPane\n", screens[1]);
		Assert.Contains("\nNotificationPromptWindow\n", screens[1]);
		// The back key closes the prompt window and leaves MainPane in place.
		Assert.Contains("\n  MainPane\n", screens[2]);
		Assert.DoesNotContain("NotificationPromptWindow", screens[2]);
		// The tap on back reached the window and not the pane, so the credits are still open.
		Assert.Contains("\nCreditsWindow\n", screens[3]);
		Assert.Contains("\n  OptionsPane\n", screens[4]);
		Assert.DoesNotContain("CreditsWindow", screens[4]);
		Assert.Contains("\n  MainPane\n", screens[5]);
	}

	[Fact]
	public void EachPaneOpensFromTheMainMenuAndBackReturns()
	{
		Game.FinishTutorial();
		// The two arrays are read in step: the button at index i opens the pane at index i.
		string[] buttons = { "play", "fuel", "customize", "cash", "daily", "profile", "options", "dealer" };
		string[] panes = { "MapPane", "MechanicPane", "CustomizePane", "ShopPane", "DailyPane", "ProfilePane", "OptionsPane", "DealerPane" };
		string commands = Game.ToMainMenu;
		foreach (string button in buttons)
			commands += "tap " + button + "\nwait 1\nscreen\nback\nwait 1\n";

		string[] screens = Regex.Split(Game.Run(Application.persistentDataPath, commands + "screen\n"), "(?m)^InfoBar\n");

		// There is one screen per button, plus element 0 before the first dump and the final
		// screen after the last back: 8 + 2 = 10.
		Assert.Equal(buttons.Length + 2, screens.Length);
		for (int i = 0; i < panes.Length; i++)
			Assert.Contains("\n  " + panes[i] + "\n", screens[i + 1]);
		Assert.Contains("\n  MainPane\n", screens[screens.Length - 1]);
		Assert.DoesNotContain("Exception", string.Concat(screens));
	}

	[Fact]
	public void DraggingTheColourPickerPaintsTheCarAndThePaintIsKept()
	{
		Game.FinishTutorial();
		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap customize\nwait 2\ndrag colors -250 0.5\nwait 2\nback\nwait 1\n");
		// Reloading from the save shows that the paint was kept and not only displayed.
		EngineLoop.Reset();
		Global.Init();

		PlayerCar car = CarManager.Instance.CurrentPlayerCar;
		// The drag lands on the car's second colour id, index 1.
		Assert.Equal(car.Data.colorIds[1], car.currentColorId);
		Assert.DoesNotContain("Exception", shown);
	}
}

/// <summary>
/// Runs on a new save folder without the EngineTest base, from the loader through the privacy
/// policy to the menu.
/// </summary>
public class StartToMenuTests
{
	[Fact]
	public void TheLoaderAdvancesThePolicyIsAcceptedAndTheMenuShowsThePlayer()
	{
		// The lookahead keeps each "Loader" or "InfoBar" header in its own piece. Four screens
		// follow element 0: at start, after 0.2 s, after tapping play, and after accepting.
		string[] screens = Regex.Split(Game.Run(Game.NewSaveFolder(),
			"screen\nwait 0.2\nscreen\ntap play\nwait 1\nscreen\ntap accept\nwait 8\nscreen\n"), "(?m)^(?=Loader\n|InfoBar\n)");

		Assert.Contains("percentDisplay: 10%", screens[1]);
		Assert.Contains("percentDisplay: 60%", screens[2]);
		// The wait label's text changes between the 10% and 60% dumps.
		Assert.NotEqual(Regex.Match(screens[1], "waitLabel: .*").Value, Regex.Match(screens[2], "waitLabel: .*").Value);
		Assert.Contains("accept: Accept", screens[2]);
		// Tapping play while the policy is up does not open the map.
		Assert.DoesNotContain("MapPane", string.Concat(screens));
		Assert.DoesNotContain("privacyPolicy", screens[screens.Length - 1]);
		Assert.Contains("cashDisplay: 5,000", screens[screens.Length - 1]);
		Assert.Contains("fuelDisplay: 10/10", screens[screens.Length - 1]);
		Assert.Contains("carNameDisplay: Falcon GT", screens[screens.Length - 1]);
	}
}
