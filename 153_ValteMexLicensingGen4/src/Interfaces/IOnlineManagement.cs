/*
 * Network operations on licenses, asynchronous apart from proxy handling: contact info upload,
 * ping with an optional background flag, reset, activation with an optional amount, maintenance
 * status update and upgrade, license sync and detail download by activation key. ProxyConfig is
 * marked NotNull, and SaveProxyConfig returns a bool synchronously.
 */
using ValteMex.Licensing.Gen4.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IOnlineManagement
    {
        [NotNull]
        IProxyConfig ProxyConfig { get; set; }
        UserDetailsData ContactInfo { get; set; }

        bool SaveProxyConfig();

        Task<OnlineResult> SendContactInfo(ILicenseDetail license);

        Task<OnlineResult> Ping(bool asBackgroundSync = false);

        Task<IEnumerable<OnlineResult>> ResetLicenses(IEnumerable<ILicenseDetail> licenses);

        Task<OnlineResult> Activate(ILicenseDetail referenceLicense, string activationKey, int? amount = null);

        Task<IEnumerable<MaintCheckResult>> UpdateMaintenanceStatus(IEnumerable<MaintCheckResult> items);

        Task<bool> UpgradeMaintenanceItems(IEnumerable<MaintCheckResult> items);
        Task SyncLicenses(IEnumerable<ILicenseDetail> licenses, bool isBackgroundTask = false);

        Task<OnlineResult> DownloadDetails(string activationKey);
    }
}
