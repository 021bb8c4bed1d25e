using UnityEngine;
using System;

/// <summary>
/// Roller that snaps to whole pages; page 0 sits at end and each next page is pageWidth further
/// toward start.
/// </summary>
public class PagedHorizontalRoller : HorizontalRoller
{
	Vector2 initialTouchPoint;
	int pressedPageIndex;

	public int currentPageIndex;

	public float pageWidth;

	public int pageCount;

	public float changePageThreshold;

	private Action<int> onPageChange;

	public void SetOnPageChange(Action<int> onPageChange)
	{
		this.onPageChange = onPageChange;
	}

	public void SetCurrentElement(int element)
	{
		currentPageIndex = element;
	}

	public override void Pressed(Vector2 touchPoint)
	{
		base.Pressed (touchPoint);
		initialTouchPoint = touchPoint;
		pressedPageIndex = currentPageIndex;
	}

	public override void Dragged(Vector2 touchPoint)
	{
		if (reverse)
		{
			speed -= (touchPoint.x - lastTouchPoint.x) * normalizeFactor;
		}
		else
		{
			speed += (touchPoint.x - lastTouchPoint.x) * normalizeFactor;
		}

		// Converts the pixel delta to world units, e.g. 100 px on a 1000 px wide screen with
		// camScale 5 moves 1.0.
		currentCoord += (touchPoint.x - lastTouchPoint.x) * 2 * camScale / Screen.width;

		// Dragging past the threshold changes the page mid-drag, so the snap target follows the
		// finger: toward end is the page before, toward start the page after.
		if (currentCoord > GetCurrentElementPosition() + changePageThreshold)
		{
			PageChanged(-1);
		}
		
		if (currentCoord < GetCurrentElementPosition() - changePageThreshold)
		{
			PageChanged(1);
		}
		
		lastTouchPoint = touchPoint;
	}

	public override void Released()
	{
		base.Released();

		// On release the whole swipe, in world units as in Dragged, is compared with
		// changePageThreshold, unless the drag has already changed the page.
		var diff = lastTouchPoint - initialTouchPoint;

		if (Mathf.Abs (diff.x * normalizeFactor) > changePageThreshold && currentPageIndex == pressedPageIndex)
		{
			// A rightward swipe (positive x) goes back a page, a leftward one forward.
			PageChanged(diff.x > 0 ? -1 : 1);
		}
	}

	void Update()
	{
		// While held, the position is clamped to [start, end]; once released it eases 20% of the
		// gap per frame (times speedFactor) toward the current page.
		if (isHeld) 
		{
			if (currentCoord > end)
			{
				currentCoord = end;
				speed = 0;
			}
			else if (currentCoord < start)
			{
				currentCoord = start;
				speed = 0;
			}
		}
		else
		{
			currentCoord = Mathf.Lerp(currentCoord, GetCurrentElementPosition(), .2f * speedFactor);
		}

		ApplyMove();
	}

	void PageChanged(int change)
	{
		// Out-of-range changes clamp the index and do not fire onPageChange.
		if (currentPageIndex + change < 0)
		{
			currentPageIndex = 0;
		}
		else if (currentPageIndex + change >= pageCount)
		{
			currentPageIndex = pageCount - 1;
		}
		else 
		{
			currentPageIndex += change;

			if (onPageChange != null)
			{
				// The callback receives a 1-based page number, e.g. index 2 is reported as 3.
				onPageChange(currentPageIndex + 1);
			}
		}
	}

	public void ForceCurrentElementIndex(int elementIndex)
	{
		currentPageIndex = elementIndex;
	}

	float GetCurrentElementPosition()
	{
		return end - pageWidth * currentPageIndex;
	}
}
