/*
 * Represents the zone event as a race group with one race per rank, created in Rookie, Amateur,
 * Pro order at a fixed map position. The stored rank selects which of those races GetCurrentRace
 * returns, and GetRace does the same lookup for any rank passed in.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ZoneRaceGroup : RaceGroup<ZoneRaceData>
{
    // the current rank for which we should offer Zone
    private ZoneRaceData.Rank currentRank;

    public ZoneRaceGroup()
    {
        races = new ZoneRaceData[]{
            new ZoneRaceData(ZoneRaceData.Rank.Rookie),
            new ZoneRaceData(ZoneRaceData.Rank.Amateur),
            new ZoneRaceData(ZoneRaceData.Rank.Pro)
        };
        mapPosition = new Vector2(-200f, 200f);
    }
        
    public ZoneRaceData.Rank Rank
    {
        get { return currentRank; }
    }

    public void SetRank(ZoneRaceData.Rank rank)
    {
        currentRank = rank;
    }

    public override ZoneRaceData GetCurrentRace()
    {
        return GetRaceForRank(currentRank);
    }

    public ZoneRaceData GetRace(ZoneRaceData.Rank rank)
    {
        return GetRaceForRank(rank);
    }

    private ZoneRaceData GetRaceForRank(ZoneRaceData.Rank rank)
    {
        // The rank's integer value is used directly as the array index, so the enum's order must
        // match the array order set in the constructor. Negative values are clamped to 0.
        int raceId = Mathf.Clamp((int) rank, 0, races.Length);
        return races[raceId];
    }

    public override string DefaultNameId
    {
        get { return "map_label_zone"; }
    }

    public override string DefaultDescriptionId
    {
        get { return "map_desc_zone"; }
    }
}
