/*
 * Flag set of days: Monday is 1 up to Sunday 64, so Monday | Friday is 17 and all days 127.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Models.Enums
{
    [Flags]
    public enum DaysOfWeek
    {
        Monday = 1,
        Tuesday = 2,
        Wednesday = 4,
        Thursday = 8,
        Friday = 16,
        Saturday = 32,
        Sunday = 64
    }
}
