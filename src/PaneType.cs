/// <summary>
/// Names the menu panes; MenuControl.ShowPane takes one to switch screens.
/// </summary>
public enum PaneType
{
	Main,
	Map,
	Mechanic,
	Customize,
	Shop,
	Daily,
	Profile,
	Options,
	CarShop,
	BossCar,
	Results,
	Garage,
	Upgrades,
	SocialRewards
}
