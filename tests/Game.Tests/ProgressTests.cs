using System.Text.RegularExpressions;
using Xunit;

public class ProgressTests : EngineTest
{
	public ProgressTests()
	{
		Global.Init();
	}

	[Fact]
	public void ADailyRaceIsRacedOncePerDayAndTheNextOpensAfterItsCooldown()
	{
		DailyManager daily = DailyManager.Instance;
		DailyRaceData first = daily.GetCurrentRace();
		Assert.True(daily.CanRace());

		Game.Complete(first, true);
		Game.Complete(first, true);

		Assert.False(daily.CanRace());
		Assert.True(daily.CooldownSeconds > 0);
		Assert.Equal(0, daily.ClearedDay);
		string save = SaveManager.Instance.GetString("DailyManager");
		SaveManager.Instance.SetString("DailyManager", Regex.Replace(save, "next=\\d+", "next=0"));
		DailyManager.Load();
		Assert.True(DailyManager.Instance.CanRace());
		Assert.Equal(first.day + 1, DailyManager.Instance.GetCurrentRace().day);
	}

	[Fact]
	public void AStarterPackIsAssignedAndLaterChanged()
	{
		PromotionManager.Instance.GetNewStarterPack(true, false);
		string first = PromotionManager.Instance.currentStarterPackId;
		Assert.NotNull(first);

		foreach (BossRaceData boss in RaceManager.Instance.GetTierData(1).bossRaceGroup.races)
			RaceManager.Instance.RaceCompleted(boss, true);
		ProfileData.AddCarCashSpent(1000000);
		PromotionManager.Load();

		Assert.NotEqual(first, PromotionManager.Instance.currentStarterPackId);
		Assert.True(PromotionManager.Instance.HasNewStarterPackPending());
	}

	[Fact]
	public void TheTutorialRestrictsTheMenuButtonsItNamesUntilItIsDone()
	{
		string newPlayer = Game.Run(Game.NewSaveFolder(), Game.ToMainMenu + "tap options\nwait 1\nscreen\n");
		Assert.Contains("\n  MainPane\n", newPlayer);
		Assert.DoesNotContain("OptionsPane", newPlayer);

		TutorialManager tutorial = TutorialManager.Instance;
		RaceTier tier = RaceManager.Instance.GetTierData(1);
		Assert.True(tutorial.IsActionRestricted("dealer"));
		Assert.False(tutorial.IsActionRestricted(""));

		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), true);
		Assert.Equal(TutorialStep.InitialOpponentRace, tutorial.Step);
		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), false);
		Assert.Equal(TutorialStep.InitialOpponentRaceLost, tutorial.Step);
		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), true);
		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), true);
		Game.Complete(tier.influenceRaceGroup.GetCurrentRace(), true);
		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), true);
		Assert.Equal(TutorialStep.BossRace, tutorial.Step);
		Assert.True(tutorial.IsActionRestricted("customize"));
		Game.Complete(tier.bossRaceGroup.GetCurrentRace(), true);

		Assert.True(tutorial.IsDone());
		Assert.False(tutorial.IsActionRestricted("dealer"));
	}

	[Fact]
	public void AnAchievementCountedInTheProfileIsSavedAndLeftUnreportedWhileSignedOut()
	{
		ProfileData.AddCash((int)(999999 - ProfileData.TotalCash));
		Assert.False(AchievementManager.Instance.achievements[AchievID.Millionare].unlocked);

		ProfileData.AddCash(1);
		AchievementManager.Load();

		AchievementManager.Achievement millionaire = AchievementManager.Instance.achievements[AchievID.Millionare];
		Assert.True(millionaire.unlocked);
		Assert.False(millionaire.reportedToServices);
	}

	[Fact]
	public void FollowingOnTwitterGivesItsFuelOnce()
	{
		const string raceAndQuit = "tap play\nwait 2\ntap race\nwait 3\nback\nwait 1\ntap quit\nwait 3\nback\nwait 1\n";
		const string follow = "tap fuel\nwait 1\ntap freefuel\nwait 1\ntap follow\nwait 1\nscreen\nback\nwait 1\nback\nwait 1\n";

		string[] screens = Regex.Split(Game.Run(Game.NewSaveFolder(), Game.ToMainMenu + raceAndQuit + follow + raceAndQuit + follow),
			"(?m)^InfoBar\n");

		Assert.Contains("fuelDisplay: 10/10", screens[1]);
		Assert.Contains("fuelDisplay: 8/10", screens[2]);
		Assert.Contains("\n  MechanicPane\n", screens[2]);
	}
}
