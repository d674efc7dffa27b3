/*
 * Shows a licensing splash screen in one of several modes, runs it under a SplashContext, and
 * records which form, if any, should follow it. Each public Run method checks the name and version
 * and calls Initialize to build the shared ActivationParameters and a new ProductSplash with its
 * three button handlers. It then picks the splash mode, and only after that creates the context
 * and calls Run. The handlers work on the static fields splash, ac and activationParams, so a
 * second call overwrites the state that the first call's handlers use.
 */
using System;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.UI.ActivationWizardScenes;
using ValteMex.Licensing.Gen4.UI.Properties;

namespace ValteMex.Licensing.Gen4.UI
{
    public static class SplashDriver
    {
        static ProductSplash splash;
        static wizardForm activationForm;
        static SplashContext ac;

        /// <summary>
        /// Set true by the expired and no-license paths and false by the temp-key path. The trial
        /// and free-tool paths leave whatever value an earlier call in the process set. Read by
        /// splash_TrialButtonClick.
        /// </summary>
        static bool isTrialExpired;
        /// <summary>
        /// Set only in RunTempKeyLicenseInstalledSplash, to false. While it is false,
        /// extendTrialButton_Click opens the wizard directly at the EvalExtension scene.
        /// </summary>
        static bool isTrialExtExpired;

        /// <summary>
        /// Displays an eval-specific splash screen for a product based on the status given.
        /// </summary>
        public static void RunTrialSplash(ILicenseServices services, string pName, Version pVersion, int licenseVersion, 
            int remainingEvalDays, bool isExtension, bool supportsFreeTool, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");

            // Initialize must come before the Show call because it creates the splash instance
            // that the call is made on.
            Initialize(services, pName, pVersion, licenseVersion, productRtmDate);
            splash.ShowEval(remainingEvalDays,isExtension);

            // The context is created after the splash mode is set. The button handlers read ac
            // when they fire, not when they are subscribed, so they reach this instance.
            ac = new SplashContext(splash);
            ac.Run();
        }

        /// <summary>
        /// Displays the FreeTool specific splashscreen.
        /// </summary>
        public static void RunFreeToolSplash(ILicenseServices services, string pName, Version pVersion, int licenseVersion, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");

            Initialize(services, pName, pVersion, licenseVersion, productRtmDate);
            splash.ShowFreeTool();

            ac = new SplashContext(splash);
            ac.Run();
        }

        /// <summary>
        /// Displays an expired eval-specific splash screen for a product based on the status given.
        /// </summary>
        public static void RunExpiredSplash(ILicenseServices services, string pName, Version pVersion, int licenseVersion,
            bool isExtension, bool supportsFreeTool, bool supportEvalExtension, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");
            
            Initialize(services, pName, pVersion, licenseVersion, productRtmDate);
            // Marks the trial as expired so that the trial button closes the splash without
            // changing the context's appForm.
            isTrialExpired = true;

            // isExtension picks the extension-expired screen, which gets only supportsFreeTool;
            // the plain expired screen gets both flags.
            if (isExtension)
                splash.ShowEvalExtensionExpired(supportsFreeTool);
            else
                splash.ShowEvalExpired(supportsFreeTool, supportEvalExtension);

            ac = new SplashContext(splash);
            ac.Run();
        }

        public static void RunNoLicenseInstalledSplash(ILicenseServices services, string pName, Version pVersion, int licenseVersion, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");

            Initialize(services, pName, pVersion, licenseVersion, productRtmDate);
            isTrialExpired = true;
            
            splash.ShowNoLicenseInstalled();

            ac = new SplashContext(splash);
            ac.Run();
        }

        public static void RunTempKeyLicenseInstalledSplash(ILicenseServices services, string pName, Version pVersion, int licenseVersion, int remainingDays, DateTime productRtmDate)
        {
            if (pName == null) throw new ArgumentNullException("pName");
            if (pVersion == null) throw new ArgumentNullException("pVersion");

            Initialize(services, pName, pVersion, licenseVersion, productRtmDate);
            // Both flags are reset here, so after a temp-key splash the trial button clears
            // appForm and the extend button jumps to the EvalExtension scene.
            isTrialExpired = false;
            isTrialExtExpired = false;

            splash.ShowTempKey(remainingDays);

            ac = new SplashContext(splash);
            ac.Run();
        }

        /// <summary>
        /// Rebuilt by Initialize on every run and shared by the splash and by any wizardForm that a
        /// button click creates.
        /// </summary>
        private static ActivationParameters activationParams;
        private static void Initialize(ILicenseServices services, string pName, Version productVersion, int licenseVersion, DateTime rtmDate)
        {
            activationParams = new ActivationParameters
            {
                ProductName = pName,
                ProductVersion = productVersion,
                LicenseVersion = licenseVersion,
                ProductRtmDate = rtmDate
            };

            splash = new ProductSplash(services, activationParams);

            // The lambdas capture services so the handlers can pass it to the wizardForm they
            // create.
            splash.ActivateButtonClick += 
                (sender, e) => activateButton_Click(services, sender, e);

            splash.TrialButtonClick += splash_TrialButtonClick;

            splash.ExtendTrialButtonClick +=
                (sender, e) => extendTrialButton_Click(services, sender, e);
        }

        private static void splash_TrialButtonClick(object sender, EventArgs e)
        {
            // When the trial is expired, appForm keeps whatever value the context already holds;
            // otherwise it is cleared before closing.
            if (!isTrialExpired)
                ac.appForm = null; // indicate to use trial
            
            splash.Close();
        }

        private static void activateButton_Click(ILicenseServices services, object sender, EventArgs e)
        {
            // Replaces any earlier wizardForm in the static field. The new wizard gets the same
            // services and parameters that the splash was built with.
            activationForm = new wizardForm(services, activationParams);
            ac.appForm = activationForm;
            splash.Close();
        }

      
        private static void extendTrialButton_Click(ILicenseServices services, object sender, EventArgs e)
        {
            // Always creates a new wizard and stores it on the context. The EvalExtension scene is
            // selected only while isTrialExtExpired is false; otherwise no scene is chosen here.
            activationForm = new wizardForm(services, activationParams);
            ac.appForm = activationForm;
            if (!isTrialExtExpired)
                ac.appForm.DisplayScene(new EvalExtension(activationParams));   // skip to scene two to extend the trial
            splash.Close();
        }
    }


}
