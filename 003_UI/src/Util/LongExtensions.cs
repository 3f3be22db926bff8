/*
 * Clamps and interpolates long values.
 */
using System;

namespace Util {
	public static class LongExtensions {
		/// <summary>
		/// Restricts a long value to lie within the specified range.
		/// </summary>
		/// <returns>The clamped value.</returns>
		/// <param name="value">The value to clamp.</param>
		/// <param name="min">The minimum value. If value is less than min, min will be returned.</param>
		/// <param name="max">The maximum value. If value is greater than max, max will be returned.</param>
		public static long Clamp(this long value, long min, long max) {
			// When min exceeds max, min wins, so Clamp(5, 10, 3) gives 10.
			return Math.Max(Math.Min(value, max), min);
		}

		/// <summary>
		/// Linearly interpolates between the current instance and the another value.
		/// </summary>
		/// <param name="from">The base value to interpolate from.</param>
		/// <param name="to">The value to interpolate towards.</param>
		/// <param name="amount">
		/// The value between zero and one that represents the amount of the second operand used in the interpolation. 
		/// Values outside of this range are clamped to be between 0 an 1 inclusive.
		/// </param>
		/// <returns>The interpolated value.</returns>
		public static long Lerp(this long from, long to, double amount) {
			// Clamping keeps the result between from and to.
			amount = Math.Max(Math.Min(amount, 1.0), 0.0);
			// Math.Round sends halves to the even neighbour: from 10 to 20 at 0.25 adds 2.5, which
			// rounds to 2 and gives 12.
			return from + (long)Math.Round((to - from) * amount);
		}
	}
}
