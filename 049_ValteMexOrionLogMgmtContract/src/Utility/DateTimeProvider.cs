/*
 * Implements IDateTimeProvider by returning the current local time and the current UTC time from
 * the system clock.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Utility
{
    public class DateTimeProvider : IDateTimeProvider
    {
        public DateTime GetLocalDateTime()
        {
            return DateTime.Now;
        }

        public DateTime GetUtcDateTime()
        {
            return DateTime.UtcNow;
        }
    }
}
