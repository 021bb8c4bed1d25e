using UnityEngine;

/// <summary>
/// The map's tiers side by side, one page each, tier 1 at the end. Rolling to another page tells the
/// map pane its 1-based tier.
/// </summary>
public class MapTierList : PagedHorizontalRoller
{
	public MapPane mapPane;
	/// <summary>Speed factor of the slow roll that shows a newly unlocked tier.</summary>
	public float slowRollSpeedFactor = .1f;

	float normalSpeedFactor;
	int slowRollTarget;

	public void Init()
	{
		pageCount = RaceManager.Instance.TierCount;
		start = end - pageWidth * (pageCount - 1);
		SetOnPageChange(mapPane.TierChanged);
	}

	public void MoveToEnd()
	{
		currentCoord = end;
		ApplyMove();
	}

	public void SnapToCurrentElement()
	{
		currentCoord = end - pageWidth * currentPageIndex;
		ApplyMove();
	}

	/// <summary>
	/// Eases slowly to the page of that index; after that many seconds it settles there, shows that
	/// tier and tells the map pane the roll is finished.
	/// </summary>
	public void SlowRoll(int elementIndex, float seconds)
	{
		slowRollTarget = elementIndex;
		normalSpeedFactor = speedFactor;
		speedFactor = slowRollSpeedFactor;
		ForceCurrentElementIndex(elementIndex);
		this.Invoke(SlowRollDone, seconds);
	}

	void SlowRollDone()
	{
		speedFactor = normalSpeedFactor;
		SnapToCurrentElement();
		mapPane.TierChanged(slowRollTarget + 1);
		mapPane.SlowRollFinished();
	}
}
