/*
 * Normalizes DateTime values to UTC, treating an unspecified kind as already UTC rather than
 * shifting it by the local offset.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Shared.Extensions
{
	public static class DateTimeExtensions
	{
		public static DateTime AsUtc(this DateTime dateTime) => dateTime.Kind == DateTimeKind.Unspecified
			? DateTime.SpecifyKind(dateTime, DateTimeKind.Utc)
			: dateTime.ToUniversalTime();

		public static DateTime? AsUtc(this DateTime? dateTime) => dateTime?.AsUtc();
	}
}
