using System;

internal static class GlobalConstants
{
	/// <summary>
	/// Date before which this release should work "reliably"
	/// </summary>
	public static readonly DateTime DropDeadDate = DateTime.MaxValue; // Intentionally not "constant"
}
