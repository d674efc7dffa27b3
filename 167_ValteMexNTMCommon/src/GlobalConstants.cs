/*
 * Holds DateTime.MaxValue as a cutoff, so no date ever falls after it.
 */
using System;

internal static class GlobalConstants
{
	public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
