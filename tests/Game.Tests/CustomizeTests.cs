/*
 * Runs the game in its own process from a post-tutorial save with 100 cash through the customize
 * screen, then checks the decal kept, the 5 premium spent, the refused purchase and a main menu
 * left without its showcase.
 */
using UnityEngine;
using Xunit;

public class CustomizeTests : EngineTest
{
	[Fact]
	public void ADecalPutOnIsPaidForAndSavedAndOneTooDearIsRefusedAndLeavingPutsTheShowcaseAway()
	{
		string folder = PanesTests.SaveTutorialDone();
		PlayerData.TrySpendingCash(PlayerData.Cash - 100);
		int premium = PlayerData.PremiumCurrency;
		// The run is a new process that sees only the save, so the lowered cash must be written
		// before it starts.
		SaveManager.Instance.ForceSave();
		string shown = Game.Run(folder, Game.ToMainMenu + "tap customize\nwait 2\ntap decal2\ntap decal3\ntap apply\nwait 1\n"
			+ "tap decal2\ntap apply\nwait 1\nscreen\ntap popup_no_thanks\nwait 1\nback\nwait 2\nscreen\n");
		EngineLoop.Reset();
		Global.Init();

		PlayerCar car = CarManager.Instance.CurrentPlayerCar;
		Assert.Equal("3", car.currentDecalId);
		Assert.Equal(3, car.currentDecalColorId);
		Assert.Equal(premium - 5, PlayerData.PremiumCurrency);
		Assert.Equal(100, PlayerData.Cash);
		Assert.Contains("You don't have enough cash", shown);
		// Only the last screen dump, taken after backing out, is checked for the main pane.
		string mainMenu = shown.Substring(shown.LastIndexOf("InfoBar\n"));
		Assert.Contains("\n  MainPane\n", mainMenu);
		Assert.DoesNotContain("mainShowcase", mainMenu);
		Assert.DoesNotContain("Exception", shown);
	}
}
