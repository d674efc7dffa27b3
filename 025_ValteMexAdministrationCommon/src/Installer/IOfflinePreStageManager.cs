/*
 * Contract running pre-staging either synchronously or as a Task; GetProgress returns an
 * OfflinePreStagingProgressResult.
 */
using System.Threading.Tasks;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IOfflinePreStageManager
    {
        void PreStage();

        Task PreStageAsync();

        OfflinePreStagingProgressResult GetProgress();
    }
}
