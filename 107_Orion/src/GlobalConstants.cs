/*
 * Holds a single cutoff date set to DateTime.MaxValue, the latest representable value.
 */
using System;

internal static class GlobalConstants
{
	public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
