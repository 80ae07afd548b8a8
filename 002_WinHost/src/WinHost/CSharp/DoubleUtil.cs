/*
 * Compares layout values with a tolerance relative to their size, so values that differ only by
 * floating-point rounding count as equal.
 */
using System;

namespace WinHost.CSharp
{
	public static class DoubleUtil
	{
		/// <summary>Smallest x with 1.0 + x != 1.0.</summary>
		internal const double DBL_EPSILON = 2.2204460492503131e-016;

		public static bool AreClose(double value1, double value2)
		{
			// Also covers equal infinities.
			if (value1 == value2)
			{
				return true;
			}
			double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * DBL_EPSILON;
			double delta = value1 - value2;
			return (-eps < delta) && (eps > delta);
		}
	}
}
