using UnityEngine;

/// <summary>
/// Something placed on a tier of the race map, of one kind of race.
/// </summary>
public class MapItem : MonoBehaviour
{
	public enum Type
	{
		RaceZone,
		RaceInfluence,
		RaceBoss,
		RaceModified,
		RaceDaily,
		RaceLimited,
		RaceMaster
	}

	public Type type;
}
