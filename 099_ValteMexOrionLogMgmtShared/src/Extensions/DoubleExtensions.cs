/*
 * Tests whether a double lies strictly within 0.001 of zero, so exactly 0.001 or -0.001 does not
 * count.
 */
using ValteMex.Orion.LogMgmt.Shared.Extensions;
using System;

namespace ValteMex.Orion.LogMgmt.Shared.Extensions
{
	public static class DoubleExtensions
	{
		public static readonly double Precision = 0.001d;

		public static bool IsCloseToZero(this double value) => Math.Abs(value) < Precision;
	}
}
