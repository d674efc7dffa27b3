using System.Windows.Forms;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.Helpers
{
    public static class LicenseHelper
    {
        /// <summary>
        /// Decides, whether current license allows user to edit values. E.g. the trial license doesn't allow to
        /// </summary>
        public static bool AllowedByLicense()
        {
            // evaluate current license
            var license = NTM.Common.LicenseProvider.Instance.GetLicense();

            // license error - no license
            if (license == null)
            {
                MessageBox.Show(
                    Resources.LSGUICODE_VB0_83, Resources.LSGUICODE_VB0_82, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Exit code 2 ends the process here, so license is never null when it is
                // dereferenced below.
                System.Environment.Exit(2);
            }

            // license - no personal edition AND no trial
            return license.LicenseType != Licensing.Gen4.Models.LicenseType.FreeTool && license.LicenseType != Licensing.Gen4.Models.LicenseType.Evaluation;
        }
    }
}
