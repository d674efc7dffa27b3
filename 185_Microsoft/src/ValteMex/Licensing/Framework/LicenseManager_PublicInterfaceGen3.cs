using System;
using System.Collections.Generic;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.OfflineDeactivation;

namespace ValteMex.Licensing.Framework
{
    public partial class LicenseManager
    {
        #region Events

        /// <summary>
        ///        Occurs when online license check failed (with error message).
        /// </summary>
        public event EventHandler<LicenseCheckFailedEventArgs> OnlineLicenseCheckFailed = (sender, param) => { };

        /// <summary>
        ///        Occurs when online check session is about to start.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckBegin = (sender, param) => { };

        /// <summary>
        ///        Occurs when online check have been performed (network request was sent).
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckEnd = (sender, param) => { };

        /// <summary>
        ///        Occurs when status of license online check has been received (network response status has been processed).
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckGotStatus = (sender, param) => { };

        /// <summary>
        ///        Occurs when response contains license details (license has been installed or updated on client side).
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckGotLicenseDetails = (sender, param) => { };

        /// <summary>
        ///        Occurs when online check is about to prompt user for activation of new license.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckActivatingLicense = (sender, param) => { };

        /// <summary>
        ///        Occurs when online check has been aborted, because user canceled local or online activation of new license.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckActivationBlocked = (sender, param) => { };

        /// <summary>
        ///        Occurs when online check was requested too frequently.
        /// </summary>
        public event EventHandler<OnlineLicenseCheckPhaseEventArgs> OnlineLicenseCheckTooFrequent = (sender, param) => { };

        #endregion

        #region Public methods

        /// <summary>
        ///        Gets version-specific license based on given requirements. If product license status is unknown, online check is performed.
        ///        If necessary, user can be prompted to accept error state of license or activate trial.
        ///        During GetLicense execution maximum of 3 online checks can be performed.
        /// </summary>
        /// <param name="productName">Product name.</param>
        /// <param name="productVersion">Product version.</param>
        /// <param name="productVersionSpecification"></param>
        /// <param name="licenseVersion">License major version.</param>
        /// <param name="productRtmDate">Product RTM/Release date.</param>
        /// <param name="interactive">true if user can be interacted with, false otherwise.</param>
        /// <param name="forceOnlineCheck">true if force online checkin mode is required, false otherwise. Force mode ignores online time check restrictions.</param>
        /// <returns>ProductLicense instance.</returns>
        public IProductLicense GetLicense(string productName, Version productVersion, string productVersionSpecification,
                                          int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck)
        {
            IProductLicense[] licenses = GetLicenses(productName, productVersion, productVersionSpecification, licenseVersion, productRtmDate,
                                      interactive, forceOnlineCheck);

            if (licenses == null || licenses.Length == 0)
            {
                return null;
            }

            IProductLicense retLicense = licenses[0];

            // A single license is returned directly. With several, a cumulative one means the
            // caller must use GetLicenses, so this throws instead of returning just one.
            if (licenses.Length > 1)
            {
                foreach (IProductLicense license in licenses)
                {
                    if (Utility.IsCumulativeLicense(license))
                    {
                        throw new CumulativeLicenseException("Product license is cumulative license and must be retrieved using GetLicenses(productName, productVersion, productVersionSpecification, licenseVersion, productRtmDate, interactive, forceOnlineCheck) method.");
                    }
                }
            }

            return retLicense;
        }

        /// <summary>
        ///        Gets version-specific collection of licenses based on given requirements. If product license status is unknown, online check is performed.
        ///        If necessary, user can be prompted to accept error state of license or activate trial.
        ///        During GetLicense execution maximum of 3 online checks can be performed.
        /// </summary>
        /// <param name="productName">Product name.</param>
        /// <param name="productVersion">Product version.</param>
        /// <param name="productVersionSpecification"></param>
        /// <param name="licenseVersion">License major version.</param>
        /// <param name="productRtmDate">Product RTM/Release date.</param>
        /// <param name="interactive">true if user can be interacted with, false otherwise.</param>
        /// <param name="forceOnlineCheck">true if force online checkin mode is required, false otherwise. Force mode ignores online time check restrictions.</param>
        /// <returns>Array of IProductLicense instances.</returns>
        public IProductLicense[] GetLicenses(string productName, Version productVersion, string productVersionSpecification,
                                          int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck)
        {
            return GetLicenses(productName, productVersion, productVersionSpecification, licenseVersion, productRtmDate,
                               interactive, forceOnlineCheck, false);
        }

        /// <summary>
        ///        Gets version-specific collection of licenses based on given requirements. If product license status is unknown, online check is performed.
        ///        If necessary, user can be prompted to accept error state of license or activate trial.
        ///        During GetLicense execution maximum of 3 online checks can be performed.
        /// </summary>
        /// <param name="productName">Product name.</param>
        /// <param name="productVersion">Product version.</param>
        /// <param name="productVersionSpecification"></param>
        /// <param name="licenseVersion">License major version.</param>
        /// <param name="productRtmDate">Product RTM/Release date.</param>
        /// <param name="interactive">true if user can be interacted with, false otherwise.</param>
        /// <param name="forceOnlineCheck">true if force online checkin mode is required, false otherwise. Force mode ignores online time check restrictions.</param>
        /// <param name="ignoreAntiFlooding"></param>
        /// <returns>Array of IProductLicense instances.</returns>
        public IProductLicense[] GetLicenses(string productName, Version productVersion, string productVersionSpecification,
                                          int licenseVersion, DateTime productRtmDate, bool interactive, bool forceOnlineCheck, bool ignoreAntiFlooding)
        {
            // Lookup order: stored licenses without UI; if none, one online attempt and a second
            // store read; if still none and interactive, a lookup that may show UI. An evaluation
            // license also gets an interactive pass so its splash is shown. If nothing is found,
            // the last stored exception is thrown; if there is none, null is returned.
            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }

            if (productVersion == null)
            {
                throw new ArgumentNullException("productVersion");
            }

            bool onlineCheckPerformed = false;
            ProductVersionData productVer = new ProductVersionData(productVersion, productVersionSpecification);

            Exception storedException;
            List<IProductLicense> licenses = GetLicensesWithoutExceptions(
                productName, productVer, licenseVersion, productRtmDate, false, out storedException);

            if (licenses == null || licenses.Count == 0)
            {
                Logger.Log.DebugFormat("No license {0}:{1} was found in store. Trying online check.", productName, licenseVersion);

                // After this attempt, onlineCheckPerformed stops the background check below from
                // running a second online call.
                onlineManager.TryToGetNewLicense(productName, productVer, licenseVersion, productRtmDate);
                onlineCheckPerformed = true;

                licenses = GetLicensesWithoutExceptions(productName, productVer, licenseVersion, productRtmDate, false, out storedException);
            }

            if (licenses == null || licenses.Count == 0)
            {
                if (interactive)
                {
                    Logger.Log.DebugFormat("No license {0}:{1} was found in store or online. Trying interactive mode.", productName, licenseVersion);

                    licenses = GetLicensesWithoutExceptions(productName, productVer, licenseVersion, productRtmDate, true, out storedException);
                }
            }

            // if installed license is evaluation license, retrieve updated product (e.g. extended evaluation may be available), but don't remove current one
            if (interactive && licenses != null && licenses.Count == 1)
            {
                if (licenses[0].LicenseType == LicenseType.Evaluation || licenses[0].LicenseType == LicenseType.EvalExtension)
                {
                    Logger.Log.DebugFormat("Evaluation license {0}:{1} was found in store. Calling in interactive mode to get licensing splash screen.", productName, licenseVersion);
                    // This may replace the evaluation with a license the user activated from the
                    // splash; if the lookup fails, licenses becomes null.
                    licenses = GetLicensesWithoutExceptions(productName, productVer, licenseVersion, productRtmDate, true, out storedException);
                }
            }

            if (licenses == null || licenses.Count == 0)
            {
                if (storedException != null)
                {
                    Logger.Log.WarnFormat("No license {0}:{1} was found in store or online. Throwing stored exception.", productName, licenseVersion);

                    throw storedException;
                }
            }

            if (licenses == null || licenses.Count == 0)
            {
                return null;
            }

            if (!onlineCheckPerformed)
            {
                EventHandler<OnlineLicenseCheckPhaseEventArgs> endEvent = null;

                if (forceOnlineCheck)
                {
                    // In forced mode, a license replaced during the check is swapped in the list
                    // that is returned. The handler is removed right after the call, so it only
                    // applies to this request.
                    endEvent = (sender, args) =>
                                   {
                                       if (args.License != null && args.NewLicense != null &&
                                           args.License is ProductLicense && args.NewLicense is ProductLicense)
                                       {
                                           licenses.Remove(args.License as ProductLicense);

                                           licenses.Add(args.NewLicense as ProductLicense);
                                       }
                                   };

                    onlineManager.OnlineLicenseCheckEnd += endEvent;
                }

                onlineManager.PerformBackgroundLicenseUpdateCheck(licenses, productVer, productRtmDate, forceOnlineCheck, ignoreAntiFlooding);

                if (endEvent != null)
                {
                    onlineManager.OnlineLicenseCheckEnd -= endEvent;
                }
            }

            // The product version and RTM date of the caller are saved against the first license
            // for later lookups without UI.
            UpdateProductVersionInformation(licenses[0], productVer, productRtmDate);

            return licenses.ToArray();
        }

        /// <summary>
        /// Registers online license update handler for specified product.
        /// Pass null to unregister.
        /// </summary>
        /// <param name="productName">Product name.</param>
        /// <param name="handler">Online license update handler delegate.</param>
        public void RegisterOnlineLicenseUpdateHandler(string productName, LicenseUpdateHandler handler)
        {
            lock (syncRoot)
            {
                // Storing null keeps the key, and a lookup then yields a null handler, the same as
                // if no handler had been registered.
                licenseUpdateHandlers[productName] = handler;
            }
        }

        /// <summary>
        /// Checks for all activation keys (and upgrades) and downloads most recent license state in synchronous mode.
        /// </summary>
        public void SyncLicenses()
        {
            SyncLicensesInternal(null, null);
        }

        #region SyncLicenses

        /// <summary>
        /// Checks for all activation keys (and upgrades) and downloads most recent license state in asynchronous mode.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="licensesToSync"></param>
        /// <returns>Task (asynchronous operation) information.</returns>
        internal OnlineOperations.SyncLicensesAsyncResult BeginSyncLicenses(AsyncCallback callback, IProductLicense[] licensesToSync)
        {
            OnlineOperations.SyncLicensesAsyncResult result = new OnlineOperations.SyncLicensesAsyncResult();

            System.Threading.ThreadPool.QueueUserWorkItem(delegate
                                                              {
                                                                  SyncLicensesInternal(result, licensesToSync);
                                                                  // IsCompleted is set before the callback runs, so
                                                                  // the callback sees a finished result.
                                                                  result.IsCompleted = true;
                                                                  if (callback != null)
                                                                  {
                                                                      callback(result);
                                                                  }
                                                              });

            return result;
        }

        /// <summary>
        /// Checks for all activation keys (and upgrades) and downloads most recent license state in asynchronous mode.
        /// </summary>
        /// <param name="callback"></param>
        /// <returns>Task (asynchronous operation) information.</returns>
        public OnlineOperations.SyncLicensesAsyncResult BeginSyncLicenses(AsyncCallback callback)
        {
            return BeginSyncLicenses(callback, null);
        }

        /// <summary>
        /// Waits for asynchronous sync licenses operation to complete.
        /// If user wants to stop, then call asyncResult.Cancel and then call EndSyncLicenses method to wait for a moment for operation to stop.
        /// </summary>
        /// <param name="asyncResult">Asynchronous operation (task) information.</param>
        public void EndSyncLicenses(OnlineOperations.SyncLicensesAsyncResult asyncResult)
        {
            // Blocks until the worker signals; cancelling only stops the loop at the next license.
            asyncResult.AsyncWaitHandle.WaitOne();
        }
        #endregion

        /// <summary>
        /// Sends GUI form to enter user contact detail nad send it to server-side. Used for ARP to SLM transition.
        /// </summary>
        /// <param name="productName">Product name.</param>
        /// <param name="licenseVersion">Product license version.</param>
        /// <param name="topMost">True to display form above all windows.</param>
        /// <returns>True if operation was successful.</returns>
        public bool RequestRegistrationContactInfo(string productName, int licenseVersion, bool topMost)
        {
            try
            {
                UI.UserRegistrationForm form = new UI.UserRegistrationForm(productName, licenseVersion);

                if (topMost)
                {
                    form.TopMost = true;
                }

                form.ShowDialog();

                return form.WasSuccessful;
            }
            catch (OnlineLicenseOperationFailedException ex)
            {
                Logger.Log.Error("Exception occured during product registration update contact info.", ex);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Exception occured during product registration update contact info.", ex);
            }

            // Returns true even after an exception, so a failure to show or send the form does not
            // block the caller.
            return true;
        }

        internal bool RequestRegistrationContactInfoLocal()
        {
            DateTime lastSaveDate = RegistryUtil.GetRegistrationContactInfoLastSaveDate();

            // A save newer than 30 days counts as success and no form is shown; if there is no
            // stored date, the form is shown.
            if (CONTACT_DETAILS_MAX_AGE > DateTime.UtcNow - lastSaveDate)
            {
                return true;
            }

            UI.SaveLocalContactInfoForm form = new UI.SaveLocalContactInfoForm();

            form.ShowDialog();

            return form.WasSuccessful;
        }

        internal void SaveRegistrationContactInfo(string activationKey, string machineId, string userName, string userEmail, string phoneNumber)
        {
            try
            {
                OnlineOperations.UpdateContactDetailsParameters parms = new OnlineOperations.UpdateContactDetailsParameters
                {
                    ActivationKey = activationKey,
                    MachineId = machineId,
                    ContactName = userName,
                    ContactEmail = userEmail,
                    ContactPhone = phoneNumber
                };

                HttpProxyDetails proxyDetails = licenseStore.GetHttpProxySettings() ?? new HttpProxyDetails();

                IOnlineOperationBase<OnlineOperations.UpdateContactDetailsParameters, OnlineOperations.UpdateContactDetailsResult> operation =
                    OnlineOperations.OnlineOperationFactory.CreateUpdateContactDetailsOperation();

                OnlineOperations.UpdateContactDetailsResult resultState = operation.Execute(parms, proxyDetails, true);

                if (resultState.State != OnlineOperations.OperationResultState.Success)
                {
                    throw new OnlineLicenseOperationFailedException(resultState.Message, resultState.State);
                }
            }
            catch (OnlineLicenseOperationFailedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Exception occured updating registration contact details.", ex);

                // Any other failure is wrapped so callers only have to catch
                // OnlineLicenseOperationFailedException.
                throw new OnlineLicenseOperationFailedException("Exception occured during license deactivation.", ex);
            }
        }

        internal IAsyncResult BeginSaveRegistrationContactInfo(string activationKey, string machineId, string userName, string userEmail, string phoneNumber, AsyncCallback callback)
        {
            try
            {
                OnlineOperations.UpdateContactDetailsParameters parms = new OnlineOperations.UpdateContactDetailsParameters
                {
                    ActivationKey = activationKey,
                    MachineId = machineId,
                    ContactName = userName,
                    ContactEmail = userEmail,
                    ContactPhone = phoneNumber
                };

                HttpProxyDetails proxyDetails = licenseStore.GetHttpProxySettings() ?? new HttpProxyDetails();

                IOnlineOperationBase<OnlineOperations.UpdateContactDetailsParameters, OnlineOperations.UpdateContactDetailsResult> operation =
                    OnlineOperations.OnlineOperationFactory.CreateUpdateContactDetailsOperation();

                // The operation object is assumed to come back as AsyncState, which
                // EndSaveRegistrationContactInfo casts it from.
                return operation.BeginExecute(parms, proxyDetails, true, callback);
            }
            catch (OnlineLicenseOperationFailedException ex)
            {
                Logger.Log.Error("Exception occured updating registration contact details.", ex);

                // A setup failure returns a result that is already failed, so callers still get an
                // IAsyncResult.
                return new OnlineOperations.OnlineOperationAsyncResult(OnlineOperations.OperationResultState.OperationFailure);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Exception occured updating registration contact details.", ex);

                return new OnlineOperations.OnlineOperationAsyncResult(OnlineOperations.OperationResultState.OperationFailure);
            }
        }

        internal void EndSaveRegistrationContactInfo(IAsyncResult asyncResult)
        {
            try
            {
                IOnlineOperationBase<OnlineOperations.UpdateContactDetailsParameters, OnlineOperations.UpdateContactDetailsResult> operation
                    = (IOnlineOperationBase<OnlineOperations.UpdateContactDetailsParameters, OnlineOperations.UpdateContactDetailsResult>)asyncResult.AsyncState;

                OnlineOperations.UpdateContactDetailsResult resultState = operation.EndExecute(asyncResult);

                if (resultState.State != OnlineOperations.OperationResultState.Success)
                {
                    throw new OnlineLicenseOperationFailedException(resultState.Message, resultState.State);
                }
            }
            catch (OnlineLicenseOperationFailedException ex)
            {
                // Failures are only logged; this method never throws to its caller.
                Logger.Log.Error("Exception occured updating registration contact details.", ex);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Exception occured updating registration contact details.", ex);
            }
        }

        public String GetURLToRenewOrUpgaredeLicense(String productName, Boolean isRenew)
        {
            String activationKey = "";
            Boolean found = false;

            // Takes the key from the highest active license version of the product, matched
            // case-insensitively; returns null if there is none.
            IProductLicense[] activeLicenses = GetActiveLicenses(true);

            foreach (IProductLicense prodLicense in activeLicenses)
            {
                if (String.Compare(prodLicense.ProductName, productName, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    activationKey = prodLicense.ActivationKey;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                return null;
            }

            if (isRenew)
            {
                return String.Format("http://www.valtemex.example/embedded_in_products/renewalLink.aspx?id={0}&key={1}", productName, activationKey);
            }
            else
            {
                return String.Format("http://www.valtemex.example/embedded_in_products/productUpgradeLink.aspx?id={0}&key={1}", productName, activationKey);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Synchronizes licenses with licensing server. This method is used by SyncLicenses and BeginSyncLicenses methods.
        /// </summary>
        /// <param name="asyncResult">Asynchronous operation state.</param>
        /// <param name="licensesToSync">Licenses to sync. If null, all user licenses will be synced.</param>
        private void SyncLicensesInternal(OnlineOperations.SyncLicensesAsyncResult asyncResult, IProductLicense[] licensesToSync)
        {
            IProductLicense[] licenses = licensesToSync == null ? GetLicenses() : licensesToSync;

            Dictionary<string, List<IProductLicense>> productLicenses = new Dictionary<string, List<IProductLicense>>();

            // Cumulative licenses are grouped by product and checked in one batch per product. Any
            // other commercial license is checked on its own, right away.
            foreach (IProductLicense license in ProductLicenseGroup.FlattenProductLicenseGroups(licenses))
            {
                // Check if operation was canceled
                if (asyncResult != null && asyncResult.Cancel)
                {
                    break;
                }

                // Only interested in commercial licenses
                if (license.LicenseType != LicenseType.Commercial)
                {
                    continue;
                }

                if (LicenseHelper.IsCumulative(license))
                {
                    if (productLicenses.ContainsKey(license.ProductName))
                    {
                        productLicenses[license.ProductName].Add(license);
                    }
                    else
                    {
                        productLicenses.Add(license.ProductName, new List<IProductLicense> { license });
                    }
                }
                else
                {
                    AdditionalLicenseData data = licenseStore.GetAdditionalLicenseData(license.ProductName, license.LicenseVersion);
                    // A forced check with an empty version, using the RTM date saved with the
                    // license.
                    onlineManager.PerformBackgroundLicenseUpdateCheck(new[] { license }, ProductVersionData.Empty, data.ProductRtmDate, true);
                }
            }

            // Sync products that are cumulative
            foreach (string key in productLicenses.Keys)
            {
                IProductLicense prodLic = productLicenses[key][0];

                // Check if operation was canceled
                if (asyncResult != null && asyncResult.Cancel)
                {
                    break;
                }

                // Only interested in commercial licenses
                if (prodLic.LicenseType != LicenseType.Commercial)
                {
                    continue;
                }

                AdditionalLicenseData data = licenseStore.GetAdditionalLicenseData(prodLic.ProductName, prodLic.LicenseVersion);
                // The first license in each group gives the version that the saved data is read
                // for.
                onlineManager.PerformBackgroundLicenseUpdateCheck(productLicenses[key].ToArray(), ProductVersionData.Empty, data.ProductRtmDate, true);
            }
        }

        /// <summary>
        /// Gets product license and return list of licenses and also return exception that was raised if any.
        /// </summary>
        private List<IProductLicense> GetLicensesWithoutExceptions(string productName, ProductVersionData productVersion, int licenseVersion, DateTime productRtmDate, bool interactive, out Exception exception)
        {
            exception = null;

            try
            {
                // Always runs with reload true, so an interactive call can show the splash and do
                // its one retry.
                return new List<IProductLicense>(GetLicensesInternal(productName, productVersion, licenseVersion, productRtmDate, interactive, true).ToArray());
            }
            catch (Exception ex)
            {
                Logger.Log.Debug(String.Format("Error getting license of version {0} for product {1}.", licenseVersion, productName), ex);

                exception = ex;
            }

            return null;
        }

        /// <summary>
        /// Activates new license online.
        /// </summary>
        /// <param name="license">License to activate.</param>
        /// <param name="previousLicense">Old license.</param>
        /// <param name="productVersion">Product installed version.</param>
        private void ActivateNewLicense(IProductLicense license, IProductLicense previousLicense, ProductVersionData productVersion)
        {
            ActivationDetails activationDetails = new ActivationDetails();
            activationDetails.ActivationKey = license.ActivationKey;
            activationDetails.ProductName = license.ProductName;
            activationDetails.LicenseVersion = license.LicenseVersion;
            activationDetails.ProductVersion = productVersion;

            if (previousLicense != null)
            {
                // A replacement license activates the same amount as the license it replaces, and
                // sends the old machine id when it can be read; otherwise that field is left
                // unset.
                activationDetails.AmountToActivate = LicenseHelper.GetProductLicenseAmount(previousLicense);

                try
                {
                    activationDetails.PreviousMachineId = Convert.ToBase64String(
                        licenseStore.GetOrCreateSerialNumber(previousLicense.ProductName, previousLicense.LicenseVersion));
                }
                catch (Exception ex)
                {
                    Logger.Log.Error(String.Format("Error getting serial number for license {0}:{1}", previousLicense.ProductName, previousLicense.LicenseVersion), ex);
                }
            }

            // Get local account data
            UI.UserDetailsData localUserDetails = RegistryUtil.GetLocalRegistrationContactInfo();

            activationDetails.FirstName = localUserDetails.FirstName;
            activationDetails.LastName = localUserDetails.LastName;
            activationDetails.EmailAddress = localUserDetails.Email;
            activationDetails.PhoneNumber = localUserDetails.Phone;

            // Activate license
            LARW.LicenseActivationResponse activationResponse = ActivateLicenseOnline(activationDetails);

            // Handle activation result
            if (activationResponse == null)
            {
                // Activation failures are only logged; the online manager is not told whether
                // activation worked.
                Logger.Log.Error("Error activating license update online. No response was received.");
            }
            else if (activationResponse.activationResult == LARW.ActivationResultValues.Success)
            {
                Logger.Log.DebugFormat("License {0}:{1} was successfuly activated online. Message: {2}", license.ProductName, license.LicenseVersion, activationResponse.message);
            }
            else
            {
                Logger.Log.ErrorFormat("Error activating license update online. Message: {0}", activationResponse.message);
            }

        }

        /// <summary>
        /// Gets online update handler delegate for specified product.
        /// </summary>
        /// <param name="productName">Product name.</param>
        private static LicenseUpdateHandler GetLicenseUpdateHandler(string productName)
        {
            Logger.Log.DebugFormat("Getting license update handler for product {0}", productName);

            lock (syncRoot)
            {
                LicenseUpdateHandler handler;
                if (licenseUpdateHandlers.TryGetValue(productName, out handler))
                {
                    Logger.Log.DebugFormat("Product {0} has registered license update handler", productName);
                }
                else
                {
                    Logger.Log.DebugFormat("Product {0} does not have registered license update handler", productName);
                }
                // Returns null when no handler is registered.
                return handler;
            }
        }

        /// <summary>
        /// Updates additional information about product.
        /// </summary>
        /// <param name="license">License to update information in.</param>
        /// <param name="productVersion">Product installed version.</param>
        /// <param name="rtmDate">Product RTM/Release date.</param>
        private void UpdateProductVersionInformation(IProductLicense license, ProductVersionData productVersion, DateTime rtmDate)
        {
            AdditionalLicenseData addData = new AdditionalLicenseData { ProductVersion = productVersion, ProductRtmDate = rtmDate };
            UpdateAdditionalLicenseData(license.ProductName, license.LicenseVersion, addData);
        }

        /// <summary>
        /// Re-raises the event with this instance as the sender. The event field is set to an empty
        /// handler when declared, and the forwarders never remove handlers, so it is not null here.
        /// </summary>
        private void OnlineManagerOnOnlineLicenseCheckFailed(object sender, LicenseCheckFailedEventArgs e)
        {
            OnlineLicenseCheckFailed(this, e);
        }

        private void OnlineManagerOnOnlineLicenseCheckBegin(object sender, OnlineLicenseCheckPhaseEventArgs e)
        {
            OnlineLicenseCheckBegin(this, e);
        }

        private void OnlineManagerOnOnlineLicenseCheckEnd(object sender, OnlineLicenseCheckPhaseEventArgs e)
        {
            OnlineLicenseCheckEnd(this, e);
        }

        private void OnlineManagerOnOnlineLicenseCheckGotStatus(object sender, OnlineLicenseCheckPhaseEventArgs e)
        {
            OnlineLicenseCheckGotStatus(this, e);
        }

        private void OnlineManagerOnOnlineLicenseCheckGotLicenseDetails(object sender, OnlineLicenseCheckPhaseEventArgs e)
        {
            OnlineLicenseCheckGotLicenseDetails(this, e);
        }

        private void OnlineManagerOnOnlineLicenseCheckActivatingLicense(object sender, OnlineLicenseCheckPhaseEventArgs e)
        {
            OnlineLicenseCheckActivatingLicense(this, e);
        }

        private void OnlineManagerOnOnlineLicenseCheckActivationBlocked(object sender, OnlineLicenseCheckPhaseEventArgs e)
        {
            OnlineLicenseCheckActivationBlocked(this, e);
        }

        private void OnlineManagerOnOnlineLicenseCheckTooFrequent(object sender, OnlineLicenseCheckPhaseEventArgs e)
        {
            OnlineLicenseCheckTooFrequent(this, e);
        }

        #endregion
    }
}
