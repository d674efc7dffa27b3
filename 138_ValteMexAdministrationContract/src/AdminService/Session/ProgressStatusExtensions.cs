/*
 * Maps each ProgressStatus value to the stage progress shown for one server in an installation
 * session.
 */
using System;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    public static class ProgressStatusExtensions
    {
        public static OrionServerStageProgress ToOrionServerState(this ProgressStatus progressStatus)
        {
            // Several statuses share one result: Stopped and Pending both become NotStarted,
            // Failed and Invalid both become Failed, and Aborted becomes Canceled. Succeeded
            // becomes Finished, and the rest map to the member with the same name.
            switch (progressStatus)
            {
                case ProgressStatus.Stopped:
                case ProgressStatus.Pending:
                    return OrionServerStageProgress.NotStarted;
                case ProgressStatus.Running:
                    return OrionServerStageProgress.Running;
                case ProgressStatus.UninstallingLegacyOrion:
                    return OrionServerStageProgress.UninstallingLegacyOrion;
                case ProgressStatus.Succeeded:
                    return OrionServerStageProgress.Finished;
                case ProgressStatus.Failed:
                case ProgressStatus.Invalid:
                    return OrionServerStageProgress.Failed;
                case ProgressStatus.Aborted:
                    return OrionServerStageProgress.Canceled;
                case ProgressStatus.ActionRequired:
                    return OrionServerStageProgress.ActionRequired;            
                case ProgressStatus.Queued:
                    return OrionServerStageProgress.Queued;
                // Reached only by a value outside the enum, such as an integer cast, or by a new
                // member that has no case here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(progressStatus), progressStatus, null);
            }
        }
    }
}
