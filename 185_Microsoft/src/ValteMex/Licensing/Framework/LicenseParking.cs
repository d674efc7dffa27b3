using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.LARW;
using System.Collections.Generic;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Manipulation class for parking licenses
    /// </summary>
    public class LicenseParking
    {
        #region Methods
        /// <summary>
        /// Sends a license parking request to the activation web service and removes identified licenses
        /// </summary>
        /// <param name="request">Parking request</param>
        /// <returns>Response from the server</returns>
        [Obsolete("Use ParkLicenses(LicenseResetGen3Request request, HttpProxyDetails proxySettings) method.")]
        public static LicenseResetResponse ParkLicenses(LicenseResetRequest request)
        {
            // in this method we call gen3 parking because we add new feature - multiple files
            // this way old adapters will not fail and will be able to process response from new GEN3 service
            LicenseResetGen3Request licenseResetGen3Request = new LicenseResetGen3Request();
            // Copies the legacy request into the Gen3 shape so that existing callers keep working
            // against the Gen3 service.
            licenseResetGen3Request.licenses = request.licenses;
            licenseResetGen3Request.customerId = request.customerId;
            licenseResetGen3Request.password = request.password;
            // These two values are overwritten with true by the Gen3 overload, so the caller's
            // choice here has no effect.
            licenseResetGen3Request.supportsMultipleFiles = request.supportsMultipleFiles;
            licenseResetGen3Request.supportsMultipleFilesSpecified = request.supportsMultipleFilesSpecified;
            // Uses default proxy settings, because the legacy signature has no way to pass them.
            LicenseResetGen3Response response = ParkLicenses(licenseResetGen3Request, new HttpProxyDetails());

            LicenseResetResponse convertedResponse = new LicenseResetResponse();
            convertedResponse.message = response.message;
            // Throws a NullReferenceException if the service returns no resetResults array.
            convertedResponse.resetResults = new LicenseResetResult[response.resetResults.Length];
            for (int i = 0; i < response.resetResults.Length; i++)
            {
                // Each Gen3 result is assigned directly into the legacy array, so both responses
                // hold the same result objects.
                convertedResponse.resetResults[i] = response.resetResults[i];
            }
            return convertedResponse;
        }

        /// <summary>
        /// Sends a license parking request to the activation web service and removes identified licenses
        /// </summary>
        /// <param name="request">Parking request</param>
        /// <param name="proxySettings">proxy settings to use</param>
        /// <returns>Response from the server</returns>
        /// <exception cref="LicenseParkingException">If licenses cannot be parked</exception>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static LicenseResetGen3Response ParkLicenses(LicenseResetGen3Request request, HttpProxyDetails proxySettings)
        {
            // Validate arguments
            if (request == null)
            {
                // Both arguments are checked before any service client is created.
                throw new ArgumentNullException("request");
            }
            if (proxySettings == null)
            {
                throw new ArgumentNullException("proxySettings");
            }

            // Get a service client
            ActivationGen3Service service;
            try
            {
                // Any failure while building the client is logged and surfaced only as a
                // LicenseParkingException, so the caller does not see the cause.
                service = Utility.GetReliableServiceGen3Client(proxySettings);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Error getting service client", ex);
                throw new LicenseParkingException();
            }

            try
            {
                // Forces multiple-file support on the caller's request object, which mutates it.
                request.supportsMultipleFiles = true;
                request.supportsMultipleFilesSpecified = true;
                LicenseResetGen3Response response = service.ResetLicenses(request);
                // Local removal happens only after the server has answered. If the service call
                // throws, no local license is touched.
                RemoveLicenses(response);
                return response;
            }
            catch (Exception)
            {
                // The original exception is discarded. Errors from the service call and from local
                // removal both surface as the same parameterless exception.
                throw new LicenseParkingException();
            }
        }

        /// <summary>
        /// This removes any parked licenses from the local store
        /// </summary>
        /// <param name="response"></param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void RemoveLicenses(LicenseResetGen3Response response)
        {
            // Create a list of the successfully parked licenses
            List<LicenseResetResult> licenses = new List<LicenseResetResult>();
            // Only results marked Success are removed locally; any other reset result leaves the
            // local license in place.
            foreach (LicenseResetResult resetResult in response.resetResults)
            {
                if (resetResult.resetResult == ResetResultValues.Success)
                {
                    licenses.Add(resetResult);
                }
            }
            if (licenses.Count > 0)
            {
                try
                {
                    // Load the license manager
                    LicenseManager manager = LicenseManager.GetInstanceInternal();
                    foreach (LicenseResetResult parkedLicense in licenses)
                    {
                        // Each license is removed under its own try, so one failed removal does
                        // not stop the rest.
                        try
                        {
                            // Remove the parked license
                            uint token2 = Convert.ToUInt32(parkedLicense.uniqueIdToken2);
                            manager.RemoveLicense(parkedLicense.productName, LicenseHelper.GetLicenseVersionFromProductVersion(parkedLicense.productVersion), token2, parkedLicense.uniqueIdToken1);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log.Error("Error removing license from license store.", ex);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
    }

    #region LicenseParkingException

    /// <summary>
    /// Exception class for license parking errors
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "we do not allow standard constructors")]
    [SuppressMessage("Microsoft.Usage", "CA2237:AddSerializableAttribute", Justification = "we do not allow standard constructors")]
    [Serializable]
    public class LicenseParkingException : Exception
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public LicenseParkingException()
        {
        }

        /// <summary>
        /// Constructs serialization data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected LicenseParkingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
    #endregion
}
