/*
 * Runs one online license activation in the Begin/End asynchronous style. BeginActivateLicense
 * checks its arguments and stores them with the caller's callback. It then builds a request
 * describing the user, machine and product, and starts the web service call. When the service
 * replies, SvcClientActivateLicensesCallback turns the reply or any exception into a response,
 * installs the returned licenses, marks the shared result complete and calls the caller back.
 * EndActivateLicense then hands back that response. The fields hold the state of one activation,
 * and each Begin call replaces them.
 */
using System;
using System.Threading;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.Diagnostic;

namespace ValteMex.Licensing.Framework
{
	internal class ActivationGen3
	{
		/// <summary>
		/// The caller's callback, run once the response is final: either inside
		/// BeginActivateLicense when no client can be made, or from the service completion
		/// callback.
		/// </summary>
		private AsyncCallback activationCallBack;

		private LicenseActivationAsyncResult asyncResult;

		private ActivationParameters activationParameters;

		/// <summary>
		/// The final outcome read by EndActivateLicense; it is replaced on every path before the
		/// caller's callback runs.
		/// </summary>
		private LicenseActivationGen3Response activationResponse;

		/// <summary>
		/// A minimal IAsyncResult whose wait handle follows IsCompleted, so code blocked on
		/// AsyncWaitHandle wakes when the activation finishes.
		/// </summary>
		private class LicenseActivationAsyncResult : IAsyncResult
		{
			private bool isCompleted;

			private bool completedAsynchronously;

			private readonly ManualResetEvent handle = new ManualResetEvent(false);

			private readonly object state;

			public bool IsCompleted
			{
				get
				{
					return isCompleted;
				}
				set
				{
					isCompleted = value;
					// Setting true signals the manual-reset event, which stays signalled until
					// IsCompleted is set false again.
					if (value)
					{
						handle.Set();
					}
					else
					{
						handle.Reset();
					}
				}
			}

			public WaitHandle AsyncWaitHandle => handle;

			public object AsyncState => state;

			public bool CompletedSynchronously
			{
				get
				{
					return completedAsynchronously;
				}
				set
				{
					completedAsynchronously = value;
				}
			}

			public LicenseActivationAsyncResult(object state)
			{
				this.state = state;
			}
		}

		internal IAsyncResult BeginActivateLicense(ActivationParameters activationParameters, string firstName, string lastName, string emailAddress, string phoneNumber, AsyncCallback callBack, HttpProxyDetails proxyDetails)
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
			// callback reads the parameters, callback and result from them.
			this.activationParameters = activationParameters;
			activationCallBack = callBack;
			asyncResult = new LicenseActivationAsyncResult(this);
			ActivationGen3Service activationGen3Service;
			try
			{
				Logger.Log.Debug("Getting service client");
				activationGen3Service = Utility.GetReliableServiceGen3Client(proxyDetails);
			}
			catch (Exception exception)
			{
				// If no service client can be made, a failure response is built here and the
				// caller's callback runs before this method returns, with CompletedSynchronously
				// set.
				string logMessage;
				string message = ExceptionHelper.ExplainOnlineActivationException(exception, out logMessage);
				activationResponse = new LicenseActivationGen3Response();
				activationResponse.activationResult = ActivationResultValues.Failure;
				activationResponse.message = string.Format(global::ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_1", LocaleConfiguration.SuggestUiThreadLocale()), message);
				Logger.Log.Error(logMessage, exception);
				asyncResult.IsCompleted = true;
				asyncResult.CompletedSynchronously = true;
				activationCallBack(asyncResult);
				return asyncResult;
			}
			Logger.Log.Debug("Getting request to send");
			LicenseActivationGen3Request request = GetRequest(this.activationParameters, emailAddress, firstName, lastName, phoneNumber);
			// The service client travels as the async state, so the completion callback can call
			// EndActivateLicenses on the same client.
			activationGen3Service.BeginActivateLicenses(request, SvcClientActivateLicensesCallback, activationGen3Service);
			return asyncResult;
		}

		/// <summary>
		/// Returns the stored response without consulting the argument, so the value is meaningful
		/// only after the completion callback has run.
		/// </summary>
		internal LicenseActivationGen3Response EndActivateLicense(IAsyncResult ar)
		{
			return activationResponse;
		}

		private void SvcClientActivateLicensesCallback(IAsyncResult ar)
		{
			try
			{
				ActivationGen3Service activationGen3Service = (ActivationGen3Service)ar.AsyncState;
				activationResponse = activationGen3Service.EndActivateLicenses(ar);
				// A null reply becomes an empty response, so the checks below never dereference
				// null.
				if (activationResponse == null)
				{
					activationResponse = new LicenseActivationGen3Response();
				}
				if (activationResponse.activationResult == ActivationResultValues.Failure)
				{
					// The raw server message is logged before translation, and an empty one is
					// shown as <NONE>.
					string text = string.IsNullOrEmpty(activationResponse.message) ? "<NONE>" : activationResponse.message;
					Logger.Log.ErrorFormat("Activation failed. Licensing server returned a the following error message: {0}", text);
				}
				activationResponse.message = (string.IsNullOrEmpty(activationResponse.message) ? string.Empty : ActivationCommon.TranslateMessage(activationResponse.message));
			}
			catch (Exception exception)
			{
				string logMessage;
				string text2 = ExceptionHelper.ExplainOnlineActivationException(exception, out logMessage);
				text2 = (string.IsNullOrEmpty(text2) ? string.Empty : ActivationCommon.TranslateMessage(text2));
				activationResponse = new LicenseActivationGen3Response();
				activationResponse.activationResult = ActivationResultValues.Failure;
				activationResponse.message = string.Format(global::ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_1", LocaleConfiguration.SuggestUiThreadLocale()), text2);
				Logger.Log.Error(logMessage, exception);
			}
			// A success reported by the server stands only if the returned licenses install.
			if (activationResponse.activationResult == ActivationResultValues.Success)
			{
				LicenseInstallationResult licenseInstallationResult = LicenseInstallationResult.Failure;
				string message = null;
				try
				{
					// licenseData may hold several base64 licenses separated by '|'. Each part is
					// decoded and installed in order, and the result of the last install decides
					// the outcome, so two parts give two installs. A null licenseData or invalid
					// base64 throws and is reported as a failure below.
					string[] array = activationResponse.licenseData.Split('|');
					foreach (string s in array)
					{
						byte[] licenseData = Convert.FromBase64String(s);
						licenseInstallationResult = ActivationCommon.InstallLicense(licenseData, activationParameters);
					}
				}
				catch (Exception ex)
				{
					string logMessage;
					string message2 = ExceptionHelper.ExplainLicenseInstallationException(ex, out logMessage, true);
					Logger.Log.Error(logMessage, ex);
					licenseInstallationResult = LicenseInstallationResult.Failure;
					message = message2;
				}
				// A failed install that threw no exception leaves the message null.
				if (licenseInstallationResult == LicenseInstallationResult.Success)
				{
					activationResponse.activationResult = ActivationResultValues.Success;
					activationResponse.message = null;
				}
				else
				{
					activationResponse.activationResult = ActivationResultValues.Failure;
					activationResponse.message = message;
				}
			}
			// Completion is flagged before the callback runs, so a handler that checks IsCompleted
			// or calls EndActivateLicense sees the finished state.
			asyncResult.IsCompleted = true;
			activationCallBack(asyncResult);
		}

		private LicenseActivationGen3Request GetRequest(ActivationParameters activationParams, string emailAddress, string firstName, string lastName, string phoneNumber)
		{
			LicenseActivationGen3Request licenseActivationGen3Request = new LicenseActivationGen3Request();
			licenseActivationGen3Request.activationKey = activationParams.ActivationKey;
			licenseActivationGen3Request.company = ComputerEnvironment.Company;
			licenseActivationGen3Request.computerName = Environment.MachineName;
			licenseActivationGen3Request.emailAddress = (emailAddress ?? string.Empty);
			// Missing names become empty strings, so a first name of "A" with a null last name
			// gives "A " with a trailing space.
			licenseActivationGen3Request.name = string.Format("{0} {1}", firstName ?? string.Empty, lastName ?? string.Empty);
			licenseActivationGen3Request.logon = Environment.UserName;
			licenseActivationGen3Request.owner = ComputerEnvironment.Owner;
			licenseActivationGen3Request.phoneNumber = (phoneNumber ?? string.Empty);
			Logger.Log.Debug("Creating license store");
			Store.SingletonLicenseStoreFactory singletonLicenseStoreFactory = new Store.SingletonLicenseStoreFactory();
			Interfaces.ILicenseStore licenseStore = singletonLicenseStoreFactory.CreateLicenseStore();
			Logger.Log.Debug("Requesting machine info");
			// Machine identity is the license store's serial number for this product and license
			// version, created if absent, and sent base64-encoded.
			licenseActivationGen3Request.machineInfo = Convert.ToBase64String(licenseStore.GetOrCreateSerialNumber(activationParams.ProductName, activationParams.LicenseVersion, true));
			licenseActivationGen3Request.previousMachineId = activationParams.PreviousMachineId;
			licenseActivationGen3Request.volume = ComputerEnvironment.VolumeName;
			// X8 gives eight zero-padded uppercase hex digits; for example, 6699 becomes 00001A2B.
			licenseActivationGen3Request.volumeSerialNumber = $"{ComputerEnvironment.VolumeSerialNumber:X8}";
			licenseActivationGen3Request.windows = Environment.OSVersion.VersionString;
			// For example, version 6.1.7601.0 becomes "6.1.7601", because the revision part is
			// dropped.
			licenseActivationGen3Request.winVer = $"{Environment.OSVersion.Version.Major}.{Environment.OSVersion.Version.Minor}.{Environment.OSVersion.Version.Build}";
			licenseActivationGen3Request.servicePack = Environment.OSVersion.ServicePack;
			licenseActivationGen3Request.productName = activationParams.ProductName;
			licenseActivationGen3Request.productVersion = activationParams.LicenseVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
			licenseActivationGen3Request.productRtmDate = activationParams.ProductRtmDate;
			// Each Specified flag is set true so the XML serializer emits its paired value.
			licenseActivationGen3Request.productRtmDateSpecified = true;
			licenseActivationGen3Request.licenseInterfaceRevision = Utility.GetLicenseInterfaceRevision();
			licenseActivationGen3Request.licenseInterfaceRevisionSpecified = true;
			// Tells the server it may return several licenses in one '|'-separated field, which
			// the completion callback splits.
			licenseActivationGen3Request.supportsMultipleFiles = true;
			licenseActivationGen3Request.supportsMultipleFilesSpecified = true;
			licenseActivationGen3Request.activeActivationKeys = ActivationCommon.GetCommercialActivationKeys();
			licenseActivationGen3Request.licenseVersion = activationParams.LicenseVersion;
			licenseActivationGen3Request.installedProductVersion = activationParams.ProductVersion.Version.ToString();
			licenseActivationGen3Request.installedProductVersionSpecification = activationParams.ProductVersion.VersionSpecification;
			licenseActivationGen3Request.amountToActivate = activationParams.AmountToActivate;
			return licenseActivationGen3Request;
		}
	}
}
