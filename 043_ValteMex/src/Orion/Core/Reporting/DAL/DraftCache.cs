using System;
using System.Collections.Generic;
using System.Web;
using ValteMex.Reporting.Models.Layout;

namespace ValteMex.Orion.Core.Reporting.DAL;

public class DraftCache
{
    /// <summary>
    /// One draft per user name, shared by all requests in the process.
    /// </summary>
    private static Dictionary<string, DraftEntry> reportDrafts = new Dictionary<string, DraftEntry>();

    public static DraftEntry GetCurrentUserDraft()
    {
        // Only the latest wizard id per user is kept; setting a draft replaces any earlier one.
        return reportDrafts.TryGetValue(HttpContext.Current.User.Identity.Name, out var result) ? result : null;
    }

    public static void SetCurrentUserDraft(Guid reportWizardId)
    {
        reportDrafts[HttpContext.Current.User.Identity.Name] = new DraftEntry
        {
            ReportId = reportWizardId,
            LastChange = DateTime.Now
        };
    }

    public static void CleanDraftForCurrentUser()
    {
        reportDrafts.Remove(HttpContext.Current.User.Identity.Name);
    }

    public static bool DraftExists()
    {
        // A draft counts only while its report is still present in the session cache, so a stale
        // entry reads as absent.
        if (reportDrafts.TryGetValue(HttpContext.Current.User.Identity.Name, out var value) && SessionCache.Instance.Fetch(value.ReportId) != null)
        {
            return true;
        }
        return false;
    }
}
public class DraftEntry
{
    public Guid ReportId { get; set; }

    public DateTime LastChange { get; set; }
}
