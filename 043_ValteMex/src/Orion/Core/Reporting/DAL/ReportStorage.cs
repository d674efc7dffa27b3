/*
 * Process-wide lazy singleton that forwards report reads, writes, updates and discards to a
 * storage provider, SessionCache by default. Each read can also mark the report as the current
 * user's draft.
 */
using System;
using ValteMex.Reporting.Models;

namespace ValteMex.Orion.Core.Reporting.DAL;

public class ReportStorage
{
    private IReportStorageProvider _provider;

    private static readonly Lazy<ReportStorage> _instance = new Lazy<ReportStorage>(() => new ReportStorage());

    public static ReportStorage Instance => _instance.Value;

    private ReportStorage()
    {
        _provider = SessionCache.Instance;
    }

    internal void SetStorage(IReportStorageProvider provider)
    {
        _provider = provider;
    }

    public Report GetReport(Guid reportGuid)
    {
        return GetReport(reportGuid, setDraft: true);
    }

    /// <summary>
    /// When setDraft is true, the id is stored in DraftCache before the provider is asked, so it
    /// needs an HTTP context and is recorded even if no report comes back.
    /// </summary>
    public Report GetReport(Guid reportGuid, bool setDraft)
    {
        if (setDraft)
        {
            DraftCache.SetCurrentUserDraft(reportGuid);
        }
        return _provider.GetReport(reportGuid);
    }

    public Guid SetReport(Report report)
    {
        return _provider.SetReport(report);
    }

    public void Discard(Guid reportGuid)
    {
        _provider.Discard(reportGuid);
    }

    public void Update(Guid id, Report report)
    {
        _provider.Update(id, report);
    }
}
