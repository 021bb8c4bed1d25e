using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of elements, spacing apart, that the finger scrolls; let go, it settles on the nearest
/// element, which becomes the current one. Element 0 sits at end, each next one spacing toward start.
/// </summary>
public class HorizontalScrollList : HorizontalRoller
{
	public float spacing = 200f;
	public List<Transform> elements = new List<Transform>();
	public int currentElement;
	/// <summary>Raised with the type and id of the new current element when it is a list item.</summary>
	public Action<ButtonListItem.Type, string> onElementChange;

	public void Init()
	{
		currentCoord = 0f;
		speed = 0f;
		isHeld = false;
		currentElement = 0;
		ApplyMove();
	}

	/// <summary>
	/// Destroys the elements; the bounds close up at 0.
	/// </summary>
	public void Clear()
	{
		foreach (Transform element in elements)
		{
			if (element)
			{
				Destroy(element.gameObject);
			}
		}

		elements.Clear();
		currentElement = 0;
		start = 0f;
		end = 0f;
	}

	public void AddElement(Transform element)
	{
		element.parent = transform;
		element.localPosition = new Vector3(elements.Count * spacing, 0f, 0f);
		elements.Add(element);
	}

	/// <summary>
	/// Puts end as far past start as the elements reach.
	/// </summary>
	public void RefreshEnd()
	{
		end = start + Mathf.Max(elements.Count - 1, 0) * spacing;
	}

	/// <summary>
	/// Moves both bounds back by their length, so the range ends where it began: the first element,
	/// at the list's origin, shows at end.
	/// </summary>
	public void MoveBoundsBack()
	{
		float length = end - start;
		start -= length;
		end -= length;
	}

	public void MoveToEnd()
	{
		JumpTo(end);
		currentElement = 0;
	}

	/// <summary>
	/// Shows that element at once; the current element stays as it was.
	/// </summary>
	public void FocusElement(int index)
	{
		JumpTo(GetElementCoord(index));
	}

	/// <summary>
	/// Makes that element the current one, which the list then settles on; notify raises
	/// onElementChange.
	/// </summary>
	public void ForceCurrentElement(int index, bool notify)
	{
		currentElement = Mathf.Clamp(index, 0, Mathf.Max(elements.Count - 1, 0));
		if (notify)
		{
			ElementChanged();
		}
	}

	public void ForceCurrentElement(Func<Transform, bool> match, bool notify)
	{
		int index = elements.FindIndex(t => match(t));
		if (index >= 0)
		{
			ForceCurrentElement(index, notify);
		}
	}

	public float GetElementCoord(int index)
	{
		return end - index * spacing;
	}

	public override void Released()
	{
		base.Released();

		int nearest = Mathf.Clamp((int)Math.Round((end - currentCoord) / spacing), 0, Mathf.Max(elements.Count - 1, 0));
		if (nearest != currentElement)
		{
			ForceCurrentElement(nearest, true);
		}
	}

	void Update()
	{
		if (isHeld)
		{
			currentCoord = Mathf.Clamp(currentCoord, start, end);
		}
		else
		{
			currentCoord = Mathf.Lerp(currentCoord, GetElementCoord(currentElement), .2f * speedFactor);
		}

		ApplyMove();
	}

	void JumpTo(float coord)
	{
		currentCoord = coord;
		speed = 0f;
		ApplyMove();
	}

	void ElementChanged()
	{
		if (onElementChange == null || elements.Count == 0)
		{
			return;
		}

		ButtonListItem item = elements[currentElement].GetComponent<ButtonListItem>();
		if (item != null)
		{
			onElementChange(item.type, item.itemId);
		}
	}
}
