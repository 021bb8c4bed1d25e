/*
 * A List with stack operations, where the top is the last element. Pop and Peek return default(T)
 * on an empty list instead of throwing, so for int an empty pop looks the same as a stored 0.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PseudoStack<T> : List<T>
{
	public T Pop()
	{
		if (this.Count > 0)
		{
			T value = this[this.Count - 1];
			this.RemoveAt(this.Count - 1);
			return value;
		}
		
		return default(T);
	}

	public T Pop(int index)
	{
		// An index past the end returns default; a negative index passes this check and then
		// throws from the list.
		if (this.Count > index)
		{
			T value = this[index];
			this.RemoveAt(index);
			return value;
		}

		return default(T);
	}
	
	public void Push(T element)
	{
		this.Add(element);
	}
	
	public T Peek()
	{
		if (this.Count <= 0)
			return default(T);
		
		return this[this.Count - 1];
	}

	public bool RemoveFromEnd(T item)
	{
		bool returnValue = false;
		// Searches from the top down and removes only the nearest match; with 1,2,…,7,1,
		// RemoveFromEnd(1) removes the last 1.
		for (int i = this.Count - 1;i >= 0 && !returnValue;i--)
		{
			if (Compare(this[i], item))
			{
				this.RemoveAt(i);
				returnValue = true;
			}
		}
		return returnValue;
	}
	
	public bool Compare(T x, T y)
	{
		return EqualityComparer<T>.Default.Equals(x, y);
	}
}
