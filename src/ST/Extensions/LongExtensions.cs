/*
 * Clamps a long into the inclusive range min to max.
 */
namespace STExtensions
{
	public static class LongExtensions
	{
		public static long Clamp(this long value, long min, long max)
		{
			if (value < min) { return min; }
			if (value > max) { return max; }
			return value;
		}
	}
}
