/// <summary>
/// Race data whose Variant always returns RaceVariant.Tutorial; all else is inherited from
/// RaceData.
/// </summary>
public class TutorialRaceData : RaceData {
	public TutorialRaceData() {
	}

	public override RaceVariant Variant {
		get { return RaceVariant.Tutorial; }
	}
}
