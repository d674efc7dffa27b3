using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.Diagnostic;

namespace ValteMex.Licensing.Framework
{
	/// <summary>
	/// Class for parking/transfering licenses to new activation keys.
	/// </summary>
	public class LicenseParking
	{
		/// <summary>
		/// Parks the specified licenses to the same activation key. Licenses are specified by their machine ids and call back codes. If new key is not specified and also correct, user credentials are not specified, service attempts to get new key based on last activation by specified activation key.
		/// </summary>
		/// <param name="request">License reset request.</param>
		/// <returns>License reset results.</returns>
		[Obsolete("Use ParkLicenses(LicenseResetGen3Request request, HttpProxyDetails proxySettings) method.")]
		public static LicenseResetResponse ParkLicenses(LicenseResetRequest request)
		{
			// The support flags copied here are overwritten with true by the Gen3 overload anyway.
			var gen3Request = new LicenseResetGen3Request
			{
				licenses = request.licenses,
				customerId = request.customerId,
				password = request.password,
				supportsMultipleFiles = request.supportsMultipleFiles,
				supportsMultipleFilesSpecified = request.supportsMultipleFilesSpecified
			};
			// Default proxy details are used because the old request type has no proxy settings.
			var gen3Response = ParkLicenses(gen3Request, new HttpProxyDetails());
			var response = new LicenseResetResponse()
			{
				message = gen3Response.message,
				resetResults = new LicenseResetResult[gen3Response.resetResults.Length]
			};
			// The results are copied one by one into a new array of the old result type; order and
			// length are kept.
			for (var indx = 0; indx < gen3Response.resetResults.Length; indx++)
				response.resetResults[indx] = gen3Response.resetResults[indx];

			return response;
		}

		/// <summary>
		/// Parks the specified licenses to the same activation key. Licenses are specified by their machine ids and call back codes. If new key is not specified and also correct, user credentials are not specified, service attempts to get new key based on last activation by specified activation key.
		/// </summary>
		/// <param name="request">License reset request.</param>
		/// <param name="proxySettings">Proxy settings for http web requests.</param>
		/// <returns>License reset results.</returns>
		public static LicenseResetGen3Response ParkLicenses(LicenseResetGen3Request request, HttpProxyDetails proxySettings)
		{
			if (request == null)
				throw new ArgumentNullException("request");
			if (proxySettings == null)
				throw new ArgumentNullException("proxySettings");

			ActivationGen3Service activationService;
			try
			{
				// A failure to create the client is logged with its cause, but the thrown
				// LicenseParkingException carries no inner exception.
				activationService = Utility.GetReliableServiceGen3Client(proxySettings);
			}
			catch (Exception e)
			{
				Logger.Log.Error("Error getting service client", e);
				throw new LicenseParkingException();
			}

			try
			{
				// These flags are forced on for every call, and the caller's request object is
				// changed in place.
				request.supportsMultipleFiles = true;
				request.supportsMultipleFilesSpecified = true;
				LicenseResetGen3Response response = activationService.ResetLicenses(request);

				// Local licenses are removed only after the service has answered. Any exception
				// before the return, including one from RemoveLicenses, is replaced by
				// LicenseParkingException.
				RemoveLicenses(response);

				return response;
			}
			catch (Exception)
			{
				throw new LicenseParkingException();
			}
		}

		private static void RemoveLicenses(LicenseResetGen3Response response)
		{
			// Only results with the Success value are removed locally; licenses with any other
			// outcome stay in the store.
			var removables = new List<LicenseResetResult>();
			foreach (var resResult in response.resetResults)
			{
				if (resResult.resetResult == ResetResultValues.Success)
				{
					removables.Add(resResult);
				}
			}

			// The license manager is not requested when nothing was reset successfully.
			if (removables.Count > 0)
			{
				try
				{
					// A failure to get the manager is swallowed, so the service response is still
					// returned to the caller.
					var licenseManager = LicenseManager.GetInstanceInternal();

					foreach (var removable in removables)
					{
						// Each removal has its own catch, so one bad entry does not stop the
						// remaining removals.
						try
						{
							uint uniqueIdToken2;

							// Convert.ToUInt32 throws for a non-numeric or out-of-range token;
							// that entry is logged and skipped.
							uniqueIdToken2 = Convert.ToUInt32(removable.uniqueIdToken2);
							licenseManager.RemoveLicense(removable.productName,
														 LicenseHelper.GetLicenseVersionFromProductVersion(removable.productVersion),
														 uniqueIdToken2, removable.uniqueIdToken1);
						}
						catch (Exception e)
						{
							Logger.Log.Error("Error removing license from license store.", e);
						}
					}

				}
				catch (Exception)
				{

				}
			}
		}
	}
	/// <summary>
	/// <para>Exception that is thrown by the <see cref="LicenseParking"/> methods when a parking fails because of unexpected error. For example, web service exception (temporal service unavailability or incorrect data sent).</para>
	/// <para>The following table Table 1 describes the initial property values for an instance of ValteMex.Licensing.Framework.LicenseParkingException.</para><list type="table"><listheader><term>Property</term><description>Value</description></listheader><item><term><see cref="P:System.Exception.InnerException"></see></term><description>null</description></item><item><term><see cref="P:System.Exception.Message"></see></term><description>The localized error message string.</description></item></list>
	/// </summary>
	[Serializable]
	public class LicenseParkingException
		: Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseParkingException"/> class.
		/// </summary>
		public LicenseParkingException() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseParkingException"/> class.
		/// </summary>
		/// <param name="info">SerializationInfo class.</param>
		/// <param name="context">StreamingContext struct.</param>
		protected LicenseParkingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
