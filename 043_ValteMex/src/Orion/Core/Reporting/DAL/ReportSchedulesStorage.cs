/*
 * Process-wide lazy singleton that forwards report job reads and writes to a storage provider.
 * SessionCache is the default provider. The internal SetStorage replaces the provider for every
 * later call made through Instance.
 */
using System;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Reporting.DAL;

public class ReportSchedulesStorage
{
    private IReportJobStorageProvider _provider;

    private static readonly Lazy<ReportSchedulesStorage> _instance = new Lazy<ReportSchedulesStorage>(() => new ReportSchedulesStorage());

    public static ReportSchedulesStorage Instance => _instance.Value;

    private ReportSchedulesStorage()
    {
        _provider = SessionCache.Instance;
    }

    internal void SetStorage(IReportJobStorageProvider provider)
    {
        _provider = provider;
    }

    public ReportJobConfiguration GetJob(Guid reportGuid)
    {
        return _provider.GetJob(reportGuid);
    }

    public Guid SetJob(ReportJobConfiguration job, Guid guid)
    {
        return _provider.SetJob(job, guid);
    }
}
