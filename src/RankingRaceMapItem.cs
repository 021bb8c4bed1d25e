/*
 * Map item spawned from a prefab; for influence race groups it shows a position ordinal counted
 * down from the group's maximum step.
 */
using Path = System.IO.Path;
using UnityEngine;

public class RankingRaceMapItem : RaceMapItem
{

	public TextMesh positionDisplay;


	private const string PrefabPath = "Prefabs/MapItems/RankingRaceMapItem";

	public static RankingRaceMapItem Create()
	{
		return CreationHelper.Spawn<RankingRaceMapItem>(RankingRaceMapItem.PrefabPath, Vector3.zero);
	}

	public override void Setup <T>(RaceGroup <T> raceGroup) 
	{
		base.Setup(raceGroup);

		if (raceGroup is InfluenceRaceGroup) {
			InfluenceRaceGroup influenceGroup = raceGroup as InfluenceRaceGroup;
			// For example, MaxStep 10 and CurrentStep 10 pass 1, while CurrentStep 1 passes 10;
			// other group types leave the text untouched.
			this.positionDisplay.text = FormatHelper.IntToOrdinal(influenceGroup.MaxStep - influenceGroup.CurrentStep + 1);
		}


	}
}
