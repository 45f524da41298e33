/*
 * Lets a List<T> take += and -= the way an event does; both operators change the same list and
 * return it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventHandlerHelper<T> : List<T>
{

	public static EventHandlerHelper<T> operator +(EventHandlerHelper<T> list, T t)
	{
		list.Add(t);
		return list;
	}

	public static EventHandlerHelper<T> operator -(EventHandlerHelper<T> list, T t)
	{
		list.Remove(t);
		return list;
	}
}
