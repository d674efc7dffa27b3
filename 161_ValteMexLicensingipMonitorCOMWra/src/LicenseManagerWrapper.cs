using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ValteMex.Licensing.Framework;


namespace ValteMex.Licensing.ipMonitor.COMWrapper
{
    /// <summary>
    /// Class LicenseManagerWrapper is the wrapper's implementation for the license manager
    /// </summary>
    [
    ComVisible(true), 
    Guid("A26FF3F3-F314-4fde-A9F1-3B540886A509")
    ]
    public class LicenseManagerWrapper : ILicenseManagerWrapper
    {
        private readonly LicenseManager licenseManager;

        /// <summary>
        /// Intialize license manager object
        /// </summary>
        public LicenseManagerWrapper()
        {
            // One LicenseManager instance is created per wrapper and kept for its lifetime. Store,
            // remove and get calls go through it, while the form and limitation calls use static
            // members instead.
            this.licenseManager = new LicenseManager();

        }

        /// <summary>
        /// Function wher you can store received licenses
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="appVersion"></param>
        /// <param name="type"></param>
        /// <param name="licenseBytes"></param>
        public void StoreLicense(string appName, string appVersion, LicenseTypeWrapper type, byte[] licenseBytes)
        {
            licenseManager.StoreLicense(appName, appVersion, (LicenseType)type, licenseBytes);
        }

        /// <summary>
        /// Function removes previously stored license
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="appVersion"></param>
        /// <returns></returns>
        public bool RemoveLicense(string appName, string appVersion)
        {
            return licenseManager.RemoveLicense(appName, appVersion, 0u);
        }

        /// <summary>
        /// Function returns result of application activation
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="productVersion"></param>
        /// <param name="interactive"></param>
        /// <param name="productRtmDate"></param>
        /// <returns></returns>
        public ProductLicenseWrapper GetLicense(string productName, string productVersion, bool interactive, DateTime productRtmDate)
        {
            // The returned license is wrapped as is, so a null license from the manager produces a
            // wrapper whose property getters throw on first access rather than here.
            IProductLicense productLicense = licenseManager.GetLicense(productName, productVersion, interactive, productRtmDate);
            ProductLicenseWrapper res = new ProductLicenseWrapper(productLicense);

            return res;
        }

        /// <summary>
        /// Returns activation wizard object
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="appVersion"></param>
        /// <param name="productRtmDate"></param>
        /// <returns></returns>
        public Form GetActivationWizard(string appName, string appVersion, DateTime productRtmDate)
        {
            return LicenseManager.GetActivationWizard(appName, appVersion, productRtmDate);
        }


        /// <summary>
        /// Shows activation wizard owned by the main window of the given process
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="appVersion"></param>
        /// <param name="productRtmDate"></param>
        /// <param name="processName"></param>
        public void ShowActivationWizard(string appName, string appVersion, DateTime productRtmDate, string processName)
        {
            // The wizard is built before the process lookup, so it is created even when no
            // matching process is found and no dialog is shown.
            Form wizard = LicenseManager.GetActivationWizard(appName, appVersion, productRtmDate);

            // The process name is given without the ".exe" extension, as GetProcessesByName
            // expects. When several processes share the name, the first one returned is used.
            Process[] ptest = Process.GetProcessesByName(processName);
            if (ptest != null && ptest.Length > 0)
            {
                // MainWindowHandle is zero when the process has no visible main window. The dialog
                // is then shown with a zero owner handle.
                IntPtr h = ptest[0].MainWindowHandle;

                // ShowDialog blocks the caller until the wizard closes. Passing the host's window
                // as owner keeps the wizard in front of that window.
                wizard.ShowDialog(new WindowWrapper(h));

            }

        }


        /// <summary>
        /// Returns the form that shows information about limitations
        /// </summary>
        /// <param name="limitationText"></param>
        /// <param name="productName"></param>
        /// <returns></returns>
        public Form GetShowLimitationForm(string limitationText, string productName)
        {
            return LicenseManager.GetShowLimitationForm(limitationText, productName);
        }


        /// <summary>
        /// Shows information about limitation, where only two parameters could be customized
        /// </summary>
        /// <param name="limitationText"></param>
        /// <param name="productName"></param>
        public void ShowLimitation(string limitationText, string productName)
        {
            // Only the text and product name are passed here. Every other option uses the
            // library's defaults.
            LicenseManager.ShowLimitation(limitationText, productName);
        }

        /// <summary>
        /// show lmitaiton message overloaded version
        /// </summary>
        /// <param name="limitationText"></param>
        /// <param name="productName"></param>
        /// <param name="buttonText"></param>
        public void ShowLimitationEx2(string limitationText, string productName, string buttonText)
        {
            // The argument order differs between the COM method and the library call. The COM
            // method takes button text last, and it is forwarded in that position.
            LicenseManager.ShowLimitation(limitationText, productName, buttonText);
        }
                          


        /// <summary>
        /// Shows the limitation.
        /// </summary>
        /// <param name="limitationText">The limitation text.</param>
        /// <param name="buttonText">Text of the button.</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="showActivationButton">if set to <c>true</c> [show activation button].</param>
        /// <param name="productRtmDate">Product RTM date.</param>
        public void ShowLimitationEx(string limitationText, string buttonText, string productName, string productVersion, bool showActivationButton, DateTime productRtmDate)
        {
            // The order here, with button text second, differs from ShowLimitationEx2. COM callers
            // must match each method's own order.
            LicenseManager.ShowLimitation(limitationText, buttonText, productName, productVersion, showActivationButton, productRtmDate);
        }
    }
}
