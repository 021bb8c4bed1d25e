/*
 * Map item for a zone race group that rates the player's current car with one to three centred
 * stars. Refresh gives one star if the car's tier is below the group's, and three if the Pro race
 * is not Impossible at the car's simulated time. It gives two if only the Amateur race is
 * possible, and one otherwise.
 */
using Path = System.IO.Path;
using UnityEngine;


public class StreetRaceMapItem : RaceMapItem
{

	public GameObject[] stars;
	private ZoneRaceGroup raceGroup;
	private float elemWidth = 20f;
	
	private const string PrefabPath = "Prefabs/MapItems/StreetRaceMapItem";
	
	public static StreetRaceMapItem Create()
	{
		return CreationHelper.Spawn<StreetRaceMapItem>(StreetRaceMapItem.PrefabPath, Vector3.zero);
	}

	public override void Setup <T>(RaceGroup <T> raceGroup) 
	{
		base.Setup(raceGroup);

		// Kept for Refresh, which reads its tier and its Pro and Amateur races.
		this.raceGroup = raceGroup as ZoneRaceGroup;
	}

	public override void Refresh()
	{
		base.Refresh();
		
		PlayerCar car = CarManager.Instance.CurrentPlayerCar;

		if (car.Data.tier < raceGroup.Tier) {
			SetStars(1);
			return;
		}

		int time = car.GetSimQuarterTime();
		RaceData race = raceGroup.GetRace(ZoneRaceData.Rank.Pro);
		RaceDifficulty diff = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, time);

		if (diff == RaceDifficulty.Impossible) {
			race = raceGroup.GetRace(ZoneRaceData.Rank.Amateur);
			diff = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, time);
			
			if (diff == RaceDifficulty.Impossible) {
				SetStars(1);
			}
			else {
				SetStars(2);
			}
		}
		else {
			SetStars(3);
		}
	}

	private void SetStars(int count)
	{
		// For example, with 3 stars and width 20 the offset is -20, placing stars at -20, 0 and
		// 20; one star sits at 0. Count must not exceed stars.Length.
		float offset = -elemWidth * Mathf.Max(count - 1, 0) / 2;

		for (int i = 0; i < count; i++) {
			this.stars[i].SetActive(true);
			this.stars[i].transform.SetLocalPositionX(offset + i * elemWidth);
		}

		for (int i = count; i < this.stars.Length; i++) {
			this.stars[i].SetActive(false);
		}
	}

}
