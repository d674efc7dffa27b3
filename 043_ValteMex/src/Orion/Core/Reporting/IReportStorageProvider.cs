/*
 * Contract for storing, fetching, updating and discarding Report objects by Guid. SessionCache
 * provides a session-backed implementation.
 */
using ValteMex.Reporting.Models;
using System;

namespace ValteMex.Orion.Core.Reporting
{
    public interface IReportStorageProvider
    {
        Report GetReport(Guid reportGuid);
        Guid SetReport(Report report);
        void Discard(Guid reportGuid);
        void Update(Guid id, Report report);
    }
}
