/*
 * Keeps, for each signed-in user name, the id of the report that user is currently editing and
 * when it was set. The entries live in one process-wide dictionary, and every read or write of it
 * is guarded by a single lock. ReportStorage.GetReport records the id through SetCurrentUserDraft.
 * DraftExists reports true only when the user has an entry and SessionCache still holds that
 * report. An entry is removed only by CleanDraftForCurrentUser.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ValteMex.Reporting.Models.Layout;

namespace ValteMex.Orion.Core.Reporting.DAL;

public class DraftCache
{
    private static Dictionary<string, DraftEntry> reportDrafts = new Dictionary<string, DraftEntry>();

    private static readonly object reportDraftsLock = new object();

    public static DraftEntry GetCurrentUserDraft()
    {
        lock (reportDraftsLock)
        {
            // Returns null when the user has no entry; like every member here, it needs a current
            // HTTP request with a user identity.
            return reportDrafts.TryGetValue(HttpContext.Current.User.Identity.Name, out var result) ? result : null;
        }
    }

    public static void SetCurrentUserDraft(Guid reportWizardId)
    {
        var entry = new DraftEntry
        {
            ReportId = reportWizardId,
            LastChange = DateTime.Now
        };
        lock (reportDraftsLock)
        {
            // The indexer overwrites any earlier entry, so each user name holds at most one draft.
            reportDrafts[HttpContext.Current.User.Identity.Name] = entry;
        }
    }

    public static void CleanDraftForCurrentUser()
    {
        lock (reportDraftsLock)
        {
            reportDrafts.Remove(HttpContext.Current.User.Identity.Name);
        }
    }

    public static bool DraftExists()
    {
        DraftEntry value;
        bool found;
        lock (reportDraftsLock)
        {
            found = reportDrafts.TryGetValue(HttpContext.Current.User.Identity.Name, out value);
        }
        // The SessionCache lookup runs outside the lock; an entry whose report is no longer cached
        // counts as no draft.
        if (found && SessionCache.Instance.Fetch(value.ReportId) != null)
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
