/*
 * Chooses and wraps a license check for one licensed area, based on the install's package type.
 * The constructor picks one of three ILicense strategies. A full install gets one that always
 * passes. An additional poller asking for AnyPollingEngine, or a web-only install asking for
 * Website, gets a ModuleLicense. Every other combination gets one that always fails. The query
 * properties read from the chosen strategy and fall back to fixed values when it is not an
 * IModuleLicense. CheckLicense delegates to the strategy and turns a missing element-count feature
 * into a ModuleLicenseException with a package-specific message.
 */
using System;
using System.Text;
using ValteMex.Logging;
using ValteMex.Licensing.Framework;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common
{
	public class CoreLicense
	{
		private static readonly Log _log = new Log();

		private readonly ILicense _license;

		private readonly PackageType _packageType;

		/// <summary>
		/// Both events start with an empty delegate so the forwarding lambdas in
		/// CreateLicenseForArea can invoke them without a null check; they only fire when a
		/// ModuleLicense was created.
		/// </summary>
		public event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder = delegate { };
		public event EventHandler<EventArgs> LicenseExpired = delegate { };

		public CoreLicense(LicensedArea licensedArea)
			: this(licensedArea, RegistrySettings.OrionPackageType())
		{
		}

		internal CoreLicense(LicensedArea licensedArea, PackageType packageType)
		{
			// _packageType must be assigned before CreateLicenseForArea runs, because that method
			// reads it to choose the strategy.
			_packageType = packageType;
			_license = CreateLicenseForArea(licensedArea);
		}

		/// <summary>
		/// Holds the feature name handed to ModuleLicense and stays empty for the other strategies,
		/// so the comparison in CheckLicense can only match in the ModuleLicense case. Field
		/// initializers run before the constructor body, so the value set during construction is
		/// not overwritten.
		/// </summary>
		private string _elementPropertyCount = string.Empty;

		public string ProductDisplayName
		{
			get
			{
				// Any package type other than these three throws ArgumentOutOfRangeException,
				// which CheckLicense would surface while building its message.
				switch (_packageType)
				{
					case PackageType.Full:
						return "Orion Full Install";
					case PackageType.AdditionalPoller:
						return "Orion Additional Polling Engine";
					case PackageType.WebOnly:
						return "Orion Additional Website";
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		public bool IsEval
		{
			get
			{
				var iml = _license as IModuleLicense;
				// True for the always-failing strategy (it is not an IModuleLicense) and for an
				// evaluation ModuleLicense; false for a full install. ModuleLicense.IsEvaluation
				// itself throws until a successful check has run.
				return !(_license is AlwaysPassLicense) && (iml == null || iml.IsEvaluation);
			}
		}

		public int MaxElementCount
		{
			get
			{
				var iml = _license as IModuleLicense;
				if (iml != null)
					return iml.MaxElementCount;

				// Full installs report int.MaxValue as an unlimited count; the failing strategy
				// reports 0.
				return _license is AlwaysPassLicense
					? int.MaxValue
					: 0;
			}
		}

		public DateTime MaintenanceExpiration
		{
			get
			{
				var iml = _license as IModuleLicense;
				return iml == null
					? DateTime.MinValue
					: iml.MaintenanceExpiration;
			}
		}

		public int DaysRemaining
		{
			get
			{
				var iml = _license as IModuleLicense;
				// Non-evaluation and non-module licenses report int.MaxValue days.
				return iml != null && iml.IsEvaluation ? iml.DaysRemaining : int.MaxValue;
			}
		}

		/// <summary>
		/// Used when the package type does not match the requested area; every check throws
		/// LicenseNotFound.
		/// </summary>
		private class AlwaysFailLicense : ILicense
		{
			#region ILicense Members

			public void CheckLicense()
			{
				throw new ModuleLicenseException(LicenseErrorCode.LicenseNotFound, Resources.LICENSE_NOTALLOWED_INSTALL_TYPE);
			}

			#endregion
		}

		private class AlwaysPassLicense : ILicense
		{
			#region ILicense Members

			public void CheckLicense()
			{
			}

			#endregion
		}

		public bool IsAdditionalPoller
		{
			get
			{
				return _packageType == PackageType.AdditionalPoller;
			}
		}

		private ILicense CreateLicenseForArea(LicensedArea licensedArea)
		{
			if (_packageType == PackageType.Full)
			{
				_log.InfoFormat(
					"Package type is \"Full\". Core is not licensed on the main server. Assume the license is valid.");
				return new AlwaysPassLicense();
			}

			// && binds tighter than ||, so this reads as (poller and AnyPollingEngine) or
			// (web-only and Website).
			if ((_packageType == PackageType.AdditionalPoller) && (licensedArea == LicensedArea.AnyPollingEngine) ||
				(_packageType == PackageType.WebOnly) && (licensedArea == LicensedArea.Website))
			{
				if (_packageType == PackageType.AdditionalPoller)
					_log.Debug(
						"On an Addition Poller, we must check for an Additional Poller License.");
				else
					_log.InfoFormat(
						"On an Addition Website, we must check for an Additional Website License.");
				_elementPropertyCount = _packageType == PackageType.AdditionalPoller ?
					"Core.FeatureManager.Features.PollingEngine" : "Core.FeatureManager.Features.Website";
				var license = new ModuleLicense(
					CoreLicenseInfo.ApplicationName,
					CoreLicenseInfo.Version,
					null,
					CoreLicenseInfo.InternalLicenseFileVersion.Major,
					CoreLicenseInfo.BuildTime,
					_elementPropertyCount);

				// Re-raises the inner license's events through this object's events; the sender
				// passed on is still the ModuleLicense.
				license.LicenseExpired += (s, e) => LicenseExpired(s, e);
				license.TrialLicenseReminder += (s, e) => TrialLicenseReminder(s, e);

				return license;
			}

			_log.InfoFormat("This install type ({0}) is not valid for the requested License Area ({1}).", _packageType, licensedArea);

			return new AlwaysFailLicense();
		}

		public void CheckLicense()
		{
			try
			{
				_license.CheckLicense();
			}
			catch (FeatureNotAvailableException ex)
			{
				// Only the element-count feature is translated; any other missing feature is
				// rethrown unchanged with its original stack.
				if (ex.FeatureName == _elementPropertyCount)
				{
					_log.ErrorFormat(string.Format("License doesn't contains property {0}", _elementPropertyCount));
					string message = string.Format(Resources.LICENSE_MISSINGFEATURE, ProductDisplayName);
					throw new ModuleLicenseException(LicenseErrorCode.LicenseNotFound, message);
				}
				else
					throw;
			}
		}

		public void DumpLicenseInfo()
		{
			// Returns early so a LocalFeatureManager is not built when info logging is off.
			if (!_log.IsInfoEnabled) return;

			var lfm = new LocalFeatureManager();

			var details = new StringBuilder("Local License Information:\n");
			details.AppendFormat("Install Type: {0}\n", _packageType);
			details.AppendFormat("Max Nodes Allowed: {0}\n", lfm.GetMaxElementCount(WellKnownElementTypes.Nodes));
			details.AppendFormat("Max Volumes Allowed: {0}\n", lfm.GetMaxElementCount(WellKnownElementTypes.Volumes));
			details.AppendFormat("Max Interfaces Allowed: {0}", lfm.GetMaxElementCount(WellKnownElementTypes.Interfaces));

			_log.Info(details.ToString());
		}
	}
}
