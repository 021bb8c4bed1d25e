/// <summary>
/// A map button that picks the street race at its rank; the scene points it at itself.
/// </summary>
public class ZoneRankButton : MenuButton
{
	public ZoneRaceData.Rank rank;
	public MapPane mapPane;

	void ChooseAction()
	{
		mapPane.ForceSelect(MapItem.Type.RaceZone);
		mapPane.ZoneRankChosen(rank);
	}
}
