/*
 * Double helpers for range clamping and an exact-zero test.
 */
using System;

namespace STExtensions
{
	public static class DoubleExtensions
	{
		public static double Clamp(this double value, double min, double max)
		{
			if (value < min) { return min; }
			if (value > max) { return max; }
			return value;
		}

		public static bool IsZero(this double value)
		{
			// double.Epsilon is the smallest positive double, so only 0 and -0 count as zero.
			return Math.Abs(value) < double.Epsilon;
		}
	}
}
