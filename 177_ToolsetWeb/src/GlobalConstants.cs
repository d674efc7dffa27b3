/*
 * Holds a cutoff date fixed at the latest value DateTime can represent.
 */
using System;

internal static class GlobalConstants
{
	public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
