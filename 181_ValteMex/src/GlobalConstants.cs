/*
 * Holds a cutoff date set to the largest DateTime value, so no later date exists.
 */
using System;

internal static class GlobalConstants
{
	public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
