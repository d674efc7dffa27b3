/*
 * Fetches the licenses for one product at construction and answers questions about them. The
 * constructor calls GetLicense once. GetLicense goes through the replaceable GetLicenseCallback,
 * drops null entries, and maps licensing-library exceptions to ModuleLicenseException with a
 * translated error code. Properties then combine all held licenses. A product counts as evaluation
 * only if every license is one. Days left and maintenance date take the minimum, and feature
 * counts are summed. Most properties throw LicenseNotFound on an empty array, but
 * MaintenanceExpiration returns DateTime.MinValue instead.
 */
using System;
using System.Text;
using System.Linq;
using ValteMex.Licensing.Framework;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common
{
	internal sealed class ProductLicenseWrapper
	{
		private static readonly Log _log = new Log();

		internal delegate IProductLicense[] GetLicensesCall(string product, Version version, string versionSpec, int licenseVersion, DateTime buildDate, bool interactive, bool onlineCheck);

		/// <summary>
		/// A static, assignable field, so replacing it changes the license source for every later
		/// instance.
		/// </summary>
		internal static GetLicensesCall GetLicenseCallback = LicensingManagerGetLicenses;

		static IProductLicense[] LicensingManagerGetLicenses(string product, Version version, string versionSpec, int licenseVersion, DateTime buildDate, bool interactive, bool onlineCheck)
		{
			return LicenseManager.GetInstance().GetLicenses(product, version, versionSpec, licenseVersion, buildDate, interactive, false);
		}

		private readonly string _elementCountFeature;

		private readonly IProductLicense[] _licenses;

		public ProductLicenseWrapper(string productName, Version appVersion, string versionSpec, int licenseVersion, DateTime buildDate, string elementCountFeature)
		{
			_elementCountFeature = elementCountFeature;
			_licenses = GetLicense(productName, appVersion, versionSpec, licenseVersion, buildDate, false);
		}

		private static IProductLicense[] GetLicense(string productName, Version version, string versionSpec, int licenseVersion, DateTime buildDate, bool interactive)
		{
			IProductLicense[] licenseArray;

			try
			{
				_log.DebugFormat("Loading license from LicenseManager for {0} version {1}{4} ({2}) built on {3}.", productName, version, version.Major, buildDate, versionSpec);

				// Runs only with debug logging. Delegate equality compares target and method, so
				// comparing against a new delegate over the default method detects a replaced
				// callback.
				if(_log.IsDebugEnabled && (Delegate)GetLicenseCallback != (Delegate)new GetLicensesCall(LicensingManagerGetLicenses))
				{
					_log.DebugFormat("GetLicenseCallback overriden ({0})", GetLicenseCallback);
				}

				var result = GetLicenseCallback(productName, version, versionSpec, licenseVersion, buildDate, interactive, false);

				// A null result becomes an empty array and null entries are removed, so an empty
				// array means no usable license.
				licenseArray = (result ?? Enumerable.Empty<IProductLicense>()).Where(license => license != null).ToArray();

				_log.DebugFormat("License loaded from license manager. Licenses are empty?  {0}", licenseArray.Length == 0);

				if (licenseArray.Length > 0 && _log.IsDebugEnabled)
				{
					var detail = new StringBuilder().AppendFormat("Valid licenses for {0} {1}{2} ({3}) @ {4}: ", productName, version, versionSpec, licenseVersion, buildDate);

					foreach(var license in licenseArray)
					{
						detail.AppendLine().AppendFormat("  {0}", license.LicenseType)
							.AppendFormat(", Expiration={0}", license.Expiration)
							.AppendFormat(", DaysLeft={0}", license.ExpirationDaysLeft)
							.AppendFormat(", Upgradable={0}", license.Upgradable);

						var features = license.GetFeatures();
						if(features != null && features.Length > 0)
						{
							detail.Append(", Features: ");
							foreach(var feature in features)
							{
								detail.AppendLine()
									.AppendFormat("    {0}: {1} of {2}", feature.Name, feature.Available, feature.MaxValue);
							}
						}
					}

					_log.Debug(detail);
				}
			}
			catch (ProductLicenseNotFoundException ex)
			{
				_log.Debug("Get License Failed.", ex);
				string errorMessage = ex.Message;
				throw new ModuleLicenseException(TranslateError(ex.ErrorCode), errorMessage, ex);
			}
			catch (ValteMexLicensingException ex)
			{
				// Prefixes the resource text with the inner exception's message when there is one,
				// otherwise with this exception's own message.
				string errorMessage = Resources.LICENSE_MANAGER_NOTAVAILABLE
					+ (ex.InnerException == null ? ex.Message : ex.InnerException.Message);

				throw new ModuleLicenseException(TranslateError(ex.ErrorCode), errorMessage, ex);
			}
			catch (NullReferenceException nex)
			{
				string errorMessage = Resources.LICENSE_MANAGER_NOTAVAILABLE;

				// A NullReferenceException during the lookup maps to Unknown, which
				// ModuleLicenseException treats as fatal.
				throw new ModuleLicenseException(LicenseErrorCode.Unknown, errorMessage, nex);
			}

			return licenseArray;
		}

		public bool HasValidLicense
		{
			// GetLicense either returns an array or throws, so the null test only guards against
			// an unassigned field.
			get { return _licenses != null && _licenses.Length > 0; }
		}

		public DateTime MaintenanceExpiration
		{
			get
			{
				if(!HasValidLicense) return DateTime.MinValue;
				// With several licenses, the earliest maintenance date wins.
				return _licenses.Min(x => x.MaintenanceExpiration);
			}
		}

		public bool IsEvaluation
		{
			get
			{
				CheckIfLicenseIsValid();
				// All() means a mix of evaluation and non-evaluation licenses reports false.
				return _licenses.All(license => license.LicenseType == LicenseType.Evaluation
											 || license.LicenseType == LicenseType.EvaluationEOM
											 || license.LicenseType == LicenseType.ExtendedEvaluation);
			}
		}

		public LicenseType LicenseType
		{
			get
			{
				CheckIfLicenseIsValid();
				// Only the first license's type is reported.
				return _licenses[0].LicenseType;
			}
		}

		public int TimeRemaining
		{
			get
			{
				CheckIfLicenseIsValid();
				// The smallest value wins; for example, licenses with 5 and 30 days left give 5.
				return _licenses.Select(license => license.ExpirationDaysLeft).Min();
			}
		}

		public int ElementCountLimit
		{
			get
			{
				ulong count;
				bool found = GetFeature(_elementCountFeature, out count);

				// Clamps the ulong sum to int; for example, 5,000,000,000 becomes int.MaxValue,
				// which ModuleLicense displays as unlimited.
				return found ? (int)Math.Min(count, int.MaxValue) : 0;
			}
		}

		private void CheckIfLicenseIsValid()
		{
			if (!HasValidLicense)
				throw new ModuleLicenseException(LicenseErrorCode.LicenseNotFound, Resources.LICENSE_EXPIRED_OR_MISSING);
		}

		public bool GetFeature(string featureName, out ulong value)
		{
			CheckIfLicenseIsValid();
			var found = false;
			value = 0;
			foreach (var license in _licenses)
			{
				LicenseFeature f;
				if (!license.TryGetFeature(featureName, out f)) 
					continue;

				found = true;
				// Unsigned addition wraps, so a sum smaller than the current value means overflow
				// and the total saturates at ulong.MaxValue. For example, ulong.MaxValue - 1 plus
				// 5 wraps to 3, which is less, so the value becomes ulong.MaxValue and stays
				// there.
				if (value + f.Available >= value)
					value += f.Available;
				else
					value = ulong.MaxValue;
			}
			// A feature absent from every license throws FeatureNotAvailableException, so the
			// method returns only true. CoreLicense.CheckLicense catches that exception.
			if (!found)
				throw new FeatureNotAvailableException(featureName);

			return true;
		}

		private static LicenseErrorCode TranslateError(ErrorCode code)
		{
			// Logs a warning on every translation, including NoError.
			_log.Warn("Translating license error code: " + code);
			switch (code)
			{
				case ErrorCode.NoError:
					return LicenseErrorCode.None;
				case ErrorCode.EvaluationExpired:
					return LicenseErrorCode.EvalExpired;
				case ErrorCode.ExtendedEvalExpired:
					return LicenseErrorCode.ExtendedEvalExpired;
				case ErrorCode.ProductLicenseNotFound:
					return LicenseErrorCode.LicenseNotFound;
				case ErrorCode.LicenseProviderError:
					// LicenseProviderError and LicenseFileMissing both map to
					// LicenseContainerNotFound; unlisted codes fall to Unknown.
					return LicenseErrorCode.LicenseContainerNotFound;
				case ErrorCode.LicenseFileMissing:
					return LicenseErrorCode.LicenseContainerNotFound;
				case ErrorCode.LicenseManagerLoadError:
				case ErrorCode.LicenseManagerError:
				case ErrorCode.UnknownError:
					return LicenseErrorCode.Unknown;
				default:
					return LicenseErrorCode.Unknown;
			}
		}
	}
}
