/*
 * Runs online license checks for installed product licenses and applies any update the licensing
 * service reports. A check picks which licenses to send, derives a machine ID from the store's
 * serial number, and asks the store for permission to sync. It then queries license status and,
 * when an update is reported, fetches its details. A per-product handler may veto the update;
 * otherwise the activate delegate is called. Phase events are raised at each step, and failures
 * surface through OnlineLicenseCheckFailed. ResetLicenses deactivates licenses synchronously and
 * then removes the successfully reset ones through LicenseManager.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.OnlineOperations;
using ValteMex.Licensing.Framework.Store;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Holds no per-check state besides the injected store, the two delegates, the event fields and
    /// MinOnlineCheckFrequency, so one instance can serve concurrent checks from thread pool
    /// threads.
    /// </summary>
    internal class OnlineLicenseManager : IOnlineLicenseManager
    {
        #region Static members

        /// <summary>
        /// Default interval in hours between online checks; every LicenseSyncParameters built here
        /// gets it as TimeSpan.FromHours(24).
        /// </summary>
        public const int DefaultOnlineCheckFrequencyH = 24;
        /// <summary>
        /// Anti-flooding floor in seconds; the constructor turns it into the
        /// MinOnlineCheckFrequency property, e.g. 60 becomes a one-minute TimeSpan.
        /// </summary>
        public const int MinOnlineCheckFrequencyS = 60;
        /// <summary>
        /// Static and mutable, so a change affects every instance; each LicenseSyncParameters built
        /// afterwards copies the current value.
        /// </summary>
        internal static double LicenseCheckFrequencyMultiplier = 1.0;

        #endregion

        #region Members

        // fields & properties
        private readonly ILicenseStore licenseStore;
        /// <summary>
        /// Asked once per license check for the product's update handler; a null handler means the
        /// update is activated without asking anyone.
        /// </summary>
        private readonly GetLicenseUpdateHandlerDelegate getUpdateHandlerDelegate;
        /// <summary>
        /// Invoked only after the update handler, if any, has allowed activation, with the new
        /// license, the current license and the product version used for the status request.
        /// </summary>
        private readonly ActivateLicenseDelegate activateLicenseDelegate;

        /// <summary>
        /// Every event field starts as an empty delegate and external Remove can never take that
        /// delegate out, so the field never becomes null and raising it needs no null check.
        /// </summary>
        private EventHandler<LicenseCheckFailedEventArgs> onlineCheckFailed = delegate { };

        /// <summary>
        /// Raised by DoOnlineLicenseCheck in order: Begin first, then GotStatus, GotLicenseDetails,
        /// and finally ActivationBlocked, or ActivatingLicense followed by End.
        /// </summary>
        private EventHandler<OnlineLicenseCheckPhaseEventArgs> onlineCheckBegin = delegate { };
        private EventHandler<OnlineLicenseCheckPhaseEventArgs> onlineCheckEnd = delegate { };
        private EventHandler<OnlineLicenseCheckPhaseEventArgs> onlineCheckGotStatus = delegate { };
        private EventHandler<OnlineLicenseCheckPhaseEventArgs> onlineCheckGotLicenseDetails = delegate { };
        private EventHandler<OnlineLicenseCheckPhaseEventArgs> onlineCheckActivatingLicense = delegate { };
        private EventHandler<OnlineLicenseCheckPhaseEventArgs> onlineCheckActivationBlocked = delegate { };
        /// <summary>
        /// Raised only by PerformBackgroundLicenseUpdateCheck when the store refuses the right to
        /// sync; TryToGetNewLicense returns silently in that case instead.
        /// </summary>
        private EventHandler<OnlineLicenseCheckPhaseEventArgs> onlineCheckTooFrequent = delegate { };

        #endregion

        #region Events

        /// <summary>
        /// Custom accessors replace the compiler's default ones with a lock-free compare-and-swap,
        /// so subscribing from several threads never loses a handler.
        /// </summary>
        public event EventHandler<LicenseCheckFailedEventArgs> OnlineLicenseCheckFailed
        {
            add
            {
                // Retry loop: snapshot the field, build the combined delegate, and publish it only
                // if no other thread swapped the field in the meantime; otherwise start again with
                // a fresh snapshot.
                for (; ; )
                {
                    var old = onlineCheckFailed;
                    var @new = (EventHandler<LicenseCheckFailedEventArgs>)Delegate.Combine(old, value);
                    // CompareExchange returns the value it found; if that equals the snapshot, the
                    // swap happened and the loop ends.
                    if (Interlocked.CompareExchange(ref onlineCheckFailed, @new, old) == old)
                        break;
                }
            }
            remove
            {
                for (; ; )
                {
                    var old = onlineCheckFailed;
                    // Removing a handler that was never added gives back the same delegate, so the
                    // swap still succeeds and the event is left unchanged.
                    var @new = (EventHandler<LicenseCheckFailedEventArgs>)Delegate.Remove(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckFailed, @new, old) == old)
                        break;
                }
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription pattern as OnlineLicenseCheckFailed; the handler
        /// fires as soon as a license check starts.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckBegin
        {
            add
            {
                for (; ; )
                {
                    var old = onlineCheckBegin;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Combine(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckBegin, @new, old) == old)
                        break;
                }
            }
            remove
            {
                for (; ; )
                {
                    var old = onlineCheckBegin;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Remove(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckBegin, @new, old) == old)
                        break;
                }
            }
        }

        /// <summary>
        /// Raised once a check reaches a final outcome: the status needs no update, no details came
        /// back, or activation completed.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckEnd
        {
            add
            {
                for (; ; )
                {
                    var old = onlineCheckEnd;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Combine(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckEnd, @new, old) == old)
                        break;
                }
            }
            remove
            {
                for (; ; )
                {
                    var old = onlineCheckEnd;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Remove(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckEnd, @new, old) == old)
                        break;
                }
            }
        }

        /// <summary>
        /// Subscribers receive the status returned by the server before any decision about updating
        /// is made.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckGotStatus
        {
            add
            {
                for (; ; )
                {
                    var old = onlineCheckGotStatus;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Combine(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckGotStatus, @new, old) == old)
                        break;
                }
            }
            remove
            {
                for (; ; )
                {
                    var old = onlineCheckGotStatus;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Remove(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckGotStatus, @new, old) == old)
                        break;
                }
            }
        }

        /// <summary>
        /// Carries both the current license and the new license details, so subscribers can compare
        /// them before the update handler runs.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckGotLicenseDetails
        {
            add
            {
                for (; ; )
                {
                    var old = onlineCheckGotLicenseDetails;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Combine(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckGotLicenseDetails, @new, old) == old)
                        break;
                }
            }
            remove
            {
                for (; ; )
                {
                    var old = onlineCheckGotLicenseDetails;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Remove(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckGotLicenseDetails, @new, old) == old)
                        break;
                }
            }
        }

        /// <summary>
        /// Fires immediately before the activate delegate is called.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckActivatingLicense
        {
            add
            {
                for (; ; )
                {
                    var old = onlineCheckActivatingLicense;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Combine(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckActivatingLicense, @new, old) == old)
                        break;
                }
            }
            remove
            {
                for (; ; )
                {
                    var old = onlineCheckActivatingLicense;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Remove(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckActivatingLicense, @new, old) == old)
                        break;
                }
            }
        }

        /// <summary>
        /// Fires when the product's update handler returns false; no End event follows in that
        /// case.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckActivationBlocked
        {
            add
            {
                for (; ; )
                {
                    var old = onlineCheckActivationBlocked;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Combine(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckActivationBlocked, @new, old) == old)
                        break;
                }
            }
            remove
            {
                for (; ; )
                {
                    var old = onlineCheckActivationBlocked;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Remove(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckActivationBlocked, @new, old) == old)
                        break;
                }
            }
        }

        /// <summary>
        /// Same pattern; the args carry the first license of the list and LicenseStatus.Current.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckTooFrequent
        {
            add
            {
                for (; ; )
                {
                    var old = onlineCheckTooFrequent;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Combine(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckTooFrequent, @new, old) == old)
                        break;
                }
            }
            remove
            {
                for (; ; )
                {
                    var old = onlineCheckTooFrequent;
                    var @new = (EventHandler<OnlineLicenseCheckPhaseEventArgs>)Delegate.Remove(old, value);
                    if (Interlocked.CompareExchange(ref onlineCheckTooFrequent, @new, old) == old)
                        break;
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only licenseStore and getUpdateHandlerDelegate are null-checked; activateLicenseDelegate
        /// is stored as given.
        /// </summary>
        public OnlineLicenseManager(ILicenseStore licenseStore,
                                    GetLicenseUpdateHandlerDelegate getUpdateHandlerDelegate,
                                    ActivateLicenseDelegate activateLicenseDelegate)
        {
            if (licenseStore == null)
                throw new ArgumentNullException("licenseStore");
            if (getUpdateHandlerDelegate == null)
                throw new ArgumentNullException("getUpdateHandlerDelegate");

            this.licenseStore = licenseStore;
            this.getUpdateHandlerDelegate = getUpdateHandlerDelegate;
            this.activateLicenseDelegate = activateLicenseDelegate;

            // Instance-level floor that the internal setter can change later;
            // PerformBackgroundLicenseUpdateCheck overrides it with zero when anti-flooding is
            // ignored.
            MinOnlineCheckFrequency = TimeSpan.FromSeconds(MinOnlineCheckFrequencyS);
        }

        #endregion

        #region IOnlineLicenseManager implementation

        public void PerformBackgroundLicenseUpdateCheck(IEnumerable<IProductLicense> licenses, ProductVersionData productVersion, DateTime rtmDate, bool force)
        {
            // Keeps the anti-flooding floor in force.
            PerformBackgroundLicenseUpdateCheck(licenses, productVersion, rtmDate, force, false);
        }

        /// <summary>
        /// Validates and normalizes the list, obtains one machine ID and one sync permission for
        /// the whole list, then checks each commercial license. When force is true each check runs
        /// synchronously on the calling thread; otherwise each one is queued to the thread pool.
        /// </summary>
        public void PerformBackgroundLicenseUpdateCheck(IEnumerable<IProductLicense> licenses, ProductVersionData productVersion, DateTime rtmDate,
            bool force, bool ignoreAntiFlooding)
        {
            // Copies the enumerable once so it can be counted and indexed; an empty input throws
            // before any store access.
            var licensesList = new List<IProductLicense>(licenses);
            if(licensesList.Count == 0)
                throw new ArgumentException("Licenses collection can't be empty.", "licenses");

            // Captured from the caller's first license before any replacement, so the version
            // requested from the server stays the caller's even if stored licenses are
            // substituted.
            int requiredLincenseVersion = licensesList[0].LicenseVersion;
            // When Utility reports evaluation-only content, the caller's list is replaced by the
            // stored commercial licenses of the highest version for the same product.
            if (Utility.ContainsEvaluationOnly(licensesList))
            {
                licensesList = Utility.ToProductLicenses(
                    GetHighestCommercialLicense(licensesList[0].ProductName));
            }

            // The replacement can be empty, and that case returns quietly rather than throwing
            // like the earlier empty check.
            if (licensesList.Count == 0)
            {
                Logger.Log.Debug("Licenses cannot be synchronized because there is no valid commercial license");
                return;
            }
            // Only product name and version equality is checked here, e.g. two licenses of product
            // A version 5 pass, while A 5 and A 6 throw.
            if (IsValidProductLicensesCollection(licensesList) == false)
                throw new ArgumentException("Licenses collection must contain only licenses for the same product and verision " +
                                            "and in case of multiple licenses they must be cumulative.", "licenses");

            // Setting ignoreAntiFlooding turns the minimum interval into zero, while the default
            // interval and multiplier stay as usual.
            var licenseSyncParameters = new LicenseSyncParameters
                {
                    DefaultOnlineCheckFrequency = TimeSpan.FromHours(DefaultOnlineCheckFrequencyH),
                    LicenseCheckFrequencyMultiplier = LicenseCheckFrequencyMultiplier,
                    MinOnlineCheckFrequency = ignoreAntiFlooding ? TimeSpan.FromSeconds(0) : MinOnlineCheckFrequency
                };

            // One machine ID, taken from the first license, is used for every license in the list;
            // this relies on the validation above having proved they share product and version.
            string currentMachineId = GetLicenseMachineId(licensesList[0].ProductName, licensesList[0].LicenseVersion);
            if (string.IsNullOrEmpty(currentMachineId))
            {
                Logger.Log.ErrorFormat("Unable to get machine ID for license {0} version {1}. " +
                                        "Online check can't be performed.",
                                        licensesList[0].ProductName, licensesList[0].LicenseVersion);
                return;
            }

            // there wasn't any commercial license
            if (ContainsCommercialLicense(licensesList) == false)
                return;

            // A single sync permission covers the whole list, requested for the first license;
            // force is passed so the store can bypass scheduling.
            if (licenseStore.AcquireRightToSync(licensesList[0], licenseSyncParameters, force) == false)
            {
                onlineCheckTooFrequent(this, new OnlineLicenseCheckPhaseEventArgs(licensesList[0], LicenseStatus.Current));
                return;
            }

            // Non-commercial licenses are skipped even when they are mixed into a valid list.
            foreach (IProductLicense license in licensesList)
            {
                if (license.LicenseType == LicenseType.Commercial)
                {
                    // The force flag doubles as the synchronous flag, so a non-forced call returns
                    // before any of these checks have finished.
                    RunOnlineLicenseCheck(license, currentMachineId, productVersion, requiredLincenseVersion, rtmDate, force);
                }
            }
        }

        /// <summary>
        /// A null result from the store becomes an empty list; GetLicensesForOnlineRequest never
        /// returns null, so the ?? only guards against that.
        /// </summary>
        private IEnumerable<ILicense> GetHighestCommercialLicense(string productName)
        {
            SortedList<DateTime, ILicense> licenses =
                licenseStore.RetrieveLicenses(productName, LicenseType.Commercial);
            if (licenses == null)
                return new List<ILicense>();

            var licensesForOnlineRequest = GetLicensesForOnlineRequest(licenses.Values);
            return licensesForOnlineRequest ?? new List<ILicense>();
        }

        private bool ContainsCommercialLicense(IEnumerable<IProductLicense> licensesCollection)
        {
            foreach (var license in licensesCollection)
            {
                if (license.LicenseType == LicenseType.Commercial)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The first license sets the reference name and version, and every later one must match
        /// both; an empty or single-element collection returns true.
        /// </summary>
        private bool IsValidProductLicensesCollection(IEnumerable<IProductLicense> licenses)
        {
            string productName = null;
            int version = 0;
            bool firstRun = true;
            foreach (var pl in licenses)
            {
                if (firstRun)
                {
                    productName = pl.ProductName;
                    version = pl.LicenseVersion;
                    firstRun = false;
                    continue;
                }
                if (productName != pl.ProductName || version != pl.LicenseVersion)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Attempts to contact the Licensing Web Service to see whether a license update is available,
        /// and obtains it if so.
        /// </summary>
        /// <param name="requiredLincenseVersion">
        /// We have installed software that is ok the run with a license of this version or higher. However
        /// we have a license of this (major) version. Check whether it has been updated.</param>
        public void TryToGetNewLicense(string productName, ProductVersionData productVersion, int requiredLincenseVersion,
                DateTime rtmDate, bool bypassScheduling)
        {
            Logger.Log.DebugFormat("Trying to get new license for product {0} and version {1} from license server.", productName, requiredLincenseVersion);

            // get commercial licenses for product
            SortedList<DateTime, ILicense> licenses = licenseStore.RetrieveLicenses(productName, LicenseType.Commercial);
            // A null or empty result just logs at debug level; nothing is thrown and no event is
            // raised.
            if (licenses == null || licenses.Count == 0)
            {
                Logger.Log.DebugFormat("There are no licenses for product {0}. Online check can't be performed.", productName);
                return;
            }

            var licensesForOnlineRequest = GetLicensesForOnlineRequest(licenses.Values);
            foreach (var license in licensesForOnlineRequest)
            {
                // get machine Id
                string currentMachineId = GetLicenseMachineId(license.ProductName, license.LicenseVersion);
                // A license without a machine ID is skipped with a warning, and the remaining
                // licenses are still checked.
                if (string.IsNullOrEmpty(currentMachineId))
                {
                    Logger.Log.WarnFormat("Unable to get machine ID for license {0} version {1}. " +
                                          "Online check can't be performed.",
                                          license.ProductName, license.LicenseVersionString);
                    continue;
                }

                var productLicense = new ProductLicense(license);
                // When bypassScheduling is true, the store is not consulted at all and every
                // license goes straight to the online check.
                if (bypassScheduling == false)
                {
                    var licenseSyncParameters = new LicenseSyncParameters
                    {
                        DefaultOnlineCheckFrequency = TimeSpan.FromHours(DefaultOnlineCheckFrequencyH),
                        LicenseCheckFrequencyMultiplier = LicenseCheckFrequencyMultiplier,
                        MinOnlineCheckFrequency = MinOnlineCheckFrequency
                    };
                    // force is false here; a refusal returns from the whole method, so licenses
                    // after the refused one are not checked in this call.
                    if (licenseStore.AcquireRightToSync(productLicense, licenseSyncParameters, false) == false)
                    {
                        return;
                    }
                }

                // Always synchronous with the reliable service, so the caller's thread blocks for
                // both network operations of each license.
                RunOnlineLicenseCheck(productLicense, currentMachineId, productVersion, requiredLincenseVersion, rtmDate, true);
            }
        }

        /// <summary>
        /// Calls LWS to deactivate the licenses of this machine. This is an expensive call that invokes the web service
        /// synchronously. The intended use is for the user to actively request this on a product's configure UI. 
        /// </summary>
        public IEnumerable<OnlineLicenseResetResult> ResetLicenses(IEnumerable<IProductLicense> licensesToReset,
            HttpProxyDetails proxySettings)
        {
            // Only null arguments throw; any failure after this point is reported per license in
            // the returned results.
            if(licensesToReset == null)
                throw new ArgumentNullException("licensesToReset");

            if (proxySettings == null)
                throw new ArgumentNullException("proxySettings");

            // Copied up front so the catch block can report a Failed result for every requested
            // license.
            var licensesList = new List<IProductLicense>(licensesToReset);
            var results = new List<OnlineLicenseResetResult>();

            try
            {
                var operationParameters = new ResetLicenseOperationParameters();
                operationParameters.AddLicensesToDeactivate(licensesList);

                var operation = OnlineOperationFactory.CreateResetLicenseOperation();
                // Runs synchronously with the reliable-service flag set to true.
                ResetLicenseOperationResult operationResult = operation.Execute(operationParameters, proxySettings, true);
                // A non-success result is turned into an exception so that it reaches the same
                // catch path as transport errors.
                if (operationResult.State != OperationResultState.Success)
                {
                    throw new OnlineLicenseOperationFailedException(operationResult.Message, operationResult.State);
                }

                // RemoveLicenses swallows its own errors, so a failed local removal still returns
                // the server's reset results rather than Failed ones.
                RemoveLicenses(operationResult.Results);
                results.AddRange(operationResult.Results);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Exception occured during license deactivation.", ex);
                
                // No results have been added before an exception can land here, so each requested
                // license gets exactly one Failed entry carrying the exception message.
                var failedResults = new List<OnlineLicenseResetResult>();
                foreach (var license in licensesList)
                {
                    failedResults.Add(
                        new OnlineLicenseResetResult(license, OnlineLicenseResetResult.ResetResult.Failed, ex.Message));
                }
                results.AddRange(failedResults);
            }
            
            return results;
        }

        /// <summary>
        /// Only the SuccessfulLicenses of each reset result are removed locally; an exception
        /// escaping one removal stops the rest, but RemoveLicense already catches per-license
        /// errors.
        /// </summary>
        private void RemoveLicenses(IEnumerable<OnlineLicenseResetResult> resetResults)
        {
            try
            {
                foreach (var resetResult in resetResults)
                {
                    foreach (var license in resetResult.SuccessfulLicenses)
                    {
                        RemoveLicense(license);
                    }
                }
            }
            catch(Exception ex)
            {
                //Set Logger.Log.Error because this user should examine this message and resolve the situation
                Logger.Log.Error("Error removing deactivated licenses from license store.", ex);
            }
        }

        private void RemoveLicense(IProductLicense licenseToRemove)
        {
            // The manager is fetched once per call, outside the lambda, so a failure here reaches
            // RemoveLicenses' catch rather than the per-license one.
            var manager = LicenseManager.GetInstanceInternal();
            // The per-license try/catch lets one failing removal be logged while the other members
            // of a group are still removed.
            var removeAction = new Action<IProductLicense>(
                license =>
                {
                    try
                    {
                        // Licenses are identified for removal by product name, version, family ID
                        // and activation key.
                        manager.RemoveLicense(license.ProductName, license.LicenseVersion,
                                              license.LicenseFamilyId, license.ActivationKey);
                    }
                    catch (Exception ex)
                    {
                        //Set Logger.Log.Error because this user should examine this message and resolve the situation
                        Logger.Log.Error(string.Format("Error removing deactivated license {0}:{1} from license store.",
                            license.ProductName, license.LicenseVersion), ex);
                    }
                });

            // A group is expanded into its members because removal works on individual licenses.
            if (licenseToRemove is ProductLicenseGroup)
            {
                var licenseGroup = (ProductLicenseGroup)licenseToRemove;
                foreach (var license in licenseGroup)
                {
                    removeAction(license); // remove each license from the group separately
                }
            }
            else
            {
                removeAction(licenseToRemove); // remove the license
            }
        }

        #endregion

        #region Internal functionality

        /// <summary>
        /// Minimum spacing between online checks used when anti-flooding is in force; initialized
        /// from MinOnlineCheckFrequencyS in the constructor.
        /// </summary>
        internal TimeSpan MinOnlineCheckFrequency { get; set; }

        /// <summary>
        /// The synchronous flag also selects the service: queued checks pass useReliableService
        /// false, and synchronous ones pass true.
        /// </summary>
        private void RunOnlineLicenseCheck(IProductLicense currentLicense, string currentMachineId, ProductVersionData productVersion,
            int requiredLicenseVersion, DateTime rtmDate, bool synchronous)
        {
            if (synchronous == false)
            {
                // Fire-and-forget; the caller gets no completion signal and learns the outcome
                // only through the phase events.
                ThreadPool.QueueUserWorkItem(x => DoOnlineLicenseCheck(currentLicense, currentMachineId, productVersion,
                    requiredLicenseVersion, rtmDate, false));
                return;
            }
            // synchronous
            DoOnlineLicenseCheck(currentLicense, currentMachineId, productVersion, requiredLicenseVersion, rtmDate, true);
        }

        /// <summary>
        /// Only OnlineLicenseOperationFailedException is caught. GetLicenseStatus and
        /// GetLicenseUpdateDetails wrap their other errors into it, but exceptions thrown by event
        /// subscribers, the update handler or the activate delegate propagate out of this method.
        /// </summary>
        private void DoOnlineLicenseCheck(IProductLicense currentLicense, string currentMachineId, ProductVersionData productVersion,
            int requiredLicenseVersion, DateTime rtmDate, bool useReliableService)
        {
            try
            {
                onlineCheckBegin(this, new OnlineLicenseCheckPhaseEventArgs(currentLicense, LicenseStatus.Current));

                Logger.Log.DebugFormat("Doing online license check for license {0}:{1}", currentLicense.ProductName, requiredLicenseVersion);

                // Proxy settings are read once per check and reused for both the status and
                // details operations.
                HttpProxyDetails httpProxySettings = licenseStore.GetHttpProxySettings();

                // A missing or empty product version falls back to the one stored with the
                // license, or to a default AdditionalLicenseData's version when nothing is stored.
                if (productVersion == null || productVersion.Version == null ||
                    productVersion.Version == ProductVersionData.Empty.Version)
                {
                    AdditionalLicenseData additionalLicenseData =
                        licenseStore.GetAdditionalLicenseData(
                            currentLicense.ProductName,
                            currentLicense.LicenseVersion);
                    if (additionalLicenseData == null)
                        additionalLicenseData = new AdditionalLicenseData();
                    productVersion = additionalLicenseData.ProductVersion;
                }

                // The requested version sent to the server is requiredLicenseVersion, not the
                // current license's own version.
                LicenseStatus licenseStatus = GetLicenseStatus(
                    currentLicense.ProductName,
                    currentLicense.ActivationKey,
                    currentMachineId,
                    requiredLicenseVersion,
                    rtmDate,
                    productVersion,
                    httpProxySettings,
                    useReliableService);
                Logger.Log.DebugFormat("Online license status for {0}:{1} is {2}", currentLicense.ProductName, requiredLicenseVersion, licenseStatus);
                onlineCheckGotStatus(this, new OnlineLicenseCheckPhaseEventArgs(currentLicense, licenseStatus));
                
                // IsUpdateAvailable raises End itself for the statuses that stop here, so nothing
                // else needs to be raised before returning.
                if (IsUpdateAvailable(currentLicense, requiredLicenseVersion, licenseStatus) == false)
                {
                    return;
                }
                
                IProductLicense statusNewLicense = GetLicenseUpdateDetails(currentLicense.ActivationKey, currentMachineId,
                    requiredLicenseVersion, httpProxySettings, useReliableService);
                // A null license from the details call means no update can be applied; End is
                // raised with Current rather than the status received above.
                if (statusNewLicense == null)
                {
                    Logger.Log.DebugFormat("Not able to get new license details for license {0}:{1}. License is probably already gone.",
                        currentLicense.ProductName, requiredLicenseVersion);
                    onlineCheckEnd(this, new OnlineLicenseCheckPhaseEventArgs(currentLicense, LicenseStatus.Current));
                    return;
                }

                onlineCheckGotLicenseDetails(this,
                    new OnlineLicenseCheckPhaseEventArgs(currentLicense, statusNewLicense, licenseStatus));

                bool update = true;
                // The handler is looked up per check, so it can be registered or changed between
                // checks.
                LicenseUpdateHandler updateHandler = getUpdateHandlerDelegate(currentLicense.ProductName);
                if (updateHandler != null)
                {
                    Logger.Log.DebugFormat("Calling license update hadler for product {0}", currentLicense.ProductName);
                    update = updateHandler(currentLicense, statusNewLicense);
                    Logger.Log.DebugFormat("License update hadler for product {0} returned {1}", currentLicense.ProductName, update);
                }
                if (update == false)
                {
                    Logger.Log.DebugFormat("License update for license {0}:{1} will not be activated.",
                        currentLicense.ProductName, requiredLicenseVersion);
                    onlineCheckActivationBlocked(this,
                        new OnlineLicenseCheckPhaseEventArgs(currentLicense, statusNewLicense, licenseStatus));
                    return;
                }

                onlineCheckActivatingLicense(this,
                    new OnlineLicenseCheckPhaseEventArgs(currentLicense, statusNewLicense, licenseStatus));
                // Receives the possibly substituted productVersion from the fallback above, not
                // necessarily the caller's value.
                activateLicenseDelegate(statusNewLicense, currentLicense, productVersion);
                onlineCheckEnd(this,
                    new OnlineLicenseCheckPhaseEventArgs(currentLicense, statusNewLicense, licenseStatus));
            }
            catch (OnlineLicenseOperationFailedException onlineFailedExc)
            {
                Logger.Log.Error(string.Format("Online license check for license {0}:{1} failed.", currentLicense.ProductName, requiredLicenseVersion),
                    onlineFailedExc);

                string errorMessageForLog;
                // The explained message is built once for the log from the out parameter;
                // subscribers get the return value through the lambda below.
                ExceptionHelper.ExplainOnlineOperationFailedExetpion(onlineFailedExc, out errorMessageForLog);
                Logger.Log.Error(errorMessageForLog);

                // Wrapping the explanation in a lambda defers building it until a subscriber
                // actually asks for the message.
                StringFunc errorMessageFunc = () =>
                {
                    string errorMessage;
                    return ExceptionHelper.ExplainOnlineOperationFailedExetpion(onlineFailedExc, out errorMessage);
                };
                onlineCheckFailed(this, new LicenseCheckFailedEventArgs(errorMessageFunc, currentLicense));
            }
        }

        /// <summary>
        /// Returns true for any status other than the four listed; each of those four raises End
        /// before returning false.
        /// </summary>
        private bool IsUpdateAvailable(IProductLicense currentLicense, int requiredLicenseVersion, LicenseStatus licenseStatus)
        {
            if (licenseStatus == LicenseStatus.Current)
            {
                onlineCheckEnd(this, new OnlineLicenseCheckPhaseEventArgs(currentLicense, licenseStatus));
                return false;
            }
            if (licenseStatus == LicenseStatus.NoMaintenanceToActivate)
            {
                onlineCheckEnd(this, new OnlineLicenseCheckPhaseEventArgs(currentLicense, licenseStatus));
                Logger.Log.DebugFormat(
                    "License {0}:{1} is available but maintenance for the license has expired.",
                    currentLicense.ProductName, requiredLicenseVersion);
                return false;
            }
            if (licenseStatus == LicenseStatus.AvailableUpgradeForDifferentVersion)
            {
                onlineCheckEnd(this, new OnlineLicenseCheckPhaseEventArgs(currentLicense, licenseStatus));
                return false;
            }
            if (licenseStatus == LicenseStatus.Unknown)
            {
                onlineCheckEnd(this, new OnlineLicenseCheckPhaseEventArgs(currentLicense, licenseStatus));
                Logger.Log.WarnFormat("Licensing server returned 'unknown' license status for license {0}:{1}",
                    currentLicense.ProductName, requiredLicenseVersion);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends one status request for a single activation key and returns that key's status, or
        /// Current when the key is missing from the response. Non-success results and unexpected
        /// exceptions both surface as OnlineLicenseOperationFailedException.
        /// </summary>
        private static LicenseStatus GetLicenseStatus(string productName, string activationKey, string currentMachineId,
            int requiredLicenseVersion, DateTime rtmDate, ProductVersionData productVersion, HttpProxyDetails proxySettings,
            bool useReliableService)
        {
            try
            {
                var operationParameters = new CheckLicenseStatusOperationParameters();
                operationParameters.AddLicenseRequest(productName, activationKey,
                                                      currentMachineId, requiredLicenseVersion, rtmDate, productVersion);
                var operation = OnlineOperationFactory.CreateCheckLicenseStatusOperation();
                CheckLicenseStatusOperationResult operationResult = operation.Execute(operationParameters, proxySettings, useReliableService);

                // save change of license check frequency override in webservice
                int oldLicenseCheckFrequencyOverrideH = RegistryUtil.GetLicenseCheckFrequencyOverrideH();
                if (operationResult.LicenseCheckFrequencyOverrideH != oldLicenseCheckFrequencyOverrideH)
                {
                    Logger.Log.DebugFormat("Changing license check frequency override from {0} to {1}",
                        oldLicenseCheckFrequencyOverrideH, operationResult.LicenseCheckFrequencyOverrideH);
                    RegistryUtil.SetLicenseCheckFrequencyOverrideH(operationResult.LicenseCheckFrequencyOverrideH);
                }
                
                if (operationResult.State != OperationResultState.Success)
                {
                    throw new OnlineLicenseOperationFailedException(operationResult.Message, operationResult.State);
                }

                LicenseStatus licenseStatus;
                // The statuses are keyed by activation key; a response that lacks the key falls
                // through to the Current return below.
                if (operationResult.LicenseStatuses.TryGetValue(activationKey, out licenseStatus))
                {
                    return licenseStatus;
                }
            }
            catch (OnlineLicenseOperationFailedException)
            {
                // Rethrown unchanged so that it is not wrapped a second time by the general catch
                // below.
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Exception occured during license status check.", ex);
                throw new OnlineLicenseOperationFailedException("Exception occured during license status check.", ex);
            }
            
            return LicenseStatus.Current;
        }

        /// <summary>
        /// Returns the service's license details, which can be null; the caller treats null as the
        /// license being gone.
        /// </summary>
        private static IProductLicense GetLicenseUpdateDetails(string activationKey, string currentMachineId, 
            int requiredLicenseVersion, HttpProxyDetails proxySettings, bool useReliableService)
        {
            try
            {
                var operationParameters = new GetLicenseDetailsOperationParameters
                                              {
                                                  ActivationKey = activationKey,
                                                  MachineId = currentMachineId,
                                                  RequiredLicenseVersion = requiredLicenseVersion
                                              };                                              
                var operation = OnlineOperationFactory.CreateGetLicenseDetailsOperation();
                GetLicenseDetailsOperationResult operationResult = operation.Execute(operationParameters, proxySettings, useReliableService);
                if (operationResult.State != OperationResultState.Success)
                {
                    throw new OnlineLicenseOperationFailedException(operationResult.Message, operationResult.State);
                }

                return operationResult.License;
            }
            catch (OnlineLicenseOperationFailedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Exception occured during license details call.", ex);
                throw new OnlineLicenseOperationFailedException("Exception occured during license details call.", ex);
            }
        }

        /// <summary>
        /// Two passes: first find the highest version, then collect every license with it, e.g.
        /// versions 3, 5, 5 give both version 5 licenses. An empty list gives an empty result, and
        /// since the maximum starts at 0, a set of licenses all below 0 also gives none.
        /// </summary>
        private IEnumerable<ILicense> GetLicensesForOnlineRequest(IList<ILicense> licenses)
        {
            if (licenses == null)
                throw new ArgumentNullException("licenses");

            int maxLicenseVersion = 0;
            foreach (var license in licenses)
            {
                if (maxLicenseVersion < license.LicenseVersion)
                    maxLicenseVersion = license.LicenseVersion;
            }

            var licensesForRequest = new List<ILicense>();
            foreach (var license in licenses)
            {
                if (license.LicenseVersion == maxLicenseVersion)
                    licensesForRequest.Add(license);
            }

            return licensesForRequest;
        }

        /// <summary>
        /// The machine ID is the store's serial number encoded as Base64. A missing container gives
        /// null, which callers treat as a reason to skip; any other exception propagates to the
        /// caller.
        /// </summary>
        private string GetLicenseMachineId(string productName, int licenseVersion)
        {
            try
            {
                byte[] sn = licenseStore.GetOrCreateSerialNumber(productName, licenseVersion, false);
                return Convert.ToBase64String(sn);
            }
            catch (LicenseContainerNotFoundException)
            {
                Logger.Log.DebugFormat("Unable to get serial number for license {0} version {1}.", productName, licenseVersion);
            }

            return null;
        }

        #endregion

        #region Delegates

        /// <summary>
        /// May return null for a product, which DoOnlineLicenseCheck treats as permission to
        /// activate.
        /// </summary>
        public delegate LicenseUpdateHandler GetLicenseUpdateHandlerDelegate(string productName);

        /// <summary>
        /// The new license comes first and the license being replaced second.
        /// </summary>
        public delegate void ActivateLicenseDelegate(IProductLicense license, IProductLicense previousLicense, ProductVersionData productVersion);

        #endregion
    }
}
