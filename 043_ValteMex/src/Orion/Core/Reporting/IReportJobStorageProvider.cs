/*
 * Contract for reading and writing a ReportJobConfiguration by Guid. SessionCache implements it
 * with session-held entries.
 */
using ValteMex.Orion.Core.Common.Models;
using System;

namespace ValteMex.Orion.Core.Reporting
{
    public interface IReportJobStorageProvider
    {
        ReportJobConfiguration GetJob(Guid reportGuid);
        Guid SetJob(ReportJobConfiguration schedules, Guid guid);
    }
}
