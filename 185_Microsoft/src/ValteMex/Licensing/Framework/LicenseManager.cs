/*
 * Central license manager: it opens a license store, hands it to an online manager whose events it
 * re-raises, and on construction installs every non-commercial license file found on disk. Queries
 * go either straight to the store (GetLicenses by name, version and type) or through
 * GetLicensesInternal, which tries commercial, then free tool, then evaluation, then evaluation
 * extension, then a valid free-tool fallback, showing splash screens when interactive. Each
 * interactive path that shows a splash then calls itself again once with reload false, so
 * recursion never goes deeper than one level. Online update handlers are held in a static,
 * lock-guarded dictionary shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ValteMex.Licensing.Framework.Store;
using System.Windows.Forms;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Interfaces;
using System.Threading;
using System.Collections;
using System.Web.Services.Protocols;
using ValteMex.Licensing.Framework.OfflineDeactivation;
using ValteMex.Licensing.Framework.OnlineOperations;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Summary description for LicenseManager.
    /// </summary>
    public partial class LicenseManager : ILicenseManagerGen3, ILicenseManager
    {
        /// <summary>
        /// Passed as the error flag of every Obsolete attribute here; being false, calls to
        /// obsolete members compile with warnings rather than errors.
        /// </summary>
        internal const bool ObsoleteAsError = false;

        /// <summary>
        /// Feature name looked up case-insensitively in evaluation licenses by
        /// EvaluationExtensionSupported; a value of 1 allows the evaluation to be extended.
        /// </summary>
        internal const string AllowEvaluationExtensionFeatureName = "ExtendEvaluation";

        /// <summary>
        /// Thirty days; RequestRegistrationContactInfoLocal skips the contact form when the saved
        /// contact details are younger than this.
        /// </summary>
        private static readonly TimeSpan CONTACT_DETAILS_MAX_AGE = new TimeSpan(30, 0, 0, 0);

        /// <summary>
        /// Static lock object, shared by all instances, guarding every read and write of
        /// licenseUpdateHandlers.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Keyed by product name with case-insensitive ordinal comparison, so "App" and "APP" share
        /// one entry; the map is static and outlives any single manager.
        /// </summary>
        private static readonly Dictionary<string, LicenseUpdateHandler> licenseUpdateHandlers = new Dictionary<string, LicenseUpdateHandler>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Assigned once in the constructor, either from the caller or from the singleton store
        /// factory, and never replaced afterwards.
        /// </summary>
        internal readonly ILicenseStore licenseStore;

        /// <summary>
        /// Source of online check events; the constructor subscribes to all eight of them and
        /// forwards each one.
        /// </summary>
        private readonly IOnlineLicenseManager onlineManager;

        /// <summary>
        /// Runs once per application domain, before the first instance or static member is used, so
        /// the log records manager start-up.
        /// </summary>
        static LicenseManager()
        {
            Logger.Log.Debug("Initializing license manager");
        }

        /// <summary>
        /// Passing null for the online manager makes the main constructor build a default one over
        /// the same store.
        /// </summary>
        internal LicenseManager(ILicenseStore store)
            : this(store, null)
        {
        }

        /// <summary>
        /// Construction order matters: the store must exist before the online manager is built over
        /// it, and the event wiring must be done before license files are installed.
        /// </summary>
        internal LicenseManager(ILicenseStore store, IOnlineLicenseManager onlineManager)
		{
            // License files are enumerated before the store is opened; they are only processed
            // after the event wiring below.
            String[] id = Utility.GetLicenseFilesInPath();

            try
            {
                // A null store means the caller wants the default one, taken from the singleton
                // factory.
                licenseStore = store ?? new SingletonLicenseStoreFactory().CreateLicenseStore();
                Logger.Log.Verbose("Opening license store");
            }
            catch (LicenseStoreException ex)
            {
                Logger.Log.ErrorFormat("An exception was caught while trying to initialize the license store: {0}", ex);
                // Store failures keep their own exception type; any other failure is wrapped below
                // in the framework's licensing exception with ErrorCode.None.
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log.ErrorFormat("An exception was caught while trying to initialize the license store: {0}", ex);
                throw new ValteMexLicensingException(ex.Message, ErrorCode.None, ex);
            }

            // The default online manager receives two callbacks: a lookup of the per-product
            // update handler and the routine that activates a new license online.
            this.onlineManager = onlineManager ?? new OnlineLicenseManager(licenseStore, GetLicenseUpdateHandler, ActivateNewLicense);
            // Each handler re-raises the online manager's event from this instance, so subscribers
            // see this manager as the sender.
            this.onlineManager.OnlineLicenseCheckFailed += OnlineManagerOnOnlineLicenseCheckFailed;
            this.onlineManager.OnlineLicenseCheckBegin += OnlineManagerOnOnlineLicenseCheckBegin;
            this.onlineManager.OnlineLicenseCheckEnd += OnlineManagerOnOnlineLicenseCheckEnd;
            this.onlineManager.OnlineLicenseCheckActivatingLicense += OnlineManagerOnOnlineLicenseCheckActivatingLicense;
            this.onlineManager.OnlineLicenseCheckActivationBlocked += OnlineManagerOnOnlineLicenseCheckActivationBlocked;
            this.onlineManager.OnlineLicenseCheckGotLicenseDetails += OnlineManagerOnOnlineLicenseCheckGotLicenseDetails;
            this.onlineManager.OnlineLicenseCheckGotStatus += OnlineManagerOnOnlineLicenseCheckGotStatus;
            this.onlineManager.OnlineLicenseCheckTooFrequent += OnlineManagerOnOnlineLicenseCheckTooFrequent;

            // Only evaluation, extension and free-tool files are installed automatically;
            // commercial ones are skipped.
            if (id != null && id.Length > 0)
            {
                foreach (string fileName in id)
                {
                    // A bad file is logged and skipped, so one unreadable license neither stops
                    // the rest nor fails the constructor.
                    try
                    {                        
                        Logger.Log.DebugFormat("Getting license from file {0}", fileName);
                        ILicense lic = Utility.GetLicenseFromFile(fileName);
                        if (lic.LicenseType == LicenseType.Commercial)
                        {
                            Logger.Log.DebugFormat("Skipping commercial license {0}:{1}", lic.ProductName, lic.LicenseVersion);
                            continue;
                        }

                        Logger.Log.DebugFormat("Installing license {0}:{1} from file {2}", lic.ProductName, lic.LicenseVersion, fileName);
                        Utility.InstallLicense(lic);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error("License file could not be installed", ex);
                    }
                }
            }
        }

        internal IEnumerable<OnlineLicenseResetResult> ResetLicenses(IEnumerable<IProductLicense> licensesToReset, HttpProxyDetails proxySettings)
        {
            // Resetting is delegated entirely to the online manager, which returns one result per
            // license.
            return onlineManager.ResetLicenses(licensesToReset, proxySettings);
        }

        [Obsolete("This method is obsolete. Use IProductLicense GetLicense(string appName, int licenseVersion, LicenseType licenseType) instead", ObsoleteAsError)]
        public IProductLicense GetLicense(string appName, string appVersion, LicenseType licenseType)
        {
            // The version string is reduced to a license version number before the lookup.
            return GetLicense(appName, LicenseHelper.GetLicenseVersionFromProductVersion(appVersion), licenseType);
        }

        public IProductLicense GetLicense(string appName, int licenseVersion, LicenseType licenseType)
        {
            IProductLicense[] productLicense = this.GetLicenses(appName, licenseVersion, licenseType);
            // GetLicenses already throws when the store has nothing, so this branch is reached
            // only when every stored license was filtered out as invalid.
            if (productLicense.Length == 0)
            {
                throw new ProductLicenseNotFoundException(appName, licenseVersion, ErrorCode.LicenseNotFound);
            }
            return productLicense[0];
        }

        /// <summary>
        /// Reads straight from the store with no splash screens and no online check; the store
        /// returns the matches in a list sorted by a date key, and the valid ones are turned into
        /// ProductLicense objects with copied feature lists.
        /// </summary>
        public IProductLicense[] GetLicenses(string appName, int licenseVersion, LicenseType licenseType)
        {
            if (appName == null)
            {
                throw new ArgumentNullException("appName");
            }

            // Only the four known license types are accepted; this check is outside the try, so
            // its exception reaches the caller unwrapped.
            if ((licenseType != LicenseType.Commercial) && (licenseType != LicenseType.Evaluation) && (licenseType != LicenseType.EvalExtension) && (licenseType != LicenseType.FreeTool))
            {
                throw new UnknownLicenseTypeException();
            }

            List<IProductLicense> productLicenses = new List<IProductLicense>();

            try
            {
                SortedList<DateTime, ILicense> arrLicense = licenseStore.RetrieveLicenses(appName, licenseVersion, licenseType);
                // An empty result is turned into "not found" here. It is thrown inside the try, so
                // the generic catch below wraps it in ValteMexLicensingException.
                if (arrLicense.Count == 0)
                {
                    throw new ProductLicenseNotFoundException(appName, licenseVersion, ErrorCode.LicenseNotFound);
                }
                
                // Licenses that fail validation are dropped here, which can leave the result empty
                // even though the store had entries.
                IList<ILicense> filteredValidLicenses = Utility.GetValidLicenses(arrLicense.Values);
                
                foreach (ILicense license in filteredValidLicenses)
                {
                    List<LicenseFeature> licenseFeatures = new List<LicenseFeature>();

                    foreach (IFeature licenseFeature in license.Features)
                    {
                        licenseFeatures.Add(new LicenseFeature(licenseFeature.Name, licenseFeature.FeatureValue));
                    }

                    // A null activation key becomes an empty string, and ExpirationDateInDays is
                    // cast to int for the constructor.
                    productLicenses.Add(new ProductLicense(license.ProductName, license.LicenseVersion, license.DisplayName, 
                        license.ActivationKey ?? string.Empty, license.LicenseType, license.AbsoluteExpirationDate, (int)license.ExpirationDateInDays, licenseFeatures.ToArray(), 
                        license.Upgradable, license.MaintenanceExpiration, license.LicenseFamilyId));
                }
            }
            catch (LicenseStoreException ex)
            {
                // Any store failure is reported to the caller as a plain not-found for this
                // product and version.
                Logger.Log.Error("License not found", ex);
                throw new ProductLicenseNotFoundException(appName, licenseVersion, ErrorCode.LicenseNotFound);
            }
            catch (Exception ex)
            {
                // Everything else, including a failure while building a ProductLicense, surfaces
                // as a licensing exception with the original as inner exception.
                Logger.Log.Error("License error", ex);
                throw new ValteMexLicensingException(ex.Message, ErrorCode.None, ex);
            }

            return productLicenses.ToArray();
        }

        [Obsolete("This method is obsolete and does not support new Gen3 licensing features. Use IProductLicense GetLicense(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck)", ObsoleteAsError)]
        public IProductLicense GetLicense(string productName, string productVersion, bool interactive, DateTime productRtmDate)
        {
            // reload is true, so at most one splash screen and one re-query can happen inside
            // GetLicensesInternal.
            List<ProductLicense> licenses = GetLicensesInternal(productName, LicenseHelper.GetProductVersionFromProductVersionString(productVersion),
                LicenseHelper.GetLicenseVersionFromProductVersion(productVersion), productRtmDate, interactive, true);

            if (licenses.Count == 0)
            {
                throw new ProductLicenseNotFoundException(productName, LicenseHelper.GetLicenseVersionFromProductVersion(productVersion), ErrorCode.LicenseNotFound);
            }

            return licenses[0];
        }

        [Obsolete("This method is obsolete and does not support new Gen3 licensing features. Use IProductLicense GetLicense(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck)", ObsoleteAsError)]
        public IProductLicense GetLicense(string productName, Version appVersion, bool interactive, DateTime productRtmDate)
        {
            if (appVersion == null)
            {
                throw new ArgumentNullException("appVersion");
            }

            // Only the major component is used, formatted with invariant culture, and the string
            // overload then parses it back into version data.
            return GetLicense(productName, appVersion.Major.ToString(CultureInfo.InvariantCulture), interactive, productRtmDate);
        }

        /// <summary>
        /// The interactive flag allows splash screens; reload marks the first pass. Each recursive
        /// call passes reload false, so a second pass never shows UI and never recurses again.
        /// </summary>
        protected List<ProductLicense> GetLicensesInternal(string productName, ProductVersionData productVersion, int licenseVersion, DateTime productRtmDate, bool interactive, bool reload)
        {
            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }

            Logger.Log.DebugFormat("Getting license {0}:{1}", productName, licenseVersion);

            ILicense[] licenses;

            try
            {
                // This may throw not-found itself, or return null or an empty array; both outcomes
                // are handled below in the same way.
                licenses = Utility.GetProductLicenses(productName, licenseVersion);
            }
            catch (LicenseStoreException ex)
            {
                Logger.Log.Error("License store exception", ex);
                throw new ProductLicenseNotFoundException(productName, licenseVersion, ErrorCode.LicenseNotFound);
            }
            catch (ProductLicenseNotFoundException ex)
            {
                // On the first interactive pass the user gets the no-license splash, perhaps
                // installing a license, and the query runs once more without UI.
                if (interactive && reload)
                {
                    Logger.Log.Debug("Product license not found, showing UI");
                    UI.SplashDriver.RunNoLicenseInstalledSplash(productName, productVersion, licenseVersion, productRtmDate);
                    return GetLicensesInternal(productName, productVersion, licenseVersion, productRtmDate, true, false);
                }

                Logger.Log.Error("Product license not found", ex);
                // On a non-interactive or second pass the not-found exception goes to the caller
                // unchanged.
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("License error", ex);
                throw;
            }

            //In case we find issue with the license store
            //prompt the user again...hopefully they are conscientious
            //enough to report this issue.
            if (licenses == null || licenses.Length == 0)
            {
                if (interactive && reload)
                {
                    Logger.Log.Debug("No license installed splash");
                    UI.SplashDriver.RunNoLicenseInstalledSplash(productName, productVersion, licenseVersion, productRtmDate);
                    return GetLicensesInternal(productName, productVersion, licenseVersion, productRtmDate, true, false);
                }

                Logger.Log.Debug("No suitable license found");
                throw new ProductLicenseNotFoundException(productName, licenseVersion, ErrorCode.LicenseNotFound);
            }

            List<ProductLicense> availableLicenses = new List<ProductLicense>();

            // Fallback chain: each getter throws LicenseNotFoundException when it has nothing, and
            // that exception moves control to the next license kind.
            try
            {
                //look for commercial licenses
                Logger.Log.Debug("Getting commercial licenses");
                // Every valid commercial license is added, not just the first one.
                availableLicenses.AddRange(GetCommercialLicenses(licenses));
            }
            catch (LicenseNotFoundException)
            {
                //look for free tools
                try
                {
                    Logger.Log.Debug("Gettiong free tool license");
                    availableLicenses.Add(GetFreeToolLicense(licenses));
                }
                catch (LicenseNotFoundException)
                {
                    //try and get the eval
                    try
                    {
                        Logger.Log.Debug("Getting eval license");
                        // An evaluation that exists but is invalid or past its absolute date
                        // throws EvaluationExpiredException, which leads to the extension branch
                        // instead of the not-found branch.
                        ProductLicense evalLic = GetEvalLicense(licenses);
                        availableLicenses.Add(evalLic);
                        Logger.Log.Debug("Eval license found");

                        if (interactive && reload)
                        {
                            //Show Eval UI
                            RunLicenseSplash(evalLic, productVersion, licenseVersion, productRtmDate);
                            // After the trial splash the answer comes from the re-query, so a
                            // license installed from the splash is picked up.
                            return GetLicensesInternal(productName, productVersion, licenseVersion, productRtmDate, true, false);
                        }
                    }
                    catch (EvaluationExpiredException notFound)
                    {
                        Logger.Log.Debug("Evaluation expired", notFound);
                        //try and get the eval extension
                        try
                        {
                            Logger.Log.Debug("Getting eval extend");
                            ProductLicense evalExtLic = GetEvalExtLicense(licenses);
                            // Unlike the evaluation branch, the extension splash is followed by no
                            // re-query; the extension already found is what is returned.
                            availableLicenses.Add(evalExtLic);

                            if (interactive && reload)
                            {
                                //Show Eval Ext UI
                                RunLicenseSplash(evalExtLic, productVersion, licenseVersion, productRtmDate);                                
                            }
                        }
                        catch (Exception ex)
                        {
                            //not found, so eval expired.
                            Logger.Log.Debug("Eval extend expired", ex);

                            // Only an EvaluationExpiredException carries IsExtension; a missing or
                            // invalid extension throws LicenseNotFoundException and leaves
                            // isEvalExtExpired false.
                            EvaluationExpiredException notFound2 = ex as EvaluationExpiredException;

                            bool isEvalExtExpired = false;
                            if (notFound2 != null)
                            {
                                isEvalExtExpired = notFound2.IsExtension;
                            }

                            bool isEvalExtended = false;
                            // Whether extension is allowed is checked only while an extension has
                            // not itself expired, and it feeds the expired splash.
                            if (!isEvalExtExpired)
                            {
                                isEvalExtended = EvaluationExtensionSupported(licenses);
                            }

                            // This path adds nothing. For example, an expired trial with no
                            // extension on a first interactive pass shows the expired splash,
                            // falls through to the retry below, and returns an empty list.
                            if (interactive && reload)
                            {
                                UI.SplashDriver.RunExpiredSplash(productName, productVersion, licenseVersion, isEvalExtExpired, Utility.FreeToolLicenseFileExists(), isEvalExtended, productRtmDate);
                            }
                        }
                    }
                    catch (LicenseNotFoundException notFound)
                    {
                        // Reached when no evaluation license exists at all; a valid free-tool
                        // license is the final fallback.
                        Logger.Log.Debug("License not found", notFound);
                        try
                        {
                            Logger.Log.Debug("Getting selected license");
                            availableLicenses.Add(GetSelectedLicense(licenses));
                        }
                        catch (LicenseNotFoundException)
                        {
                            //not found, so none are installed
                            if (interactive && reload)
                            {
                                Logger.Log.Debug("Showing License not installed UI");
                                UI.SplashDriver.RunNoLicenseInstalledSplash(productName, productVersion,licenseVersion, productRtmDate);
                                return GetLicensesInternal(productName, productVersion, licenseVersion, productRtmDate, true, false);
                            }
                            
                            // On the first non-interactive pass nothing is thrown here; the empty
                            // list instead triggers the single retry below, and that retry throws
                            // from this line.
                            if (!reload)
                            {
                                Logger.Log.Error("Product license not found");
                                throw new ProductLicenseNotFoundException(productName, licenseVersion, ErrorCode.LicenseNotFound);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure not handled above, including the not-found thrown just before, is
                // logged and rethrown unchanged.
                Logger.Log.Error("License error", ex);
                throw;
            }

            if (availableLicenses.Count == 0)
            {
                // A first pass that ends empty gets one silent retry; a second pass returns the
                // empty list as it is.
                if (reload)
                {
                    return GetLicensesInternal(productName, productVersion, licenseVersion, productRtmDate, false, false);
                }
            }

            return availableLicenses;
        }

        /// <summary>
        /// Lists installed licenses for every product without UI; any failure is logged and the
        /// licenses gathered so far are returned.
        /// </summary>
        public IProductLicense[] GetLicenses()
        {
            List<IProductLicense> licenses = new List<IProductLicense>();

            try
            {
                var list = licenseStore.RetrieveLicenses();
                if (list != null && list.Count > 0)
                {
                    // Each sorted list holds one product's licenses in ascending order of their
                    // date key.
                    foreach (SortedList<DateTime, ILicense> arrLicense in list)
                    {
                        ILicense fallbackLicense = null;
                        bool retrieveFallback = true;

                        foreach (ILicense license in arrLicense.Values)
                        {
                            // Cumulative licenses are always listed, valid or not, and do not
                            // affect the fallback choice.
                            if (Utility.IsCumulativeLicense(license))
                            {
                                licenses.Add(new ProductLicense(license));
                            }
                            else if (Utility.ValidateLicensePredicate(license))
                            {
                                // Once one valid license is seen, no invalid fallback is reported
                                // for this group.
                                retrieveFallback = false;
                                licenses.Add(new ProductLicense(license));
                            }
                            else if (retrieveFallback)
                            {
                                // Overwritten by each later invalid license, so with keys t1
                                // invalid A and t2 invalid B and nothing valid, only B is listed.
                                fallbackLicense = license;
                            }
                        }

                        if (retrieveFallback && fallbackLicense != null)
                        {
                            licenses.Add(new ProductLicense(fallbackLicense));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Error getting licenses", ex);
            }

            return licenses.ToArray();
        }

        /// <summary>
        /// Gets all active licenses .
        /// </summary>
        /// <param name="NewestVersionOnly">True to exclude older version of installed license.</param>
        /// <returns></returns>
        public IProductLicense[] GetActiveLicenses(bool NewestVersionOnly)
        {
            // First used to skip name and version pairs already resolved; cleared later and reused
            // keyed by product name alone.
            Dictionary<string, bool> processedLicnses = new Dictionary<string, bool>(StringComparer.InvariantCulture);
            List<KeyValuePair<IProductLicense, double>> activeLicenses = new List<KeyValuePair<IProductLicense, double>>();

            foreach (IProductLicense license in GetLicenses())
            {
                // The newline separator keeps name and version from running together into one
                // ambiguous key.
                string key = license.LicenseVersion + Environment.NewLine + license.ProductName;

                if (!processedLicnses.ContainsKey(key))
                {
                    try
                    {
                        string productName = license.ProductName;

                        // Missing additional data falls back to a default object, so the product
                        // version passed on is that object's default.
                        AdditionalLicenseData data = GetAdditionalLicenseData(license.ProductName, license.LicenseVersion) ?? new AdditionalLicenseData();

                        // Non-interactive and with no reload, so no splash is shown and an
                        // unresolved license throws; the throw is caught below and the license
                        // skipped.
                        List<ProductLicense> productLicenses = GetLicensesInternal(productName, data.ProductVersion, license.LicenseVersion, DateTime.MinValue, false, false);

                        if (productLicenses.Count == 0)
                        {
                            // The key is not marked here, so a later license with the same name
                            // and version is tried again.
                            continue;
                        }

                        ProductLicense first = productLicenses[0];

                        // The license version is stored as a double so the list can be sorted by
                        // it.
                        activeLicenses.Add(new KeyValuePair<IProductLicense, double>(
                            first, license.LicenseVersion));

                        processedLicnses[key] = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Debug(ex.Message);
                    }
                }
            }

            List<IProductLicense> selectedLicenses = new List<IProductLicense>();

            processedLicnses.Clear();

            //Sort ByVersion
            activeLicenses.Sort(delegate(KeyValuePair<IProductLicense, double> a, KeyValuePair<IProductLicense, double> b)
            {
                // b is compared with a, which sorts from highest license version to lowest.
                return b.Value.CompareTo(a.Value);
            });

            foreach (KeyValuePair<IProductLicense, double> pair in activeLicenses)
            {
                // With NewestVersionOnly only the first entry per product name survives: for
                // versions 5 and 3 of one product, only 5 is returned.
                if (!NewestVersionOnly || !processedLicnses.ContainsKey(pair.Key.ProductName))
                {
                    processedLicnses[pair.Key.ProductName] = true;

                    selectedLicenses.Add(pair.Key);
                }
            }

            return selectedLicenses.ToArray();
        }

        public long GetInternalStateHint()
        {
            // Passed straight to the store; this class does not interpret the value.
            return licenseStore.GetInternalStateHint();
        }

        [Obsolete("This method is obsolete. Use GetActivationWizard(string appName, string productVersion, int licenseVersion, DateTime productRtmDate) instead.", ObsoleteAsError)]
        public static Form GetActivationWizard(string appName, string productVersion, DateTime productRtmDate)
        {
            var licenseVersion = LicenseHelper.GetLicenseVersionFromProductVersion(productVersion);
            // Being static, the method cannot use an instance store and opens the singleton store
            // itself.
            var store = new SingletonLicenseStoreFactory().CreateLicenseStore();

            AdditionalLicenseData additionlLicData = null;
            try
            {
                // A failure to read stored data only loses the product version, which then becomes
                // ProductVersionData.Empty.
                additionlLicData = store.GetAdditionalLicenseData(appName, licenseVersion);
            }
            catch(Exception ex)
            {
                Logger.Log.Debug(String.Format("Unable to get license additional data for license {0}:{1}.", 
                                               appName, 
                                               licenseVersion), ex);
            }

            return GetActivationWizard(appName, 
                                       additionlLicData != null ? additionlLicData.ProductVersion :  ProductVersionData.Empty, 
                                       licenseVersion, 
                                       productRtmDate);
        }

        /// <summary>
        /// Only packs the arguments into activation parameters and returns the wizard form; the
        /// caller decides how to show it.
        /// </summary>
        public static Form GetActivationWizard(string appName, ProductVersionData productVersion, int licenseVersion, DateTime productRtmDate)
        {
            if (appName == null)
            {
                throw new ArgumentNullException("appName");
            }

            ActivationParameters license = new ActivationParameters();
            license.ProductName = appName;
            license.ProductVersion = productVersion;
            license.LicenseVersion = licenseVersion;
            license.ProductRtmDate = productRtmDate;
            return new UI.wizardForm(license);
        }

        public static Form GetDeactivationWizard(IProductLicense[] licenses)
        {
            if (licenses == null)
            {
                throw new ArgumentNullException("licenses");
            }

            // Returns the deactivation wizard unshown; the array is passed as given.
            return new UI.DeactivationWizardForm(licenses);
        }

        public static Form GetShowLimitationForm(string limitationText, string productName)
        {
            if (limitationText == null)
            {
                throw new ArgumentNullException("limitationText");
            }

            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }

            // The form is returned unshown, unlike ShowLimitation, which blocks on a modal dialog.
            return new UI.ShowLimitationForm(limitationText, productName);
        }

        public static void ShowLimitation(string limitationText, string productName)
        {
            if (limitationText == null)
            {
                throw new ArgumentNullException("limitationText");
            }

            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }

            UI.ShowLimitationForm limitation = new UI.ShowLimitationForm(limitationText, productName);            
            limitation.ShowDialog();
        }

        public static void ShowLimitation(string limitationText, string productName, string buttonText)
        {
            if (limitationText == null)
            {
                throw new ArgumentNullException("limitationText");
            }

            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }

            // Uses an empty product version, license version 0, no activation button and
            // DateTime.MinValue as release date.
            UI.ShowLimitationForm limitation = new UI.ShowLimitationForm(limitationText, buttonText, productName, ProductVersionData.Empty, 0, false, DateTime.MinValue);
            limitation.ShowDialog();
        }

        [Obsolete("This method is obsolete. Use ShowLimitation(string limitationText, string buttonText, string productName, ProductVersionData productVersion, int licenseVersion, bool showActivationButton, DateTime productRtmDate) instead.", ObsoleteAsError)]
        public static void ShowLimitation(string limitationText, string buttonText, string productName, string productVersion, bool showActivationButton, DateTime productRtmDate)
        {
            ShowLimitation(limitationText, buttonText, productName, LicenseHelper.GetProductVersionFromProductVersionString(productVersion), 
                LicenseHelper.GetLicenseVersionFromProductVersion(productVersion), showActivationButton, productRtmDate);
        }

        public static void ShowLimitation(string limitationText, string buttonText, string productName, ProductVersionData productVersion, int licenseVersion, bool showActivationButton, DateTime productRtmDate)
        {
            if (limitationText == null)
            {
                throw new ArgumentNullException("limitationText");
            }

            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }

            // buttonText is not checked and is passed as given.
            if (productVersion == null)
            {
                throw new ArgumentNullException("productVersion");
            }

            UI.ShowLimitationForm limitation = new UI.ShowLimitationForm(limitationText, buttonText, productName, productVersion, licenseVersion, showActivationButton, productRtmDate);
            limitation.ShowDialog();
        }

        private static ProductLicense GetSelectedLicense(ILicense[] licenses)
        {
            // Keeps only free-tool licenses that pass validation; the first match in the filtered
            // order wins.
            ILicense[] selectedLicenses = Utility.FilterLicenses(licenses, delegate(ILicense l) { return l.LicenseType == LicenseType.FreeTool && Utility.ValidateLicensePredicate(l); });

            if (selectedLicenses != null && selectedLicenses.Length > 0)
            {
                ILicense selectedLicense = null;
                foreach (ILicense l in selectedLicenses)
                {
                    selectedLicense = l;
                    break;
                }

                if (selectedLicense != null)
                {
                    return new ProductLicense(selectedLicense);
                }
            }

            Logger.Log.Debug("Commercial license not found.");
            // Signals the caller's chain to stop looking; the exception carries the Commercial
            // type name.
            throw new LicenseNotFoundException(LicenseType.Commercial.ToString());
        }

        private static void RunLicenseSplash(IProductLicense license, ProductVersionData productVersion, int licenseVersion, DateTime productRtmDate)
        {
            // Only free-tool, evaluation and extension licenses have a splash; any other type
            // shows nothing.
            switch (license.LicenseType)
            {
                case LicenseType.FreeTool:
                    UI.SplashDriver.RunFreeToolSplash(license.ProductName, productVersion, licenseVersion, productRtmDate);
                    break;
                case LicenseType.Evaluation:
                case LicenseType.EvalExtension:
                    // Days left come from the license's Expiration, and the splash is also told
                    // whether a free-tool license file is available.
                    Int32 days_left = LicenseStore.DetermineDaysLeft(license.Expiration);
                    Boolean free_tool_available = Utility.FreeToolLicenseFileExists();
                    UI.SplashDriver.RunTrialSplash(license.ProductName, productVersion, licenseVersion, days_left, (license.LicenseType == LicenseType.EvalExtension), free_tool_available, productRtmDate);
                    break;
                default:
                    break;
            }
        }

        private static IEnumerable<ProductLicense> GetCommercialLicenses(ILicense[] licenses)
        {
            // A license counts only if it is commercial and passes validation; every match is
            // returned.
            ILicense[] selectedLicenses = Utility.FilterLicenses(licenses,
                                               delegate(ILicense l)
                                               {
                                                   return
                                                       l.LicenseType == LicenseType.Commercial
                                                       && Utility.ValidateLicensePredicate(l);
                                               });

            List<ProductLicense> selectedProductLicenses = new List<ProductLicense>();

            if (selectedLicenses != null && selectedLicenses.Length > 0)
            {
                foreach (ILicense lic in selectedLicenses)
                {
                    selectedProductLicenses.Add(new ProductLicense(lic));
                }
            }

            if (selectedProductLicenses.Count == 0)
            {
                Logger.Log.Debug("Commercial license not found");
                // Thrown rather than returning empty, because GetLicensesInternal relies on this
                // exception to move on to the free-tool check.
                throw new LicenseNotFoundException(LicenseType.Commercial.ToString());
            }

            Logger.Log.Debug("Found valid commercial licenses");

            return selectedProductLicenses;
        }

        /// <summary>
        /// Separates the two failure cases the chain needs: no evaluation at all throws
        /// LicenseNotFoundException, while evaluations that all fail validation throw
        /// EvaluationExpiredException holding all of them.
        /// </summary>
        private static ProductLicense GetEvalLicense(ILicense[] licenses)
        {
            ILicense[] filteredLicenses = Utility.FilterLicenses(licenses,
                                                                 delegate(ILicense l)
                                                                     {
                                                                         return
                                                                             l.LicenseType == LicenseType.Evaluation;
                                                                     });

            if (filteredLicenses == null || filteredLicenses.Length == 0)
            {
                Logger.Log.Error("No eval license found");
                throw new LicenseNotFoundException(LicenseType.Evaluation.ToString());
            }

            ILicense[] notExpiredLicenses = Utility.FilterLicenses(filteredLicenses, Utility.ValidateLicensePredicate);

            if (notExpiredLicenses == null || notExpiredLicenses.Length == 0)
            {
                //all provided license are invalid, so throw exception indicating expiration
                Logger.Log.Debug("Eval license expired");
                throw new EvaluationExpiredException(filteredLicenses);
            }

            ILicense eval = notExpiredLicenses[0];
            if (eval != null)
            {
                // The first valid evaluation is also checked against local time; reaching its
                // absolute date counts as expired even if validation passed.
                if (eval.AbsoluteExpirationDate <= DateTime.Now)
                {
                    throw new EvaluationExpiredException(filteredLicenses);
                }

                Logger.Log.Debug("Found valid eval license");
                //valid evaluation available
                return new ProductLicense(eval);
            }
            Logger.Log.Error("No Commercial license found");
            throw new LicenseNotFoundException(LicenseType.Commercial.ToString());
        }

        private static ProductLicense GetEvalExtLicense(ILicense[] licenses)
        {
            ILicense[] filteredLicenses = Utility.FilterLicenses(licenses,
                                                                 delegate(ILicense l)
                                                                 { return l.LicenseType == LicenseType.EvalExtension; });

            // Both a missing extension and an all-invalid extension set throw not-found, so only
            // the absolute-date check below reports the extension as expired.
            if (filteredLicenses == null || filteredLicenses.Length == 0)
            {
                Logger.Log.Debug("No extended eval license found");
                throw new LicenseNotFoundException(LicenseType.EvalExtension.ToString());
            }

            ILicense[] notExpiredLicenses = Utility.FilterLicenses(filteredLicenses, Utility.ValidateLicensePredicate);

            if (notExpiredLicenses == null || notExpiredLicenses.Length == 0)
            {
                Logger.Log.Debug("No extended eval license found");
                throw new LicenseNotFoundException(LicenseType.EvalExtension.ToString());
            }

            ILicense evalExt = notExpiredLicenses[0];
            if (evalExt != null)
            {
                if (evalExt.AbsoluteExpirationDate <= DateTime.Now)
                {
                    Logger.Log.Debug("No suitable license found");
                    throw new EvaluationExpiredException(filteredLicenses);
                }

                Logger.Log.Debug("Extended eval license found");
                //valid evaluation available
                return new ProductLicense(evalExt);
            }

            Logger.Log.Debug("No eval extension license found");
            //not found eval license that has not expired
            throw new LicenseNotFoundException(LicenseType.EvalExtension.ToString());
        }

        private static ProductLicense GetFreeToolLicense(ILicense[] licenses)
        {
            // Filters by type first, then by validation; the first valid free-tool license in
            // filtered order is returned.
            ILicense[] filteredLicenses = Utility.FilterLicenses(licenses, delegate(ILicense l) { return l.LicenseType == LicenseType.FreeTool; });

            if (filteredLicenses == null || filteredLicenses.Length == 0)
            {
                Logger.Log.Debug("No free tool license found");
                throw new LicenseNotFoundException(LicenseType.FreeTool.ToString());
            }

            ILicense[] notExpiredLicenses = Utility.FilterLicenses(filteredLicenses, Utility.ValidateLicensePredicate);

            if (notExpiredLicenses== null || notExpiredLicenses.Length == 0)
            {
                Logger.Log.Debug("No free tool license found");
                throw new LicenseNotFoundException(LicenseType.FreeTool.ToString());
            }

            ILicense freeTool = notExpiredLicenses[0];
            if (freeTool != null)
            {
                Logger.Log.Debug("Free tool license found");
                //valid freetool available
                return new ProductLicense(freeTool);
            }
            Logger.Log.Debug("No free tool license found");
            //not found free tool license that has not expired
            throw new LicenseNotFoundException(LicenseType.FreeTool.ToString());
        }

        /// <summary>
        /// Determines whether evaluation licese extension feature is supported for current product.
        /// </summary>
        /// <param name="productLicenses">Collection of product licenses.</param>
        /// <returns>True if feature is supported, false otherwise.</returns>
        internal static bool EvaluationExtensionSupported(ILicense[] productLicenses)
        {
            if (productLicenses == null)
            {
                throw new ArgumentNullException("productLicenses");
            }

            ILicense[] filteredLicenses = Utility.FilterLicenses(productLicenses,
                delegate(ILicense l)
                {
                    return l.LicenseType == LicenseType.Evaluation;
                });

            if (filteredLicenses == null || filteredLicenses.Length == 0)
            {
                return false;
            }

            foreach (ILicense license in filteredLicenses)
            {
                foreach (IFeature feature in license.Features)
                {
                    // The first matching feature ends the scan: a value of 0 returns false even if
                    // a later evaluation license would allow extension.
                    if (string.Compare(feature.Name, AllowEvaluationExtensionFeatureName, true,
                                       CultureInfo.InvariantCulture) == 0)
                    {
                        return feature.FeatureValue == 1;
                    }
                }

                //If license doesn't have specific feature, then Toolset is allowed to extend eval.
                if (string.Compare(license.ProductName, "Toolset", true, CultureInfo.InvariantCulture) == 0)
                {
                    return true;
                }
            }

            // Also returned when no evaluation licenses exist at all.
            return false;
        }

        /// <summary>
        /// Activates license via Silent Activation procedure.
        /// </summary>
        /// <param name="activationDetails">Activation details.</param>
        /// <returns>Response object, or null if activation failed.</returns>
        public static LARW.LicenseActivationResponse ActivateLicenseOnline(ActivationDetails activationDetails)
        {
            try
            {
                //Configuration info
                ActivationGen3 act = new ActivationGen3();

                // Do the actual call
                IAsyncResult ar = act.BeginActivateLicense(activationDetails, activationDetails.FirstName, activationDetails.LastName, activationDetails.EmailAddress, activationDetails.PhoneNumber, ActivationResultCallback, activationDetails.Proxy);
                // Completion is detected by checking IsCompleted every 50 ms, which blocks the
                // calling thread for the whole request.
                while (ar.IsCompleted == false)
                {
                    Thread.Sleep(50);
                }

                LARW.LicenseActivationGen3Response response = act.EndActivateLicense(ar);
                // Any failure during begin, wait or end is logged and turns into a null return
                // rather than an exception.
                return response;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Exception occured during silent online activation.", ex);
            }

            return null;
        }

        /// <summary>
        /// Given to BeginActivateLicense as its completion callback; completion is found by the
        /// polling loop above.
        /// </summary>
        private static void ActivationResultCallback(IAsyncResult ar)
        {
        }
    }
}
