/*
 * Runs one online license activation against the licensing web service and installs the licenses
 * it returns, through an asynchronous Begin/End pattern. BeginActivateLicense checks its inputs,
 * stores the parameters and caller callback in fields, builds the request with GetRequest and
 * starts the service call. SvcClientActivateLicensesCallback then turns the service reply or any
 * exception into a single response, installs each returned license on success, marks the shared
 * async result complete and calls the caller back. EndActivateLicense returns that response, so it
 * is meaningful only after the callback has fired; the fields hold one activation at a time.
 */
using System;
using System.Text;
using System.Globalization;
using ValteMex.Licensing.Framework.Diagnostic;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.Store;

namespace ValteMex.Licensing.Framework
{
    internal class ActivationGen3
    {
        private ActivationParameters activationParameters = null;
        /// <summary>
        /// Holds the outcome for EndActivateLicense; every completion path sets it to a non-null
        /// object before the caller callback runs.
        /// </summary>
        private LicenseActivationGen3Response activationResponse = null;
        /// <summary>
        /// Created in BeginActivateLicense with this instance as its AsyncState and handed to the
        /// caller callback on completion.
        /// </summary>
        private LicenseActivationAsyncResult asyncResult = null;
        private AsyncCallback activationCallBack = null;

        internal IAsyncResult BeginActivateLicense(ActivationParameters activationParameters, string firstName, string lastName,
            string emailAddress, string phoneNumber, AsyncCallback callBack, HttpProxyDetails proxyDetails)
        {
            if (activationParameters == null)
                throw new ArgumentNullException("activationParameters");
            // The key is checked before any state is stored, so a rejected call leaves the fields
            // untouched.
            if (activationParameters.ActivationKey == null)
                throw new ArgumentNullException("activationKey");
            if (callBack == null)
                throw new ArgumentNullException("callBack");

            Logger.Log.Debug("Begin activation license");

            this.activationParameters = activationParameters;
            this.activationCallBack = callBack;
            // Created before the client lookup so that the early failure path below has an async
            // result to complete and return.
            asyncResult = new LicenseActivationAsyncResult(this);
            ActivationGen3Service activationServiceClient;

            try
            {
                Logger.Log.Debug("Getting service client");
                activationServiceClient = Utility.GetReliableServiceGen3Client(proxyDetails);
            }
            catch (Exception e)
            {
                string result;
                // The explained message is inserted into a localized format resource below, while
                // the out value is what gets logged.
                string exceptionMessage = ExceptionHelper.ExplainOnlineActivationException(e, out result);
                activationResponse = new LicenseActivationGen3Response();
                activationResponse.activationResult = ActivationResultValues.Failure;
                activationResponse.message = string.Format(Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_1", LocaleConfiguration.SuggestUiThreadLocale()), exceptionMessage);
                Logger.Log.Error(result, e);
                // If no client can be obtained, the call finishes here: the callback runs on the
                // calling thread before this method returns.
                asyncResult.IsCompleted = true;
                asyncResult.CompletedSynchronously = true;
                this.activationCallBack.Invoke(asyncResult);
                return asyncResult;
            }

            

            Logger.Log.Debug("Getting request to send");

            LicenseActivationGen3Request request = GetRequest(
                this.activationParameters, emailAddress, firstName, lastName, phoneNumber);

            // The client is passed as the async state so the completion callback can cast it back
            // and call EndActivateLicenses on the same instance.
            activationServiceClient.BeginActivateLicenses(request, this.SvcClientActivateLicensesCallback, activationServiceClient);

            return asyncResult;
        }


        internal LicenseActivationGen3Response EndActivateLicense(IAsyncResult ar)
        {   
            // The argument is not read; the stored response from the latest completion is
            // returned, and it is null if no completion has happened yet.
            return this.activationResponse;
        }

        private void SvcClientActivateLicensesCallback(IAsyncResult ar)
        {
            try
            {
                ActivationGen3Service activationSvcClient = (ActivationGen3Service)ar.AsyncState;
                // EndActivateLicenses rethrows transport or SOAP errors, which the catch below
                // converts into a Failure response.
                activationResponse = activationSvcClient.EndActivateLicenses(ar);

                // Ensure we always get a resposne object even if we get a null response from the service.
                if (activationResponse == null)
                {
                    activationResponse = new LicenseActivationGen3Response();
                }

                if (activationResponse.activationResult == ActivationResultValues.Failure)
                {
                    // Only the log line uses the placeholder; the response message itself stays
                    // empty when the server sent none.
                    string message = string.IsNullOrEmpty(activationResponse.message) ? "<NONE>" : activationResponse.message;
                    Logger.Log.ErrorFormat(
                        "Activation failed. Licensing server returned a the following error message: {0}",
                        message);
                }

                // Translate the error message into the current UI language.
                activationResponse.message = string.IsNullOrEmpty(activationResponse.message)
                                                 ? string.Empty
                                                 : ActivationCommon.TranslateMessage(activationResponse.message);
            }
            catch (Exception e)
            {
                string result;

                // Server and exception messages both pass through TranslateMessage, so the text
                // the caller sees is in the UI language.
                string exceptionMessage = ExceptionHelper.ExplainOnlineActivationException(e, out result);

                // Translate the error message into the current UI language.
                exceptionMessage = string.IsNullOrEmpty(exceptionMessage)
                                                 ? string.Empty
                                                 : ActivationCommon.TranslateMessage(exceptionMessage);

                activationResponse = new LicenseActivationGen3Response();
                activationResponse.activationResult = ActivationResultValues.Failure;
                activationResponse.message = string.Format(Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_1", LocaleConfiguration.SuggestUiThreadLocale()), exceptionMessage);
                Logger.Log.Error(result, e);
            }

            // A server Success is not final: it stays Success only if license installation below
            // also succeeds.
            if (activationResponse.activationResult == ActivationResultValues.Success)
            {
                LicenseInstallationResult installation = LicenseInstallationResult.Failure;
                string result = null;

                // A null licenseData throws here and is caught, giving Failure with the explained
                // installation message.
                try
                {   
                    // Split the license data on the "|" delimiter, decode the base64,
                    // and perform the install.
                    var licenseDatum = activationResponse.licenseData.Split(
                        new char[] { '|' });

                    // Pieces are installed in order, and each one overwrites installation, so the
                    // result checked afterwards is that of the last piece; an exception stops the
                    // loop at the failing piece.
                    foreach (var ld in licenseDatum)
                    {
                        var data = Convert.FromBase64String(ld);

                        installation = ActivationCommon.InstallLicense(data, activationParameters);
                    }
                }
                catch (Exception e)
                {
                    string logMessage;
                    string exceptionMessage = ExceptionHelper.ExplainLicenseInstallationException(e, out logMessage, true);

                    Logger.Log.Error(logMessage, e);
                    installation = LicenseInstallationResult.Failure;
                    result = exceptionMessage;
                }

                if (installation == LicenseInstallationResult.Success)
                {
                    activationResponse.activationResult = ActivationResultValues.Success;
                    // On success the message is cleared, so callers must not expect server text
                    // alongside a successful activation.
                    activationResponse.message = null;
                }
                else
                {
                    activationResponse.activationResult = ActivationResultValues.Failure;
                    activationResponse.message = result;
                }
            }

            // IsCompleted is set before the callback so the wait handle is already signalled when
            // the caller runs EndActivateLicense.
            asyncResult.IsCompleted = true;
            this.activationCallBack.Invoke(asyncResult);
        }

        /// <summary>
        /// Null contact fields become empty strings, so the request never carries nulls for them.
        /// </summary>
        private LicenseActivationGen3Request GetRequest(ActivationParameters activationParams, string emailAddress, string firstName, string lastName, string phoneNumber)
        {
            LicenseActivationGen3Request request = new LicenseActivationGen3Request();

            request.activationKey = activationParams.ActivationKey;
            request.company = ComputerEnvironment.Company;
            request.computerName = Environment.MachineName;
            request.emailAddress = emailAddress ?? string.Empty;
            // Each null name part becomes empty before joining, so "A" with a null last name gives
            // "A " and two nulls give a single space.
            request.name = string.Format("{0} {1}", (firstName ?? string.Empty), (lastName ?? string.Empty));
            request.logon = Environment.UserName;
            request.owner = ComputerEnvironment.Owner;
            request.phoneNumber = phoneNumber ?? string.Empty;

            Logger.Log.Debug("Creating license store");
            ILicenseStore licenseStore = new SingletonLicenseStoreFactory().CreateLicenseStore();
            Logger.Log.Debug("Requesting machine info");


            // The true argument lets the store create the serial number when none exists yet; the
            // bytes are sent base64-encoded.
            request.machineInfo = Convert.ToBase64String(
                licenseStore.GetOrCreateSerialNumber(activationParams.ProductName, activationParams.LicenseVersion, true));
            request.previousMachineId = activationParams.PreviousMachineId;
            request.volume = ComputerEnvironment.VolumeName;
            // X8 pads to eight upper-case hex digits, so 0x1A2B becomes "00001A2B".
            request.volumeSerialNumber = string.Format("{0:X8}", ComputerEnvironment.VolumeSerialNumber);
            request.windows = Environment.OSVersion.VersionString;
            // Only major, minor and build are sent, for example version 6.1.7601 gives "6.1.7601".
            request.winVer = string.Format("{0}.{1}.{2}",
                Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, Environment.OSVersion.Version.Build);
            request.servicePack = Environment.OSVersion.ServicePack;
            request.productName = activationParams.ProductName;
            request.productVersion = activationParams.LicenseVersion.ToString(CultureInfo.InvariantCulture);
            request.productRtmDate = activationParams.ProductRtmDate;
            // With XmlSerializer, a value-type field is written only when its matching Specified
            // flag is true, so each Specified flag is set beside its field.
            request.productRtmDateSpecified = true;
            request.licenseInterfaceRevision = Utility.GetLicenseInterfaceRevision();
            request.licenseInterfaceRevisionSpecified = true;
            request.supportsMultipleFiles = true;
            request.supportsMultipleFilesSpecified = true;
            request.activeActivationKeys = ActivationCommon.GetCommercialActivationKeys();
            request.licenseVersion = activationParams.LicenseVersion;
            request.installedProductVersion = activationParams.ProductVersion.Version.ToString();
            request.installedProductVersionSpecification = activationParams.ProductVersion.VersionSpecification;

            request.amountToActivate = activationParams.AmountToActivate;

            return request;
        }

        /// <summary>
        /// Minimal IAsyncResult whose completion state is set from outside by ActivationGen3; it
        /// does nothing by itself.
        /// </summary>
        private class LicenseActivationAsyncResult : IAsyncResult
        {
            bool isCompleted = false;
            bool completedAsynchronously = false;
            private readonly object state = null;
            /// <summary>
            /// Starts unsignalled and is owned by this object, which never disposes it.
            /// </summary>
            private readonly System.Threading.ManualResetEvent handle = new System.Threading.ManualResetEvent(false);

            public LicenseActivationAsyncResult(object state)
            {
                this.state = state;
            }
 
            public bool IsCompleted
            {
                get { return isCompleted; }
                set
                {
                    isCompleted = value;
                    // The wait handle follows IsCompleted both ways, so setting it back to false
                    // resets the event for anyone waiting.
                    if (value)
                        handle.Set();
                    else
                        handle.Reset();

                }
            }

            public System.Threading.WaitHandle AsyncWaitHandle
            {
                get { return handle; }
            }

            public object AsyncState
            {
                get { return state; }
            }

            /// <summary>
            /// Set to true only on the early failure path in BeginActivateLicense; after a service
            /// round trip it stays false.
            /// </summary>
            public bool CompletedSynchronously
            {
                get { return completedAsynchronously; }
                set { completedAsynchronously = value; }
            }
        }
    }
}
