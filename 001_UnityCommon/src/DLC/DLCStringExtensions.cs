/*
 * Folds each UTF-16 char into a fixed 64-bit seed times 31, wrapping on overflow; a null string
 * throws.
 */
using UnityEngine;

namespace DLC
{
    public static class DLCStringExtensions
    {
		public static long Hash64(this string s) {
			long hash = 1125899906842597L;
			long prime = 31;

			int count = s.Length;
			for (int i = 0; i < count; ++i) {
				hash = unchecked(prime * hash + (int)s[i]);
			}

			return hash;
		}
    }
}
