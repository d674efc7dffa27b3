/*
 * Contract that computes the install-and-update state, either synchronously or as a task, both
 * from parameters with a cancellation token. It also converts update information into installed
 * products and computes the applicable updates and evaluations.
 */
using System.Threading;
using System.Threading.Tasks;

using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Installer
{
    public interface IInstallAndUpdateStateProvider
    {
        InstallAndUpdateState CalculateInstallAndUpdateState(InstallAndUpdateStateParameters parameters, CancellationToken token);

        InstalledProduct[] ConvertUpdateCandidateToInstalledProducts(
            UpdateInformation updateInformation);

        Task<InstallAndUpdateState> CalculateInstallAndUpdateStateAsync(InstallAndUpdateStateParameters parameters, CancellationToken token);

        ApplicableUpdatesAndEvaluations CalculateApplicableUpdatesAndEvaluations();
    }
}
