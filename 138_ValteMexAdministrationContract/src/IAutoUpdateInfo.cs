/*
 * Auto-update state: two manual-reset events that callers can wait on, installer metadata, the
 * start info for the update process, and the last reported progress.
 */
using System.Diagnostics;
using System.Threading;
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.Contract
{
    public interface IAutoUpdateInfo
    {
        ManualResetEventSlim IsChecked { get; }
        ManualResetEventSlim IsAutoUpdateWorkflowReady { get; }
        InstallerMetadata Metadata { get; }
        ProcessStartInfo UpdateProcessInfo { get; set; }
        Progress LastKnownProgress { get; set; }
    }
}
