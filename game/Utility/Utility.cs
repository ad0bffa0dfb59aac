using System.Linq;
using UnityEngine;

namespace ElleLia.Utility
{
	public static class VectorExtensions
	{
		/// <summary>
		/// A random whole number from x to y, both included.
		/// </summary>
		public static int GetWithinRange(this Vector2Int p_range) => Random.Range(p_range.x, p_range.y + 1);
	}
}

namespace ElleLia
{
	public static class TextUtility
	{
		public static string RemoveWhitespaces(this string p_text) => new(p_text.Where(x => !char.IsWhiteSpace(x)).ToArray());

		/// <summary>
		/// Keeps letters, digits and spaces.
		/// </summary>
		public static string RemoveSpecialCharacters(this string p_text) => new(p_text.Where(x => char.IsLetterOrDigit(x) || x == ' ').ToArray());
	}
}
