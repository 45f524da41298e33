using System;

namespace UnityCommon.PolyManager2D
{
	/// <summary>
	/// Sine and cosine of a full turn in 2048 steps: entry i is for the angle i * 2pi / 2048.
	/// </summary>
	public static class MathHelper
	{
		public static readonly float[] sin_table = new float[2048];
		public static readonly float[] cos_table = new float[2048];

		static MathHelper()
		{
			for (int i = 0; i < 2048; i++)
			{
				sin_table[i] = (float)Math.Sin(i * Math.PI / 1024);
				cos_table[i] = (float)Math.Cos(i * Math.PI / 1024);
			}
		}
	}
}
