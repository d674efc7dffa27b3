/*
 * Caches the outcome of a license lookup and raises events when that outcome changes. CheckLicense
 * builds a fresh ProductLicenseWrapper under _syncRoot and copies its evaluation flag, license
 * type, maintenance date, days remaining and element limit into fields. It also moves _state
 * between Unknown, Licensed and NotLicensed. Events are decided inside the lock but raised after
 * it is released, so handlers run without holding it. Getters that call CheckState throw until a
 * successful CheckLicense has run, so CheckLicense must be called first.
 */
using System;
using ValteMex.Logging;
using ValteMex.Licensing.Framework;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common
{
	public sealed class ModuleLicense : IModuleLicense, ILicense
	{
		private static readonly Log _log = new Log();

		private readonly string _productName;
		private readonly Version _appVersion;
	    private readonly string _versionSpec;
		private readonly int _licenseVersion;
		private readonly DateTime _buildDate;
		private readonly string _elementCountFeature;

		/// <summary>
		/// The mutable fields below are read and written under _syncRoot.
		/// </summary>
		private int _maxElementCount;
		private int _daysRemaining;
		private bool _isEval;
		private LicenseType _licenseType;
		/// <summary>
		/// Starts at MinValue so the interval check never suppresses the first reminder.
		/// </summary>
		private DateTime _lastLicenseEventFired = DateTime.MinValue;
		private LicenseState _state;
		private DateTime _maintenanceExpiration = DateTime.MinValue;
		private readonly object _syncRoot = new object();

		public event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder;
		public event EventHandler<EventArgs> LicenseExpired;
		public event EventHandler<EventArgs> LicenseReset;

		public int MinimumHoursBetweenTrialLicenseReminders { get; set; }

	    public ModuleLicense(string productName, Version appVersion, string versionSpec, int licenseVersion, DateTime buildDate, string elementCountFeature)
		{
			_productName = productName;
			_appVersion = appVersion;
		    _versionSpec = versionSpec;
			_licenseVersion = licenseVersion;
			_buildDate = buildDate;
			_elementCountFeature = elementCountFeature;
			// Default gap of 12 hours between trial reminders.
			MinimumHoursBetweenTrialLicenseReminders = 12;
		}

        public ModuleLicense(string productName, Version appVersion, DateTime buildDate, string elementCountFeature)
            : this(productName, appVersion, null, appVersion.Major, buildDate, elementCountFeature)
        {
        }

		public bool IsEvaluation
		{
			get
			{
				lock (_syncRoot)
				{
					CheckState();
					return _isEval;
				}
			}
		}

		public bool IsEvalStillValid
		{
			get
			{
				lock (_syncRoot)
				{
					// IsEvaluation and DaysRemaining lock _syncRoot again; Monitor is reentrant,
					// so the nested locks on the same thread succeed. Both throw through
					// CheckState when not licensed.
					return !IsEvaluation || DaysRemaining > 0;
				}
			}
		}

		public bool IsLicenseValid
		{
			get
			{
				lock (_syncRoot)
				{
					return _state == LicenseState.Licensed;
				}
			}
		}

		public LicenseType LicenseType
		{
			get
			{
				lock (_syncRoot)
				{
					return _licenseType;
				}
			}
		}

		public int DaysRemaining
		{
			get
			{
				lock (_syncRoot)
				{
					// A non-evaluation license reports int.MaxValue, which keeps IsEvalStillValid
					// true.
					return IsEvaluation ? _daysRemaining : int.MaxValue;
				}
			}
		}

		public int MaxElementCount
		{
			get
			{
				lock (_syncRoot)
				{
					CheckState();
					return _maxElementCount;
				}
			}
		}

		public string MaxElementCountDisplay
		{
			get
			{
				var mec = MaxElementCount;

				return mec == int.MaxValue
					? Resources.LICENSE_UNLIMITED_COUNT
					: mec.ToString();
			}
		}
		public DateTime MaintenanceExpiration
		{
			get
			{
				lock (_syncRoot)
				{
					CheckState();
					return _maintenanceExpiration;
				}
			}
		}

		public void CheckLicense()
		{
			Exception exception = null;
			var shouldRaiseLicenseReset = false;
			// These flags are set inside the lock and acted on after it is released.
			var shouldRaisetLicenseExpired = false;
			var shouldRaiseReminder = false;
			var daysRemaining = 0;
			var lastFired = DateTime.Now;
			var elementLimitChanged = false;
				
			lock (_syncRoot)
			{
				try
				{
					_log.DebugFormat("Starting check license: {0} - {1} - {2} - {3}.", _productName, _licenseVersion, _buildDate, _elementCountFeature);
					
					var productLicense = new ProductLicenseWrapper(
						_productName,
						_appVersion,
					    _versionSpec,
						_licenseVersion,
						_buildDate,
						_elementCountFeature);

					// Without an element-count feature name, _maxElementCount keeps its previous
					// value, which is 0 on a new instance.
					if (!string.IsNullOrEmpty(_elementCountFeature))
					{
						var newLimit = productLicense.ElementCountLimit;
						// A changed limit counts as a reset even while already licensed; for
						// example, a limit going from 100 to 200 raises LicenseReset.
						elementLimitChanged = _maxElementCount != newLimit;
						_maxElementCount = newLimit;
					}

					_isEval = productLicense.IsEvaluation;
					_licenseType = productLicense.LicenseType;
					_maintenanceExpiration = productLicense.MaintenanceExpiration;

					if (_isEval)
					{
						daysRemaining = productLicense.TimeRemaining;
						_daysRemaining = daysRemaining;
						shouldRaiseReminder = true;
						lastFired = _lastLicenseEventFired;
					}
					// LicenseReset fires on the first success after Unknown or NotLicensed, or
					// whenever the limit changes.
					if (_state != LicenseState.Licensed || elementLimitChanged) 
					{
						shouldRaiseLicenseReset = true;
					}
					_state = LicenseState.Licensed;
				}
				catch (ModuleLicenseException ex)
				{
					_log.DebugFormat("CheckLicense Exception: {0}.  Error Code: {1}", ex.Message, ex.LicenseErrorCode);

					// Repeated failures while already NotLicensed return silently. Only the first
					// failure after Unknown or Licensed rethrows and may raise LicenseExpired.
					if (_state == LicenseState.NotLicensed)
					{
						return;
					}

					_state = LicenseState.NotLicensed;
					_maxElementCount = 0;
					
					// Only the two evaluation-expiry codes raise LicenseExpired; other failures
					// just rethrow.
					if (ex.LicenseErrorCode == LicenseErrorCode.EvalExpired || ex.LicenseErrorCode == LicenseErrorCode.ExtendedEvalExpired)
						shouldRaisetLicenseExpired = true;

					exception = ex;
				}
			}

			if (shouldRaiseReminder)
				RaiseReminder(daysRemaining, lastFired);

			if (shouldRaiseLicenseReset)
				RaiseLicenseReset();

			if (shouldRaisetLicenseExpired)
				RaiseLicenseExpired();

			// The caught exception is rethrown only after any events have been raised.
			if (exception != null)
				throw exception;
		}

		private void CheckState()
		{
			if (_state != LicenseState.Licensed)
			{
				throw new ModuleLicenseException(LicenseErrorCode.LicenseNotFound, Resources.LICENSE_NOT_FOUND);
			}
		}

		private void RaiseLicenseReset()
		{
			_log.Debug("Licensing was reset.");

			if (LicenseReset != null)
				LicenseReset(this, EventArgs.Empty);
		}

		private void RaiseLicenseExpired()
		{
			if (LicenseExpired != null)
				LicenseExpired(this, EventArgs.Empty);
		}

		private void RaiseReminder(int daysRemaining, DateTime lastTimeFired)
		{
			var now = DateTime.Now;
			// Example: with the default of 12, a reminder raised at 08:00 suppresses further
			// reminders until 20:00.
			if ((now - lastTimeFired).TotalHours < MinimumHoursBetweenTrialLicenseReminders)
				return;

			_lastLicenseEventFired = now;

			if (TrialLicenseReminder != null)
				TrialLicenseReminder(this, new TrialLicenseReminderEventArgs(daysRemaining));
		}

		/// <summary>
		/// Unknown is the default value, so a new instance is neither Licensed nor NotLicensed, and
		/// its first failure rethrows.
		/// </summary>
		private enum LicenseState
		{
			Unknown,
			Licensed,
			NotLicensed
		}
	}
}
