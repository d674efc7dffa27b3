/*
 * Sets up and maintains a local license store: it checks that the store's services are present,
 * loads RTM dates and evaluation license files for the registered modules, and purges, filters or
 * force-expires licenses. Almost every public entry point first checks IsInvalidState and stops
 * with false, or returns early, when the offline management or inventory service is missing or the
 * inventory reports itself corrupt. InitializeServices drives startup in a fixed order: blanket
 * cleanup on license servers, registering the RTM bypass callback, writing version and RTM data,
 * and then importing evaluation files. The module inventory supplies the products, versions and
 * license file paths that drive most operations. The registry reader and a lazily created
 * LicenseServiceHelper decide which evaluation files apply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Licensing.Filters;
using ValteMex.Orion.Licensing.Helpers;
using ValteMex.Orion.Licensing.Store;

namespace ValteMex.Orion.Licensing.Initialization
{
    internal class StoreInitialization<T> : ILicenseServicesInitiator<T> where T : ILicenseServices
    {
        private static readonly Logging.Log Log = new Logging.Log();

        private readonly IModuleInventory _moduleInventory;
        private readonly MachineConfiguration _configuration;
        private readonly ILicenseFiltersRepository _filtersRepository;
        private readonly IDeactivationReceiptRepository _receiptsRepo;

        /// <summary>
        /// Settable so a caller can supply its own helper. When it is still null,
        /// FilterEvalLicenses creates a LicenseServiceHelper from LicenseServices and
        /// RegistryReader and keeps it for later calls.
        /// </summary>
        public ILicenseServiceHelper licenseServiceHelper { get; set; }
        public T LicenseServices { get; }
        public EvalInitialization EvalInitialization { get; }
        private IRegistryReader RegistryReader { get; }

        public StoreInitialization(
            T services,
            IModuleInventory moduleInventory,
            MachineConfiguration configuration,
            ILicenseFiltersRepository filtersRepository,
            IDeactivationReceiptRepository receipts,
            IRegistryReader registry)
        {
            // Checked before anything else because EvalInitialization is built from services on
            // the next lines. The other dependencies are checked afterwards, so a null services
            // argument is reported first.
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }
            LicenseServices = services;
            EvalInitialization = new EvalInitialization(services);
            RegistryReader = registry ?? throw new ArgumentNullException(nameof(registry));
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _moduleInventory = moduleInventory ?? throw new ArgumentNullException(nameof(moduleInventory));
            _filtersRepository = filtersRepository ?? throw new ArgumentNullException(nameof(filtersRepository));
            _receiptsRepo = receipts ?? throw new ArgumentNullException(nameof(receipts));
        }

        /// <summary>
        /// True when either required service is missing or the inventory is marked corrupt. The
        /// inventory service is looked up twice, once for null and once for IsCorrupt, and the
        /// lookup short-circuits after the first failing test.
        /// </summary>
        public bool IsInvalidState
        {
            get
            {
                return LicenseServices.GetService<IOfflineManagement>() == null
                    || LicenseServices.GetService<ILicenseInventory>() == null
                    || LicenseServices.GetService<ILicenseInventory>().IsCorrupt;
            }
        }

        /// <summary>
        /// Serves as the "rtm.bypass" callback. It returns true only for a license that
        /// IsOrionLicense accepts and that no registered module matches on both name (ignoring
        /// case) and version. Example: for a detail with product "abc" and version 3, a module
        /// "ABC" with version 3 gives false, while a module "ABC" with only version 2 gives true.
        /// Licenses rejected by IsOrionLicense always give false.
        /// </summary>
        internal static bool ByPassRtmOnUninstalledProduct(ILicenseDetail detail, IModuleInventory moduleInventory)
        {
            if (!detail.IsOrionLicense())
                return false;

            ModuleInventory.Entry[] registeredModules = moduleInventory.Modules()
                .ToArray();

            return !registeredModules.Any(x => string.Equals(x.LicenseName, detail.ProductName, StringComparison.OrdinalIgnoreCase)
                                               && x.LicenseVersion == detail.LicenseVersion);
        }

        /// <summary>
        /// Returns false only when the store is invalid. Failures in the later steps are logged or
        /// skipped and still end in true.
        /// </summary>
        public bool InitializeServices()
        {
            if (IsInvalidState)
            {
                Log.Error("Can not initialize services - Gen4 License Store indicates it is corrupt.");
                return false;
            }

            if (_configuration.IsLicenseServer)
            {
                // Runs before RTM dates and evaluation files are written, so those steps see the
                // inventory after the blanket licenses have been removed.
                PurgeExtraneousAdditionalBlanketLicenses();
            }

            // The result is null when no IUndocumented service is registered, and the callback is
            // then not installed. The lambda captures _moduleInventory, so each check sees the
            // modules that are current when it runs.
            bool? result = LicenseServices.GetService<IUndocumented>()?.Set<Func<ILicenseDetail, bool>>("rtm.bypass", detail =>
                ByPassRtmOnUninstalledProduct(detail, _moduleInventory));
            Log.Debug($"Initialized RTM bypass: {result}");

            InitializeRtmDates();
            InitializeEvaluationFiles();
            return true;
        }

        /// <summary>
        /// Hands the license services to the caller's delegate and passes its result back. A null
        /// delegate counts as failure.
        /// </summary>
        public bool ConfigureProxy(Func<ILicenseServices, bool> configureProxy)
        {
            if (configureProxy == null)
                return false;
            return configureProxy(LicenseServices);
        }

        /// <summary>
        /// Not being a license server, or being a demo server, counts as success with nothing done.
        /// Only a real license server enables sync.
        /// </summary>
        public bool InitializeBackgroundSync()
        {
            if (IsInvalidState)
            {
                Log.Error("Can not initialize background sync due to invalid status.");
                return false;
            }

            if (!_configuration.IsLicenseServer)
            {
                Log.Debug("Skipped initialization of background synch.");
                return true;
            }

            if (_configuration.IsDemoServer)
            {
                Log.Debug("Skipped initialization of background synch, because you are in demo mode.");
                return true;
            }

            return InitializeSync(LicenseServices);
        }

        /// <summary>
        /// Fails only when the framework management service is absent. Otherwise it adds the site
        /// identifier before background sync is switched on.
        /// </summary>
        private static bool InitializeSync(ILicenseServices services)
        {
            var mgmrt = services.GetService<IFrameworkManagement>();
            if (mgmrt == null)
                return false;

            mgmrt.AddSiteIdentifier(OrionCommonConfigurationDuped.OrionImprovementUserID);
            mgmrt.AllowBackgroundSync = true;
            return true;
        }

        /// <summary>
        /// For each module it prepares the inventory entry with PrepareForNoEvalActivate. It then
        /// copies the module's Version and RtmDate onto the version details, but only for the
        /// values that are set, so missing values never overwrite stored ones.
        /// </summary>
        private void InitializeRtmDates()
        {
            if (IsInvalidState)
            {
                Log.Error("Product version detail init - Gen4 License Store indicates it is corrupt.");
                return;
            }

            var moduleEntries = _moduleInventory.Modules().ToArray();
            Log.DebugFormat("Initializing {0} product version details.", moduleEntries.Length);

            var exiprirationContainer = LicenseServices.GetService<ILicenseInventory>();

            foreach (var entry in moduleEntries)
            {
                var details = new ProductDetails { LicenseTemplateId = entry.LicenseTemplateId, PrepareForNoEvalActivate = true };
                // A null detail or null version details means the inventory cannot handle this
                // module, so the module is skipped without an error.
                var licenseDetail = exiprirationContainer.Initialize(entry.LicenseName, entry.LicenseVersion, details);
                if (licenseDetail == null)
                    continue;

                var versionDetails = exiprirationContainer.ManageProductVersionDetails(licenseDetail);
                if (versionDetails == null)
                    continue;

                if (entry.Version != null)
                {
                    versionDetails.Version = entry.Version;
                }
                if (entry.RtmDate != null)
                {
                    Log.VerboseFormat("RTM date for {0} is now {1}", entry.LicenseName ?? entry.Name, entry.RtmDate.Value);
                    versionDetails.Rtm = entry.RtmDate.Value;
                }
            }
        }

        /// <summary>
        /// Each file is loaded in its own try block, so a missing or unreadable file is logged and
        /// the remaining files are still loaded.
        /// </summary>
        private void InitializeEvaluationFiles()
        {
            if (IsInvalidState)
            {
                Log.Error("Gen4 License Store indicates it is corrupt.");
                return;
            }

            var offline = LicenseServices.GetService<IOfflineManagement>();
            ModuleInventory.Entry[] moduleEntries = _moduleInventory.Modules().ToArray();

            var licenseFilesToLoad = FilterEvalLicenses(moduleEntries);

            foreach (var file in licenseFilesToLoad)
            {
                try
                {
                    LoadLicenseFileContent(file, offline);
                }
                catch (Exception ex)
                {
                    Log.Warn($"Unable to load license file '{file}' from disk.", ex);
                }
            }
        }

        /// <summary>
        /// Chooses which evaluation files to import, in order of precedence. First, an active
        /// commercial license returns an empty list, so no evaluation is activated. Next, if
        /// IsSocInstalled is true, only the network collector file is used. Otherwise each product
        /// from GetProductsToBeActivated is matched to a module by display short name or name,
        /// ignoring case. If that still finds nothing, the default scalability evaluation file is
        /// added as a last resort.
        /// </summary>
        internal List<string> FilterEvalLicenses(ModuleInventory.Entry[] moduleEntries)
        {
            var licenseFilesToLoad = new List<string>();

            if (licenseServiceHelper == null)
            {
                licenseServiceHelper =  new LicenseServiceHelper(this.LicenseServices, this.RegistryReader);
            }

            if (licenseServiceHelper.ExistActiveComLicense())
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("There is an active commercial product license in a license store. Evaluation license won't be activated.");
                }
                
                // The early return also bypasses the default fallback at the end, so the result
                // really stays empty in this case.
                return licenseFilesToLoad;
            }

            if (RegistryReader.IsSocInstalled())
            {
                licenseFilesToLoad.Add(Path.Combine(EvalInitialization.BasePath,
                    EvalInitialization.ObservabilityNetworkCollectorFileName));
                return licenseFilesToLoad;
            }

            var fileDir = new DirectoryInfo(EvalInitialization.BasePath);
            var productsToActivate = licenseServiceHelper.GetProductsToBeActivated();          
            foreach (var product in productsToActivate)
            {
                // A null DisplayShortName is replaced by an empty string so that Equals never
                // receives null. The first matching module wins.
                var license = moduleEntries.FirstOrDefault(m => 
                    product.Equals(m.DisplayShortName ?? String.Empty, StringComparison.InvariantCultureIgnoreCase) ||
                    product.Equals(m.Name, StringComparison.InvariantCultureIgnoreCase));

                if (license != null)
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("ModuleEntry found {0}", license.Name);
                    }

                    // Modules whose license name contains "Observability" (a case-sensitive check)
                    // have several edition files. Only the files for the detected edition are
                    // kept.
                    if (license.LicenseName.Contains("Observability"))
                    {
                        licenseFilesToLoad.AddRange(FilterObservabilityLicensesBasedOnEdition(license.LicenseFiles, RegistryReader));
                    }
                    else if (license.LicenseFiles.Any())
                    {
                        licenseFilesToLoad.AddRange(license.LicenseFiles);
                    }
                }
                else if (fileDir.Exists)
                {
                    //Here is the fallback, when can not find them in .xml
                    string licenseFiles = product + "-*.lic";
                    // Example: for product "Abc" the pattern is "Abc-*.lic", which matches files
                    // such as "Abc-Eval.lic" in BasePath. This lookup only runs when the directory
                    // exists.
                    licenseFilesToLoad.AddRange(fileDir.GetFiles(licenseFiles).Select(f => f.FullName));
                }
            }

            // The fallback file is added only when nothing else was found, so an explicit match
            // always takes precedence over it.
            if (licenseFilesToLoad.Count == 0)
            {
                Log.WarnFormat($"Could not find any evaluation license in installer name, " +
                               $"Observability-Advanced-Enterprise-Scale-Edition-Evaluation license will be imported. " +
                               $"Products to be activated {string.Join(",", productsToActivate)}");
                licenseFilesToLoad.Add(Path.Combine(EvalInitialization.BasePath,
                    EvalInitialization.ObservabilityAdvancedScalabilityLicenseFileName));
            }

            return licenseFilesToLoad;
        }

        /// <summary>
        /// Returns the mapped license name for the first installed product that appears in
        /// ShortcutToLicenseNameMap. A null array or no match yields the default edition name.
        /// </summary>
        private static string ObservabilityLicence(string[] installedProducts)
        {
            if (installedProducts == null)
            {
                return "Observability-Advanced-Enterprise-Scale-Edition-Evaluation";
            }

            foreach (var product in installedProducts)
            {
                if (EvalInitialization.ShortcutToLicenseNameMap.TryGetValue(product, out var requiredLicense))
                {
                    return requiredLicense;
                }
            }

            return "Observability-Advanced-Enterprise-Scale-Edition-Evaluation";
        }

        /// <summary>
        /// Keeps the files whose path contains the chosen edition name as a case-sensitive
        /// substring. The files that are dropped are logged as well as the ones that are kept.
        /// </summary>
        internal static string[] FilterObservabilityLicensesBasedOnEdition(string[] licenseFiles, IRegistryReader registryReader)
        {
            var defaultObservabilityLicense = ObservabilityLicence(registryReader.GetInstalledLicensedProducts());
            Log.DebugFormat("The following Observability licenses have been filtered out and will not be used: {0}", string.Join(", ", licenseFiles.Where(x => !x.Contains(defaultObservabilityLicense))));
            Log.DebugFormat("The following Observability license will be used: {0}", string.Join(", ", licenseFiles.Where(x => x.Contains(defaultObservabilityLicense))));
            return licenseFiles.Where(x => x.Contains(defaultObservabilityLicense)).ToArray();
        }

        /// <summary>
        /// Reads the whole file and passes it to LoadContent. A null result becomes an empty array,
        /// so nothing is logged. Results with status OK are logged at debug level and all others as
        /// warnings. The wording of each message depends on whether Details is null, not on the
        /// status.
        /// </summary>
        private static void LoadLicenseFileContent(string file, IOfflineManagement offline)
        {
            using (StreamReader reader = File.OpenText(file))
            {
                string content = reader.ReadToEnd();
                LoadLicenseResult[] results = offline.LoadContent(content)?.ToArray() ?? Enumerable.Empty<LoadLicenseResult>().ToArray();

                foreach (LoadLicenseResult res in results)
                {
                    Action<string> action = Log.Warn;
                    if (res.Status == LoadLicenseResult.State.OK)
                    {
                        action = Log.Debug;
                    }
                    action(res.Details != null
                               ? $"Loaded file: '{file}' successfully (Status:'{res.Status}')."
                               : $"Unable to load license file '{file}' due to error code '{res.Status}'.");
                }
            }
        }

        /// <summary>
        /// Deactivates every unexpired, non-evaluation license whose product is not in exceptFor
        /// (compared ignoring case). somethingToPurge tells the caller whether there was anything
        /// to deactivate. With nothing to purge the method returns true. It returns false when no
        /// receipts come back, and in that case the receipt is not saved.
        /// </summary>
        public bool PurgeProductLicences(out bool somethingToPurge, IEnumerable<string> exceptFor = null)
        {
            if (IsInvalidState)
            {
                Log.Error("Can not purge product licences - Gen4 License Store indicates it is corrupt.");
                somethingToPurge = false;
                return false;
            }

            var licences = LicenseServices.GetService<ILicenseInventory>();
            var offline = LicenseServices.GetService<IOfflineManagement>();
            var exceptForSet = new HashSet<string>(exceptFor ?? Enumerable.Empty<string>(), StringComparer.InvariantCultureIgnoreCase);
            var toDelete = licences
                .GetLicenses()
                .Where(l => !exceptForSet.Contains(l.ProductName) && !l.IsExpired && l.LicenseType != LicenseType.Evaluation)
                .ToList();

            somethingToPurge = toDelete.Any();
            if (!somethingToPurge)
                return true;

            var success = true;

            // deactivate and handle deactivation receipt
            var receipt = _receiptsRepo.InitializeFile();
            Log.Debug($"Requesting license deactivation using temporary receipt file {receipt}.");
            // Receipts are keyed by activation key. This lets the loop below tell, for each
            // license, whether its deactivation succeeded. Duplicate activation keys in the
            // receipts would make ToDictionary throw.
            var deletedLicences = offline.GetDeactivationReceipts(toDelete, receipt.FullPath).ToDictionary(r => r.ActivationKey);

            if (!deletedLicences.Any())
            {
                return false;
            }

            // The receipt is saved once any license has been deactivated, even if some others
            // failed.
            _receiptsRepo.Save(receipt);

            // physically remove licence entries from removed products
            foreach (var license in toDelete)
            {
                if (deletedLicences.ContainsKey(license.ActivationKey))
                {
                    Log.Debug($"({license.ProductName}) license with lic key '{license.ActivationKey}' deleted successfully.");
                }
                else
                {
                    Log.Warn($"({license.ProductName}) license with lic key '{license.ActivationKey}' deletion failed.");
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Adds a filter for every expired license not listed in exceptFor. A single failed filter
        /// makes the result false, but the remaining licenses are still processed.
        /// </summary>
        public bool FilterOutExpiredLicences(IEnumerable<string> exceptFor = null)
        {
            if (IsInvalidState)
            {
                Log.Error("Can not create filters for licences - Gen4 License Store indicates it is corrupt.");
                return false;
            }

            var licences = LicenseServices.GetService<ILicenseInventory>();
            var exceptForSet = new HashSet<string>(exceptFor ?? Enumerable.Empty<string>(), StringComparer.InvariantCultureIgnoreCase);
            var toFilter = licences
                .GetLicenses()
                .Where(l => !exceptForSet.Contains(l.ProductName) && l.IsExpired)
                .ToList();
            var success = true;

            // remove failed products from licences, so they were not loaded by agent
            // but leave them in offline management, so we are able to remove them from store
            foreach (var license in toFilter)
            {
                Log.Info($"Adding a filter for ({license.ProductName}).");
                var removed = _filtersRepository.AddLicenseFilter(license.ToFamilyIdentity(),
                    "Expired license removed", Contract.LicenseType.Installed);

                if (removed)
                {
                    Log.Debug($"({license.ProductName}) license added to filtered licences successfully.");
                }
                else
                {
                    Log.Warn($"Adding ({license.ProductName}) license to filtered licences failed.");
                }
                success &= removed;
            }
            return success;
        }

        /// <summary>
        /// Runs in two passes over the additional blanket subscription licenses found for the fixed
        /// product name and version. The first pass deletes every expired one. The second keeps the
        /// first unexpired one in inventory order and deletes the rest. Results of the individual
        /// deletions are only logged, so once the state is valid the method returns true.
        /// </summary>
        public bool PurgeExtraneousAdditionalBlanketLicenses()
        {
            if (IsInvalidState)
            {
                Log.Error("Can not purge blanket licences - Gen4 License Store indicates it is corrupt.");
                return false;
            }
            var licences = LicenseServices.GetService<ILicenseInventory>();
            var offline = LicenseServices.GetService<IOfflineManagement>();
            var additionalBlankets
                = licences.GetLicenses("Core", 2010, type => type == LicenseType.Subscription)
                          .Where(x => x.IsAdditionalBlanket())
                          .ToList();

            foreach (var blanket in additionalBlankets.Where(x => x.IsExpired))
            {
                Log.InfoFormat("Removing expired scalability temp key '{0}'", blanket.ActivationKey);
                var success = offline.DeleteLicense(blanket);
                Log.DebugFormat("{0} removed expired scalability temp key '{1}'", success ? "Successfully" : "Unsuccessfully", blanket.ActivationKey);
            }

            foreach (var blanket in additionalBlankets.Where(x => !x.IsExpired).Skip(1))
            {
                Log.InfoFormat("Removing extraneous scalability temp key '{0}'", blanket.ActivationKey);
                var success = offline.DeleteLicense(blanket);
                Log.DebugFormat("{0} removed extraneous scalability temp key '{1}'", success ? "Successfully" : "Unsuccessfully", blanket.ActivationKey);
            }
            
            return true;
        }

        /// <summary>
        /// True when the inventory holds at least one Observability license of the Evaluation type.
        /// </summary>
        public bool HasObservabilityEvalBeenActivated()
        {
            var licences = LicenseServices.GetService<ILicenseInventory>();
            return licences.GetLicenses().Any(l => l.IsObservabilityLicense() && l.LicenseType == LicenseType.Evaluation);
        }

        /// <summary>
        /// Builds a (name, version) pair for each module. When processLicenses is set, it adds the
        /// evaluation licenses found in each module's license files. Then it expires them all. If
        /// discovery fails for any module, the method returns false before any license has been
        /// expired.
        /// </summary>
        public bool ForceExpireEvals(bool processLicenses)
        {
            if (IsInvalidState)
            {
                Log.Error("Gen4 License Store indicates it is corrupt.");
                return false;
            }

            var moduleEntries = _moduleInventory.Modules().ToArray();
            var modulesFound = moduleEntries.Aggregate("", (total, entry) => $"{total} [{entry.LicenseName}:{entry.LicenseVersion}]").DefaultIfEmpty("NONE");
            Log.Info($"Found {moduleEntries.Length} module entries:{modulesFound}.");

            var availableLicenses = new List<Tuple<string, int>>(
                moduleEntries.Select(e => new Tuple<string, int>(e.LicenseName, e.LicenseVersion)));

            if (processLicenses)
            {
                foreach (var module in moduleEntries)
                {
                    if (module.LicenseFiles == null || module.LicenseFiles.Length == 0)
                        continue;

                    // A new LicenseDiscovery per module keeps the counters used by
                    // TryDiscoverLicenses from carrying over between modules.
                    var discover = new LicenseDiscovery(this.LicenseServices);
                    if (!discover.TryDiscoverLicenses(module.LicenseFiles, out var licenses))
                        return false;

                    availableLicenses.AddRange(licenses);
                }
            }

            return ExpireLicenses(availableLicenses);
        }

        /// <summary>
        /// Each of the three services must be present. Only licenses of the Evaluation type are
        /// expired. The ancillary store is written only when the expiration marked it dirty. Any
        /// exception is logged and reported as false.
        /// </summary>
        public bool ExpireEval(string productName, int licenseVersion)
        {
            var primaryStore = LicenseServices.GetService<IPersistentPrimaryStore>();
            var offline = LicenseServices.GetService<IOfflineInternalManagement>();
            var licenceInventory = LicenseServices.GetService<ILicenseInventory>();
            if (primaryStore == null || offline == null || licenceInventory == null)
            {
                Log.Error("Invalid License Store.");
                return false;
            }

            try
            {
                var details = new ProductDetails { PrepareForNoEvalActivate = true };
                var license = licenceInventory.Initialize(productName, licenseVersion, details);
                if (!AllowToExpire(license))
                    return false;

                if (!offline.ExpireEvaluation(license))
                {
                    Log.Warn($"Failed to force eval expiration of {license.ProductName}:{license.LicenseVersion}.");
                    return false;
                }

                if (primaryStore.AncillaryStore.IsDirty)
                {
                    primaryStore.AncillaryStore.Save();
                }
                Log.Debug($"Eval of {license.ProductName}:{license.LicenseVersion} has been forced to expire.");
                return true;
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to force eval expiration of {productName}:{licenseVersion} because of exception {ex}.");
                return false;
            }
        }

        /// <summary>
        /// Tuples compare by value, so Distinct expires each product and version pair only once.
        /// The loop stops at the first failure, and licenses expired before that point stay
        /// expired.
        /// </summary>
        private bool ExpireLicenses(IEnumerable<Tuple<string, int>> availableLicenses)
        {
            foreach (Tuple<string, int> license in availableLicenses.Distinct())
            {
                try
                {
                    if (!ExpireEval(license.Item1, license.Item2))
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed to force eval expiration of {license.Item1}:{license.Item2} because of exception {ex}.");
                    return false;
                }
            }

            return true;
        }

        private static bool AllowToExpire(ILicenseDetail license)
        {
            if (license.LicenseType == LicenseType.Evaluation)
            {
                return true;
            }

            Log.Debug($"Skipping expiration of license: ProductName: {license.ProductName}, LicenseVersion :{license.LicenseVersion}, LicenseType={license.LicenseType}.");
            return false;
        }

        /// <summary>
        /// Loads a module's license files through the store only to inspect them. It counts
        /// evaluation licenses as allowed and all other licenses as skipped.
        /// </summary>
        private class LicenseDiscovery
        {
            private readonly ILicenseStore _store;
            private readonly List<Tuple<string/*product*/, int/*version*/>> _allowedLicenses;
            private int _skippedFiles;

            public LicenseDiscovery(ILicenseServices services)
            {
                _store = services.GetService<ILicenseStore>();
                _allowedLicenses = new List<Tuple<string, int>>();
            }

            /// <summary>
            /// Succeeds only when allowed plus skipped equals the number of files. This assumes the
            /// filter is called exactly once for each file. Example: 3 files with 2 evaluations and
            /// 1 commercial give 2 + 1 = 3, which is a success. A file that produces no callback
            /// makes it fail. On failure the out value is null.
            /// </summary>
            public bool TryDiscoverLicenses(string[] licenseFiles, out IEnumerable<Tuple<string, int>> evalLicences)
            {
                foreach (var file in licenseFiles)
                {
                    _store.LoadNonNodeLockFile(file, LicenseFilter);
                    Log.Debug($"Processed license file: '{file}'.");
                }

                var success = _skippedFiles + _allowedLicenses.Count == licenseFiles.Length;
                evalLicences = success ? _allowedLicenses : null;
                return success;
            }

            /// <summary>
            /// Always returns false, so the store rejects every license it is offered. The callback
            /// serves only to record and count the licenses.
            /// </summary>
            private bool LicenseFilter(ILicenseDetail license)
            {
                if (AllowToExpire(license))
                {
                    _allowedLicenses.Add(new Tuple<string, int>(license.ProductName, license.LicenseVersion));
                }
                else
                {
                    ++_skippedFiles;
                }

                return false;
            }
        }
    }
}
