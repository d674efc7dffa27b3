using System.Collections.Generic;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Interfaces
{
	/// <summary>
	/// Interface for UI components handling user interaction
	/// </summary>
	public interface IWinformsUserInterface
	{
		/// <summary>
		/// Gets or sets the owner of the UI.
		/// </summary>
		IWin32Window Owner { get; set; }

		/// <summary>
		/// Gets or sets whether the UI is to appear as TopMost
		/// </summary>
		bool TopMost { get; set; }

		/// <summary>
		/// Shows a dialog to update the user contact details.
		/// </summary>
		/// <param name="force">If set to <c>true</c> the dialog is shown.</param>
		/// <returns>True if properties were updated.</returns>
		bool ShowContactInfo(bool force);

		/// <summary>
		/// Shows a dialog to update the specified license details.
		/// </summary>
		/// <param name="license">The license.</param>
		/// <returns>True if license was updated.</returns>
		bool ShowContactInfo(ILicenseDetail license);


		/// <summary>
		/// Shows a splash dialog that explains the current trial state.
		/// </summary>
		/// <param name="license">The license.</param>
		/// <param name="force">If set to <c>true</c> the splash is always shown.</param>
		/// <returns>True if dialog was activated.</returns>
		bool ShowLicenseSplash(ILicenseDetail license, bool force = false);

		/// <summary>
		/// Shows the expiring maintenance dialog.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <param name="summary">The summary items.</param>
		/// <returns>True if summary has items.</returns>
		bool ShowExpiredMaintenance(IEnumerable<MaintCheckResult> items, out List<MaintCheckResult> summary);

		/// <summary>
		/// Shows the deactivation prompt for the specified licenses.
		/// </summary>
		/// <param name="licenses">The licenses.</param>
		/// <returns>True if successful.</returns>
		bool ShowDeactivationWizard(IEnumerable<ILicenseDetail> licenses);

		/// <summary>
		/// Handles the activation prompt for the supplied license.
		/// </summary>
		/// <param name="license">The license to activate.</param>
		/// <returns>True if successful.</returns>
		bool ShowActivationPrompt(ILicenseDetail license);
	}
}
