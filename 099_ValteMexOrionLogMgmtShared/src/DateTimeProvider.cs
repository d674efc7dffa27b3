/*
 * Supplies the current UTC time from the system clock, behind an interface.
 */
using ValteMex.Orion.LogMgmt.Shared;
using System;

namespace ValteMex.Orion.LogMgmt.Shared
{
	public class DateTimeProvider : IDateTimeProvider
	{
		public DateTime UtcNow => DateTime.UtcNow;
	}
}
