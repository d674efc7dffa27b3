using ValteMex.Licensing.Gen4.Models;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    /// <summary>
    /// used to override what the licensing engine might show to the user in dubious situations
    /// </summary>
    public interface IWinformsUserInterface
    {
        IWin32Window Owner { get; set; }
        bool TopMost { get; set; }

        bool ShowContactInfo(bool force);
        bool ShowContactInfo(ILicenseDetail license);
        bool ShowLicenseSplash(ILicenseDetail license, bool force = false);
        /// <summary>
        /// summary is never null after the call; it holds the maintenance results from the last
        /// check performed.
        /// </summary>
        bool ShowExpiredMaintenance(IEnumerable<MaintCheckResult> items,
            [NotNull] out List<MaintCheckResult> summary);
        bool ShowDeactivationWizard(IEnumerable<ILicenseDetail> licenses);
        /// <summary>
        /// Returns true only when the installed licenses changed; throws when no RTM date is set
        /// and no bypass applies.
        /// </summary>
        bool ShowActivationPrompt(ILicenseDetail license);
    }
}
