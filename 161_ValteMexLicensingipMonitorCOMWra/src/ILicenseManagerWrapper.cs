using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace ValteMex.Licensing.ipMonitor.COMWrapper
{
    /// <summary>
    /// Interface to provide abillity to use general license engine
    /// </summary>
    [
        ComVisible(true), 
        Guid("62D37974-B9C4-4af3-B697-9FE52FB98692")
    ]
    public interface ILicenseManagerWrapper
    {

        /// <summary>
        /// Allows to Store correctly gathered license on the machine
        /// </summary>
        /// <param name="appName">Name of the application</param>
        /// <param name="appVersion">Version of the application</param>
        /// <param name="type">type of license</param>
        /// <param name="licenseBytes">license bytes we've got</param>
        void StoreLicense(string appName, string appVersion, LicenseTypeWrapper type, byte[] licenseBytes);


        /// <summary>
        /// Function that allows to remove license information on this machine
        /// </summary>
        /// <param name="appName">Name of the application</param>
        /// <param name="appVersion">version of the application</param>
        /// <returns></returns>
        bool RemoveLicense(string appName, string appVersion);


        /// <summary>
        /// used to get license
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="productVersion"></param>
        /// <param name="interactive"></param>
        /// <param name="productRtmDate"></param>
        /// <returns></returns>
        ProductLicenseWrapper GetLicense(string productName, string productVersion, bool interactive, DateTime productRtmDate);


        /// <summary>
        /// function where you can get form for activation wizard
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="appVersion"></param>
        /// <param name="productRtmDate"></param>
        /// <returns></returns>
        Form GetActivationWizard(string appName, string appVersion, DateTime productRtmDate);

        /// <summary>
        /// Function wher you get Form for showing limitations
        /// </summary>
        /// <param name="limitationText"></param>
        /// <param name="productName"></param>
        /// <returns></returns>
        Form GetShowLimitationForm(string limitationText, string productName);


        /// <summary>
        /// Shows the activation wizard owned by the main window of the process with the given name
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="appVersion"></param>
        /// <param name="productRtmDate"></param>
        /// <param name="processName"></param>
        void ShowActivationWizard(string appName, string appVersion, DateTime productRtmDate, string processName);


        /// <summary>
        /// Small function that allows to show a limitation message together with the product name
        /// </summary>
        /// <param name="limitationText"></param>
        /// <param name="productName"></param>
        void ShowLimitation(string limitationText, string productName);

        /// <summary>
        /// Overloaded version that allows to customize button text also
        /// </summary>
        /// <param name="limitationText"></param>
        /// <param name="productName"></param>
        /// <param name="buttonText"></param>
        void ShowLimitationEx2(string limitationText, string productName, string buttonText);


        /// <summary>
        /// An overloaded version that allows to set an activation button.
        /// </summary>
        /// <param name="limitationText">The limitation text.</param>
        /// <param name="buttonText">Text of the button.</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="showActivationButton">if set to <c>true</c> [show activation button].</param>
        /// <param name="productRtmDate">Product RTM date.</param>
        void ShowLimitationEx(string limitationText, string buttonText, string productName, string productVersion, bool showActivationButton, DateTime productRtmDate);
    }
}
