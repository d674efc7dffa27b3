/*
 * Contract for reading and writing int-keyed schedule dictionaries under a Guid. SessionCache
 * implements it with session-held cache entries.
 */
using ValteMex.Orion.Core.Models.Interfaces;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Reporting
{
    public interface IScheduleStorageProvider
    {
        Dictionary<int, List<ISchedule>> GetSchedule(Guid guid);
        Guid SetSchedule(Dictionary<int, List<ISchedule>> schedules, Guid guid);
    }
}
