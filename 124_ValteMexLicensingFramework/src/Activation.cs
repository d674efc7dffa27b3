/*
 * Runs online license activation as a hand-built asynchronous operation, and installs licenses
 * from a file. BeginActivateLicense stores the parameters, predicate and callback in instance
 * fields, builds a request describing this machine and user, and starts the service call.
 * SvcClientActivateLicensesCallback then reads the reply, localizes its message, and decodes and
 * installs or removes each returned license. It then marks the private async result complete and
 * invokes the caller's callback. EndActivateLicense only returns the stored response, and because
 * state lives in fields, one instance carries one activation at a time.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Threading;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework
{
    internal class Activation
    {
        AsyncCallback activationCallBack;
        LicenseActivationAsyncResult asyncResult;
        Predicate<ILicense> validationPredicate;
        ActivationParameters activationParameters;
        LicenseActivationResponse activationResponse;

        /// <summary>
        /// Throws ArgumentNullException for null parameters, a null activation key or a null
        /// callback; validationPredicate is not checked. If the service client cannot be created,
        /// the callback fires synchronously before this returns; otherwise it fires from
        /// SvcClientActivateLicensesCallback.
        /// </summary>
        internal IAsyncResult BeginActivateLicense(Predicate<ILicense> validationPredicate, ActivationParameters activationParameters, string firstName, string lastName,
            string emailAddress, string phoneNumber, AsyncCallback callBack, bool useProxy, string proxyAddress)
        {
            if (activationParameters == null)
            {
                throw new ArgumentNullException("activationParameters");
            }

            if (activationParameters.ActivationKey == null)
            {
                throw new ArgumentNullException("activationKey");
            }

            if (callBack == null)
            {
                throw new ArgumentNullException("callBack");
            }
            Logger.Log.Debug("Begin activation license");
                        
            // These fields must be set before the service call starts, because the completion
            // callback reads them and may run on another thread.
            this.activationParameters = activationParameters;
            this.validationPredicate = validationPredicate;
            this.activationCallBack = callBack;
            this.asyncResult = new LicenseActivationAsyncResult(this);

            ActivationService svcClient;
            try
            {
                Logger.Log.Debug("Getting service client");
                svcClient = Utility.GetServiceClient(useProxy, proxyAddress);
            }
            catch (Exception ex)
            {
                // A client-creation failure becomes a Failure response rather than an exception,
                // with the explanation inserted into the LICFCODE_VB0_1 resource format; unlike
                // the callback path, the explanation is not passed through TranslateMessage.
                string briefErrorMessage;
                var explanation = ExceptionHelper.ExplainOnlineActivationException(ex, out briefErrorMessage);
                this.activationResponse = new LicenseActivationResponse();
                this.activationResponse.activationResult = ActivationResultValues.Failure;
                this.activationResponse.message = string.Format(Resources.ResourceManager.GetString("LICFCODE_VB0_1", LocaleConfiguration.SuggestUiThreadLocale()), explanation);
                Logger.Log.Error(briefErrorMessage, ex);

                // IsCompleted is set before the callback, so the wait handle is already signalled
                // and the response is already stored when the callback calls EndActivateLicense.
                this.asyncResult.IsCompleted = true;
                this.asyncResult.CompletedSynchronously = true;
                this.activationCallBack(this.asyncResult);

                return this.asyncResult;
            }

            Logger.Log.Debug("Getting request to send");
            var request = GetRequest(this.activationParameters, emailAddress, firstName, lastName, phoneNumber);
            
            // The client is passed as the async state so the callback can call EndActivateLicenses
            // on that same instance.
            svcClient.BeginActivateLicenses(request, new AsyncCallback(this.SvcClientActivateLicensesCallback), svcClient);

            return this.asyncResult;
        }

        /// <summary>
        /// Ignores ar and returns the field as it stands: null before any activation has completed
        /// on this instance.
        /// </summary>
        internal LicenseActivationResponse EndActivateLicense(IAsyncResult ar)
        {
            return this.activationResponse;
        }

        /// <summary>
        /// Reverse lookup: scans the en-US resource set for the first entry whose value equals
        /// message, then returns that key's string in the suggested UI locale, so English server
        /// text matching a known resource comes back localized. With no match, message is returned
        /// unchanged. Parent cultures are not searched.
        /// </summary>
        private string TranslateMessage(string message)
        {
            Logger.Log.Debug(string.Format("Looking for translation: {0}", message));

            var enLOCSet = Resources.ResourceManager.GetBaseResourceSet(new CultureInfo("en-US"), true, false);
            foreach (System.Collections.DictionaryEntry entry in enLOCSet)
            {
                if (entry.Value.Equals(message))
                {
                    Logger.Log.Debug("Translation found.");
                    return Resources.ResourceManager.GetString(entry.Key.ToString(), LocaleConfiguration.SuggestUiThreadLocale());
                }
            }

            return message;
        }

        /// <summary>
        /// Any exception from ending the call or translating the reply is turned into a Failure
        /// response, so the code after the catch always has a non-null activationResponse.
        /// </summary>
        private void SvcClientActivateLicensesCallback(IAsyncResult ar)
        {
            try
            {
                var ws = (ActivationService)ar.AsyncState;
                this.activationResponse = ws.EndActivateLicenses(ar);
                if (this.activationResponse == null)
                {
                    this.activationResponse = new LicenseActivationResponse();
                }

                if (this.activationResponse.activationResult == ActivationResultValues.Failure)
                {
                    string msg = string.IsNullOrEmpty(this.activationResponse.message) ? "<NONE>" : this.activationResponse.message;
                    Logger.Log.ErrorFormat("Activation failed. Licensing server returned a the following error message: {0}", msg);
                }

                this.activationResponse.message = string.IsNullOrEmpty(this.activationResponse.message) ? string.Empty : TranslateMessage(this.activationResponse.message);
            }
            catch (Exception ex)
            {
                string briefErrorMessage;
                var explanation = ExceptionHelper.ExplainOnlineActivationException(ex, out briefErrorMessage);
                explanation = string.IsNullOrEmpty(explanation)? string.Empty : TranslateMessage(explanation);

                this.activationResponse = new LicenseActivationResponse();
                this.activationResponse.activationResult = ActivationResultValues.Failure;
                this.activationResponse.message = string.Format(Resources.ResourceManager.GetString("LICFCODE_VB0_1", LocaleConfiguration.SuggestUiThreadLocale()), explanation);
                Logger.Log.Error(briefErrorMessage, ex);
            }

            // Installation follows only a server Success; a success that then fails to install is
            // downgraded to Failure below.
            if (this.activationResponse.activationResult == ActivationResultValues.Success)
            {
                // Parse response LicenseData string; license files are separated by '|' and encoded in base64
                LicenseInstallationResult installResult = LicenseInstallationResult.Failure;
                string installationExceptionMessage = null;
                try
                {
                    // Split always yields at least one element, and InstallLicense returns Success
                    // whenever it does not throw, so installResult ends as Success unless an
                    // exception escapes. An exception on a later file stops the loop but leaves
                    // earlier files installed. A null licenseData throws here and is reported as
                    // an installation failure.
                    foreach (var encodedBase64LicenseFile in this.activationResponse.licenseData.Split('|'))
                    {
                        var responseLicenseData = Convert.FromBase64String(encodedBase64LicenseFile);
                        installResult = InstallLicense(responseLicenseData, this.validationPredicate, this.activationParameters);
                    }
                }
                catch (Exception ex)
                {
                    string briefErrorMessage;
                    var explanation = ExceptionHelper.ExplainLicenseInstallationException(ex, out briefErrorMessage, IsOnlineActivation: true);
                    Logger.Log.Error(briefErrorMessage, ex);
                    installResult = LicenseInstallationResult.Failure;
                    installationExceptionMessage = explanation;
                }

                if (installResult == LicenseInstallationResult.Success)
                {
                    this.activationResponse.activationResult = ActivationResultValues.Success;
                    this.activationResponse.message = null;
                }
                else
                {
                    this.activationResponse.activationResult = ActivationResultValues.Failure;
                    this.activationResponse.message = installationExceptionMessage;
                }
            }

            // Manage the auxiliary async operation
            this.asyncResult.IsCompleted = true;
            // CompletedSynchronously stays false on this path because the callback runs from the
            // service call's completion.
            this.activationCallBack(this.asyncResult);
        }

        /// <summary>
        /// Converts the date to an OLE Automation day number and drops the time of day through the
        /// ushort cast, returning the two BitConverter bytes. For example, noon on 1 January 2000
        /// is 36526.5, giving 36526. Only day numbers from 0 to 65535 fit.
        /// </summary>
        internal static byte[] GetOADateBytes(DateTime dateTime)
        {
            var oaDate = dateTime.ToOADate();
            var oaDateShort = (ushort)oaDate;
            var oaDateBytes = BitConverter.GetBytes(oaDateShort);
            return oaDateBytes;
        }

        /// <summary>
        /// Fills the request from the parameters, the contact details and the current machine, user
        /// and Windows version. Null contact fields become empty strings, and the name joins first
        /// and last with one space, so a null first name and "Smith" give " Smith".
        /// </summary>
        LicenseActivationRequest GetRequest(ActivationParameters activationParams, string emailAddress, string firstName, string lastName, string phoneNumber)
        {
            LicenseActivationRequest request = new LicenseActivationRequest();
            request.activationKey = activationParams.ActivationKey;
            request.company = ComputerEnvironment.Company;
            request.computerName = Environment.MachineName;
            request.emailAddress = emailAddress ?? string.Empty;
            request.name = string.Format("{0} {1}", firstName ?? string.Empty, lastName ?? string.Empty);
            request.logon = Environment.UserName;
            request.owner = ComputerEnvironment.Owner;
            request.phoneNumber = phoneNumber ?? string.Empty;

            Logger.Log.Debug("Creating license store");
            ILicenseStore store = new Store.SingletonLicenseStoreFactory().CreateLicenseStore();
            Logger.Log.Debug("Requesting machine info");
            request.machineInfo = Convert.ToBase64String(store.GetOrCreateSerialNumber(activationParams.ProductName, activationParams.LicenseVersion, true));
            request.volume = ComputerEnvironment.VolumeName;
            // X8 pads to eight uppercase hex digits, so 0x1A2B becomes "00001A2B".
            request.volumeSerialNumber = string.Format("{0:X8}", ComputerEnvironment.VolumeSerialNumber);
            request.windows = Environment.OSVersion.VersionString;
            request.winVer = string.Format("{0}.{1}.{2}", Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, Environment.OSVersion.Version.Build);
            request.servicePack = Environment.OSVersion.ServicePack;
            request.productName = activationParams.ProductName;
            request.productVersion = activationParams.LicenseVersion.ToString(CultureInfo.InvariantCulture);
            request.productRtmDate = activationParams.ProductRtmDate;
            // Each Specified flag is set to true so that the matching optional value field is
            // included when the request is sent.
            request.productRtmDateSpecified = true;
            request.licenseInterfaceRevision = Utility.GetLicenseInterfaceRevision();
            request.licenseInterfaceRevisionSpecified = true;
            request.supportsMultipleFiles = true;
            request.supportsMultipleFilesSpecified = true;
            request.activeActivationKeys = ActivationCommon.GetCommercialActivationKeys();
            return request;
        }

        /// <summary>
        /// Removes the license when it is a deactivation request and installs it otherwise. Success
        /// is returned whenever no call throws, so failures reach the caller only as exceptions.
        /// </summary>
        private LicenseInstallationResult InstallLicense(byte[] licenseToInstall, Predicate<ILicense> validatePredicate, ActivationParameters activationParams)
        {
            if (licenseToInstall == null)
            {
                throw new ArgumentNullException("licenseToInstall");
            }

            ILicense l = Utility.GetLicenseFromByteArray(licenseToInstall);
            if (Utility.IsDeactivationRequest(l))
            {
                Logger.Log.Debug("Removing license (deactivation request)");
                Utility.RemoveLicense(l, exact: true);
                Logger.Log.Debug("Removing success (deactivation request)");
            }
            else
            {
                Logger.Log.Debug("Installing license");
                Utility.InstallLicense(l, activationParams);
                Logger.Log.Debug("Activation success");
            }

            return LicenseInstallationResult.Success;
        }

        /// <summary>
        /// Handles every license in file order, and logs then rethrows any exception, so work done
        /// before the failure stays in place. Whenever it returns, it returns Success.
        /// </summary>
        internal static LicenseInstallationResult InstallLicenseFromFile(Predicate<ILicense> validationPredicate, string fileName, ActivationParameters activationParams)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            Logger.Log.Debug("Installing license from file");
            try
            {
                var licenses = Utility.GetLicensesFromFile(fileName);
                // parentKey carries across iterations. A cumulative license sets it to its own
                // key, and every later installed license gets that key until another cumulative
                // one replaces it. For example, with A, cumulative C and then B, A gets null,
                // while C and B both get C's key.
                string parentKey = null;
                foreach (var l in licenses)
                {
                    if (Utility.IsDeactivationRequest(l))
                    {
                        Logger.Log.Debug("Removing license (deactivation request)");
                        Utility.RemoveLicense(l, exact: true);
                        Logger.Log.Debug("Removing success (deactivation request)");
                    }
                    else
                    {
                        Logger.Log.Debug("Installing license");
                        if (Utility.IsCumulativeLicense(l))
                        {
                            parentKey = l.ActivationKey;
                        }
                        Utility.InstallLicense(l, activationParams, parentKey);
                        Logger.Log.Debug("Activation success");
                    }
                }
            }
            catch (Exception ex)
            {
                string briefErrorMessage;
                var explanation = ExceptionHelper.ExplainLicenseInstallationException(ex, out briefErrorMessage);
                Logger.Log.Error(briefErrorMessage, ex);
                throw;
            }

            Logger.Log.Debug("Activation success");
            return LicenseInstallationResult.Success;
        }

        /// <summary>
        /// Minimal IAsyncResult whose manual-reset event mirrors IsCompleted: setting it true
        /// signals the event, and setting it false resets it. The event starts unsignalled, so
        /// waiting on AsyncWaitHandle blocks until the activation completes.
        /// </summary>
        private class LicenseActivationAsyncResult : IAsyncResult
        {
            private bool isCompleted;
            private bool completedSynchronously;
            private readonly object state;
            private readonly ManualResetEvent handle = new ManualResetEvent(false);

            public LicenseActivationAsyncResult(object state)
            {
                this.state = state;
            }

            public bool IsCompleted
            {
                get { return this.isCompleted; }
                set
                {
                    this.isCompleted = value;
                    if (value)
                    {
                        this.handle.Set();
                    }
                    else
                    {
                        this.handle.Reset();
                    }
                }
            }

            public WaitHandle AsyncWaitHandle
            {
                get { return this.handle; }
            }

            public object AsyncState
            {
                get { return this.state; }
            }

            public bool CompletedSynchronously
            {
                get { return this.completedSynchronously; }
                set { this.completedSynchronously = value; }
            }
        }
    }
}
