using System.Collections.Generic;
using UnityEngine;

namespace UnityCommon.PolyManager2D
{
	/// <summary>
	/// Ids for per-pixel picking: each object drawn in the pick pass gets a nonzero id that its
	/// pick colour encodes; released ids are handed out again.
	/// </summary>
	public static class PickIDGenerator
	{
		private static uint next = 1;
		private static readonly Stack<uint> released = new Stack<uint>();

		public static uint GenerateIDForGameObject(GameObject go)
		{
			return released.Count > 0 ? released.Pop() : next++;
		}

		public static void ReleaseID(uint id)
		{
			released.Push(id);
		}

		/// <summary>
		/// The low 24 bits of the id as red (high byte), green and blue.
		/// </summary>
		public static void renderid_2_color(uint id, out byte r, out byte g, out byte b)
		{
			r = (byte)(id >> 16);
			g = (byte)(id >> 8);
			b = (byte)id;
		}
	}
}
