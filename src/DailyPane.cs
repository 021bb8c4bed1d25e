/*
 * Shows the daily races as a horizontal scroll list with one item per race, builds that list once,
 * and tracks the selected day. WillShow scrolls to the cleared day and selects the day after it.
 * Refresh updates every item's completion and then the status. The status shows either a cooldown
 * display or the race button, and it moves the race button group and the glow onto the progress
 * day's item. During a cooldown, Refresh is called again after the remaining seconds.
 * SetForAnimation arms a one-time busted animation for the next status refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyPane : Pane 
{
	public HorizontalScrollList scrollList;
	string currentItemId;
	int currentDay;
	public DailyRaceCooldownDisplay raceCooldownDisplay;
	public RaceButton raceButton;
	bool listCreated;
	public List<DailyListItem> dailyItems;
	public Transform glow;
	public Transform raceButtonGroup;

	bool animateBusted;

	protected override void WillShow ()
	{
		base.WillShow ();
		
		CreateList();

		// A negative ClearedDay is clamped to 0; with ClearedDay 2, the list jumps to element 2
		// and day 3 is selected.
		int progress = Mathf.Max(DailyManager.Instance.ClearedDay, 0);
		scrollList.ForceCurrentElement(progress, true);
		currentDay = progress + 1;
		currentItemId = currentDay.ToString();
		
		Refresh ();
	}
	
	public void SetForAnimation()
	{
		animateBusted = true;
	}
	
	public void CreateList()
	{
		// only create once
		if (!listCreated)
		{
			var dailyManager = DailyManager.Instance;
			
			scrollList.Init();
			scrollList.Clear();
			
			foreach (var race in dailyManager.races)
			{
				var dailyItem = DailyListItem.CreateDaily();
				// race.day counts from 1, while GetStateForDay takes a 0-based index, so the day-1
				// item gets the state at index 0.
				dailyItem.SetDaily(race, dailyManager.GetStateForDay(race.day - 1));
				dailyItem.SetAction(ButtonPressed);
				dailyItem.SetRoller(scrollList);
				
				dailyItems.Add(dailyItem);
				scrollList.AddElement(dailyItem.transform);
			}
			
			scrollList.RefreshEnd();
			scrollList.MoveBoundsBack();
			scrollList.MoveToEnd();
			
			// After the list is built, scrolling to another element selects its day through
			// ElementChanged.
			scrollList.onElementChange = ElementChanged;
			
			listCreated = true;
		}
	}
	
	void ButtonPressed (ButtonListItem.Type type, string value)
	{
		// Selecting an item scrolls to the element with that itemId; the id must parse as an int,
		// or int.Parse throws.
		scrollList.ForceCurrentElement(t => t.GetComponent<ButtonListItem>().itemId == value, false);
		currentItemId = value;
		currentDay = int.Parse(currentItemId);
		
		RefreshStatus();
	}

	void ElementChanged(ButtonListItem.Type type, string value)
	{
		currentItemId = value;
		currentDay = int.Parse(currentItemId);

		RefreshStatus();
	}

	public override void Refresh()
	{
		RefreshItemsCompletion();
		RefreshStatus();
	}

	void RefreshStatus()
	{
		int secondsRemaining = DailyManager.Instance.CooldownSeconds;
		// This is the index after the cleared day, clamped to the last index; lastDayOK marks the
		// clamped case, e.g. with 7 steps and ClearedDay 6 it becomes 6 with lastDayOK set.
		int dayAtProgress = Mathf.Max(DailyManager.Instance.ClearedDay + 1, 0);
		bool lastDayOK = false;
		
		if (dayAtProgress >= DailyManager.Instance.GetMaxStep())
		{
			dayAtProgress = DailyManager.Instance.GetMaxStep() - 1;
			lastDayOK = true;
		}
		
		if (secondsRemaining > 0)
		{
			raceCooldownDisplay.SetActive(true);
			raceCooldownDisplay.Set(secondsRemaining);
			raceButton.SetActive(false);
			
			// While the cooldown runs, Refresh is re-invoked when it should end; the other branch
			// cancels that pending call.
			this.Reinvoke(Refresh, secondsRemaining);
			
			if (DailyManager.Instance.IsCurrentRaceRepeated())
			{
				raceCooldownDisplay.SetForRepeat();
			}
			else
			{
				raceCooldownDisplay.SetForNext();
			}
		}
		else
		{
			raceCooldownDisplay.SetActive(false);
			raceButton.SetActive(true);
			raceButton.SetEnabled(true);
			
			this.CancelInvoke(Refresh);
		}
		
		// at end
		if (dayAtProgress > 0 && DailyManager.Instance.GetStateForDay(dayAtProgress) == DailyState.Completed)
		{
			if (animateBusted)
			{
				if (lastDayOK)
				{
					dailyItems[dayAtProgress].SetAnimatedBusted();
				}
				else
				{
					dailyItems[dayAtProgress - 1].SetAnimatedBusted();
				}
				
				animateBusted = false;
			}
			
			dayAtProgress++;
		}
		// at the end state, stay where he was
		else if (dayAtProgress > 0 && DailyManager.Instance.GetStateForDay(dayAtProgress - 1) == DailyState.ActiveFailed)
		{
			dayAtProgress--;
		}
		
		// The increment above can pass the last step, so the index is clamped again before
		// indexing dailyItems.
		if (dayAtProgress >= DailyManager.Instance.GetMaxStep())
		{
			dayAtProgress = DailyManager.Instance.GetMaxStep() - 1;
		}
		
		// Before the last day, the race button group takes the place of the progress item's hidden
		// completion slot. On the last day it sits 70 units below the slot, which stays visible.
		// In both cases the glow follows that element.
		if (!lastDayOK)
		{
			var progressItem = dailyItems[dayAtProgress];
			
			raceButtonGroup.parent = progressItem.transform;
			raceButtonGroup.localPosition = progressItem.completionSlot.transform.localPosition;
			
			progressItem.completionSlot.SetActive(false);
			
			glow.SetLocalPositionX(-scrollList.GetElementCoord(dayAtProgress));
		}
		else
		{
			var progressItem = dailyItems[dayAtProgress];
			
			raceButtonGroup.parent = progressItem.transform;
			var raceButtonPos = progressItem.completionSlot.transform.localPosition;
			raceButtonPos.y -= 70;
			raceButtonGroup.localPosition = raceButtonPos;
			
			glow.SetLocalPositionX(-scrollList.GetElementCoord(dayAtProgress));
		}
	}

	void RefreshItemsCompletion()
	{
		var dailyManager = DailyManager.Instance;
		
		for (int i = 0; i < dailyItems.Count; i++)
		{
			// Item i shows the state of day index i, matching the 0-based mapping used when the
			// list was built.
			dailyItems[i].RefreshCompletion(dailyManager.GetStateForDay(i));
		}
	}

	void RaceAction ()
	{
		MenuControl.instance.GoRace(DailyManager.Instance.GetCurrentRace());
	}
}
