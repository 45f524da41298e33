/*
 * Adds helpers for List<T>: set-like adding, counting by Equals, and a subset test. There is also
 * a Contains that walks an IEnumerator and can rewind it. EnumerableEnumerator wraps one
 * enumerator so it can be used in foreach.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public static class ListExtensions
{
	public static bool AddUnique<T>(this List<T> list, T item)
	{
		if (list.Contains(item))
		{
			return false;
		}
		list.Add(item);
		return true;
	}

	public static int CountItems<T>( this List<T> list, T item)
	{
		int count = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].Equals(item))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Each entry of items is counted by its own Contains check; an empty items list gives true.
	/// </summary>
	public static bool ContainsAll<T>( this List<T> list, List<T> items)
	{
		int count = 0;
		for (int i = 0; i < items.Count; ++i)
		{
			if (list.Contains(items[i]))
			{
				count++;
			}
		}
		return count == items.Count;
	}

	//=================================================================
	// Note this clobbers the enumerator :( -- or, returns it to 0
	// More expensive than the typical one extension
	public static bool Contains<T>( this IEnumerator<T> enumerator, T item, bool reset)
	{
		if (reset)
		{
			enumerator.Reset();
		}
		// Without reset, the search starts at the current position and leaves the enumerator just
		// past the match or at the end.
		while(enumerator.MoveNext())
		{
			if (enumerator.Current.Equals(item))
			{
				if (reset)
				{
					enumerator.Reset();
				}
				return true;
			}
		}
		if (reset)
		{
			enumerator.Reset();
		}
		return false;
	}
}



//=================================================================
// re-castable enumerator - not entirely thread safe, but shareable
public class EnumerableEnumerator<T> : IEnumerable<T>
{
	IEnumerator<T> collection;

	public EnumerableEnumerator(IEnumerator<T> collection)
	{
		this.collection = collection;
	}

	/// <summary>
	/// Every call returns the same instance, so a second foreach continues where the first stopped
	/// unless reset() is called first.
	/// </summary>
	public IEnumerator<T> GetEnumerator()
	{
		return collection;
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public void reset()
	{
		collection.Reset();
	}
}
