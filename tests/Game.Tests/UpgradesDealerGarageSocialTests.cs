/*
 * Buys and refuses upgrades and cars with cash, checks what a restart keeps, switches the raced
 * car in the garage, and takes the social pane's follow reward, each through typed runs on a saved
 * game.
 */
using UnityEngine;
using Xunit;

public class UpgradesDealerGarageSocialTests : EngineTest
{
	[Fact]
	public void AnEngineUpgradeIsBoughtWithCashKeptAfterARestartAndRefusedForWantOfCash()
	{
		Game.FinishTutorial();
		// Spending 4100 leaves 900 cash, enough for one 400 engine step but not the next at 800.
		PlayerData.TrySpendingCash(4100);
		SaveManager.Instance.ForceSave();
		string folder = Application.persistentDataPath;
		string[] screens = PanesTests.Screens(Game.Run(folder, Game.ToMainMenu + "tap upgrades\nwait 1\nscreen\ntap Engine\nwait 1\nscreen\ntap Engine\nwait 1\nscreen\n"));
		// A second run on the same folder must show the bought level and rating kept.
		string restarted = Game.Run(folder, Game.ToMainMenu + "tap upgrades\nwait 1\nscreen\n");

		Assert.Contains("cashDisplay: 900", screens[1]);
		Assert.Contains("carRatingDisplay: 120", screens[1]);
		Assert.Contains("display: Engine 0/5: 400 cash", screens[1]);
		// 900 less 400 is 500, and the car's rating goes from 120 to 123.
		Assert.Contains("cashDisplay: 500", screens[2]);
		Assert.Contains("carRatingDisplay: 123", screens[2]);
		Assert.Contains("display: Engine 1/5: 800 cash", screens[2]);
		Assert.Contains("body: You don't have enough cash", screens[3]);
		Assert.Contains("cashDisplay: 500", screens[3]);
		Assert.Contains("display: Engine 1/5: 800 cash", restarted);
		Assert.Contains("carRatingDisplay: 123", restarted);
	}

	[Fact]
	public void ASlotAtItsTopLevelIsNotBought()
	{
		// The saved game's engine is already at 5/5, so the tap buys nothing: cash stays 5,000 and
		// no popup opens.
		string shown = Game.Run(PanesTests.SaveTutorialDone(), Game.ToMainMenu + "tap upgrades\nwait 1\ntap Engine\nwait 1\nscreen\n");

		Assert.Contains("display: Engine 5/5\n", shown);
		Assert.Contains("cashDisplay: 5,000", shown);
		Assert.DoesNotContain("CharacterPopup", shown);
	}

	[Fact]
	public void ASecondCarOfItsTierIsBoughtAtTheDealerAndADearerOneRefused()
	{
		Game.FinishTutorial();
		RaceTier tier = RaceManager.Instance.GetTierData(1);
		while (tier.bossRaceGroup.CanRace())
			Game.Complete(tier.bossRaceGroup.GetCurrentRace(), true);
		Race.current = null;
		// From 5,000 cash to 25,000: short of Viper X at 45,000, and 13,000 left after Comet RS at
		// 12,000.
		PlayerData.AddReward(new Reward(20000, 0, 0));
		SaveManager.Instance.ForceSave();
		string[] screens = PanesTests.Screens(Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap dealer\nwait 1\ntap Tier 2\ntap buy\nwait 1\nscreen\n"
			+ "tap popup_no_thanks\nwait 1\ntap Tier 1\ntap Kestrel\nwait 1\nscreen\ntap buy\nwait 1\nscreen\n"));

		Assert.Contains("nameDisplay: Viper X\n    ratingDisplay: 260\n    priceDisplay: 45,000 cash", screens[1]);
		Assert.Contains("body: You don't have enough cash", screens[1]);
		Assert.Contains("cashDisplay: 25,000", screens[1]);
		Assert.DoesNotContain("display: Falcon GT", screens[2]);
		Assert.Contains("nameDisplay: Comet RS\n    ratingDisplay: 150\n    priceDisplay: 12,000 cash", screens[2]);
		Assert.Contains("cashDisplay: 13,000", screens[3]);
		Assert.Contains("carNameDisplay: Comet RS", screens[3]);
		Assert.Contains("GaragePane", screens[3]);
	}

	[Fact]
	public void ACarAboveTheUnlockedTierCannotBeBought()
	{
		Game.FinishTutorial();
		PlayerData.AddReward(new Reward(50000, 0, 0));
		SaveManager.Instance.ForceSave();
		// Buy is not on screen for the locked tier, so the 55,000 cash stays untouched.
		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap dealer\nwait 1\ntap Tier 2\ntap buy\nwait 1\nscreen\n");

		Assert.Contains("lockedMark: Locked", shown);
		Assert.Contains("nothing named buy on screen", shown);
		Assert.Contains("cashDisplay: 55,000", shown);
	}

	[Fact]
	public void TheCarChosenInTheGarageIsTheOneRaced()
	{
		Game.FinishTutorial();
		CarManager.Instance.BuyCar("2", true, 4, false);
		SaveManager.Instance.ForceSave();
		// Comet RS is picked again after looking at Falcon GT, so the race must show the last car
		// chosen.
		string[] screens = PanesTests.Screens(Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap garage\nwait 1\ntap Comet RS\nwait 1\nscreen\n"
			+ "tap Falcon GT\nwait 1\nscreen\ntap Comet RS\nwait 1\nback\nwait 1\ntap play\nwait 2\ntap RaceInfluence_1\nwait 1\ntap race\n"
			+ Game.Drive + "tap skip\nscreen\n"));

		Assert.Contains("carNameDisplay: Comet RS\n  carRatingDisplay: 150", screens[1]);
		Assert.Contains("carNameDisplay: Falcon GT\n  carRatingDisplay: 120", screens[2]);
		Assert.Contains("playerNameDisplay: Player\n        carNameDisplay: Comet RS", screens[3]);
	}

	[Fact]
	public void TheSocialRewardsPaneIsSeenAndGivesTheFollowRewardOnce()
	{
		// Following fills fuel from 5/10 to 10/10 and removes the follow reward; after back the
		// new-rewards notice is gone.
		string[] screens = PanesTests.Screens(Game.Run(PanesTests.SaveTutorialDone(), Game.ToMainMenu + "wait 1\nscreen\ntap social\nwait 1\nscreen\n"
			+ "tap follow\nwait 1\nscreen\nback\nwait 2\nscreen\n"));

		Assert.Contains("notifIcon: New social rewards", screens[1]);
		Assert.Contains("followReward: Follow us: a full tank\n    tweetReward", screens[2]);
		Assert.Contains("fuelDisplay: 5/10", screens[2]);
		Assert.Contains("fuelDisplay: 10/10", screens[3]);
		Assert.DoesNotContain("    followReward", screens[3]);
		Assert.DoesNotContain("notifIcon", screens[4]);
	}
}
