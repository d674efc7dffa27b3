using System;
using System.Windows.Forms;

namespace ValteMex.Licensing.Framework.UI
{
    /// <summary>
    /// Static state shared by all splash variants: each Run method rebuilds the splash, its
    /// parameters and the context, and the button handlers act on whichever was built last.
    /// </summary>
    internal static class SplashDriver
    {
        #region Private variables
        private static ProductSplash splash;

        private static wizardForm activationForm;

        private static SplashContext ac;

        /// <summary>
        /// Set true only by the expired and no-license paths and false by the temp-key path; the
        /// trial and free-tool paths leave the previous value.
        /// </summary>
        private static bool isTrialExpired;
        private static bool isTrialExtExpired = false;
		private static ActivationParameters activationParams;
        #endregion

        #region Public access inits

		/// <summary>
		/// Runs the trial splash.
		/// </summary>
		/// <param name="pName">Name of the p.</param>
		/// <param name="pVersion">The p version.</param>
		/// <param name="licenseVersion">The license version.</param>
		/// <param name="remainingEvalDays">The remaining eval days.</param>
		/// <param name="isExtension">if set to <c>true</c> [is extension].</param>
		/// <param name="supportsFreeTool">if set to <c>true</c> [supports free tool].</param>
		/// <param name="productRtmDate">The product RTM date.</param>
		public static void RunTrialSplash(string pName, ProductVersionData pVersion, int licenseVersion, int remainingEvalDays, bool isExtension, bool supportsFreeTool, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");
            
            // Must precede the Show call and the context, since both use the new splash instance.
            Initialize(pName, pVersion, licenseVersion, productRtmDate);
            
            splash.ShowEval(remainingEvalDays, isExtension);
            // Starts with no follow-up form; the Activate and Extend handlers assign one before
            // closing the splash.
            ac = new SplashContext(splash, null);
            // Blocks until the splash closes and any wizard it leads into has been closed.
            ac.Run();
        }

		/// <summary>
		/// Runs the free tool splash.
		/// </summary>
		/// <param name="pName">Name of the p.</param>
		/// <param name="pVersion">The p version.</param>
		/// <param name="licenseVersion">The license version.</param>
		/// <param name="productRtmDate">The product RTM date.</param>
		public static void RunFreeToolSplash(string pName, ProductVersionData pVersion, int licenseVersion, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");

            Initialize(pName, pVersion, licenseVersion, productRtmDate);
            
            splash.ShowFreeTool();
            ac = new SplashContext(splash, null);
            ac.Run();
        }

		/// <summary>
		/// Runs the expired splash.
		/// </summary>
		/// <param name="pName">Name of the p.</param>
		/// <param name="pVersion">The p version.</param>
		/// <param name="licenseVersion">The license version.</param>
		/// <param name="isExtension">if set to <c>true</c> [is extension].</param>
		/// <param name="supportsFreeTool">if set to <c>true</c> [supports free tool].</param>
		/// <param name="supportEvalExtension">if set to <c>true</c> [support eval extension].</param>
		/// <param name="productRtmDate">The product RTM date.</param>
		public static void RunExpiredSplash(string pName, ProductVersionData pVersion, int licenseVersion, bool isExtension, bool supportsFreeTool, bool supportEvalExtension, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");
            
            Initialize(pName, pVersion, licenseVersion, productRtmDate);
            isTrialExpired = true;

            if (isExtension)
            {
                splash.ShowEvalExtensionExpired(supportsFreeTool);
            }
            else
            {
                splash.ShowEvalExpired(supportsFreeTool, supportEvalExtension);
            }
        
            ac = new SplashContext(splash, null);
            ac.Run();            
        }

		/// <summary>
		/// Runs the no license installed splash.
		/// </summary>
		/// <param name="pName">Name of the p.</param>
		/// <param name="pVersion">The p version.</param>
		/// <param name="licenseVersion">The license version.</param>
		/// <param name="productRtmDate">The product RTM date.</param>
		public static void RunNoLicenseInstalledSplash(string pName, ProductVersionData pVersion, int licenseVersion, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");

            Initialize(pName, pVersion, licenseVersion, productRtmDate);
            isTrialExpired = true;
            
            splash.ShowNoLicenseInstalled();
            ac = new SplashContext(splash, null);
            ac.Run();
        }

		/// <summary>
		/// Runs the temp key license installed splash.
		/// </summary>
		/// <param name="pName">Name of the p.</param>
		/// <param name="pVersion">The p version.</param>
		/// <param name="licenseVersion">The license version.</param>
		/// <param name="remainingDays">The remaining days.</param>
		/// <param name="productRtmDate">The product RTM date.</param>
		public static void RunTempKeyLicenseInstalledSplash(string pName, ProductVersionData pVersion, int licenseVersion, int remainingDays, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");

            Initialize(pName, pVersion, licenseVersion, productRtmDate);
            
            isTrialExpired = false;
            isTrialExtExpired = false;
            
            splash.ShowTempKey(remainingDays);
            ac = new SplashContext(splash, null);
            ac.Run();
        }
        #endregion
        
        #region Initials
		/// <summary>
		/// Initializes the specified p name.
		/// </summary>
		/// <param name="pName">Name of the p.</param>
		/// <param name="productVersion">The product version.</param>
		/// <param name="licenseVersion">The license version.</param>
		/// <param name="rtmDate">The RTM date.</param>
		private static void Initialize(string pName, ProductVersionData productVersion, int licenseVersion, DateTime rtmDate)
        {
			// One parameter object is shared by the splash and every wizard created from its
			// buttons.
			activationParams = new ActivationParameters { ProductName = pName, ProductVersion = productVersion, LicenseVersion = licenseVersion, ProductRtmDate = rtmDate };
			splash = new ProductSplash(activationParams);
			   
            // wire up events
            splash.ActivateButtonClick += new EventHandler(activateButton_Click);
            splash.TrialButtonClick += new EventHandler(splash_TrialButtonClick);
            splash.ExtendTrialButtonClick += new EventHandler(extendTrialButton_Click);        
        }
        #endregion
        
        #region Private events

		/// <summary>
		/// Handles the TrialButtonClick event of the splash control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void splash_TrialButtonClick(object sender, EventArgs e)
        {
            // Clearing appForm makes the splash close straight back to the caller without a
            // wizard.
            if (!isTrialExpired) ac.appForm = null;
            splash.Close();
        }

		/// <summary>
		/// Handles the Click event of the activateButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void activateButton_Click(object sender, EventArgs e)
        {
			activationForm = new wizardForm(activationParams);
            // Must be assigned before Close, because the closing handler reads appForm to decide
            // what to show next.
            ac.appForm = activationForm;
            splash.Close();
        }

		/// <summary>
		/// Handles the Click event of the extendTrialButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void extendTrialButton_Click(object sender, EventArgs e)
        {
			activationForm = new wizardForm(activationParams);
            ac.appForm = activationForm;
            // The scene is set before Close, so the wizard opens on it when the closing handler
            // shows it.
            if (!isTrialExtExpired) ac.appForm.DisplayScene(new ActivationWizardScenes.EvalExtension(activationParams));
            splash.Close();
        }          
        #endregion
    }
}
