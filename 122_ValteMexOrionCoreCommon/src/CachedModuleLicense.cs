/*
 * Wraps another module license so that its CheckLicense runs at most once per refresh interval and
 * the stored outcome is replayed in between. CheckLicense compares the injected clock with the
 * next refresh time. When a refresh is due, CheckLicenseInternal calls the wrapped license and
 * keeps any exception it throws. CheckLicense then rethrows that exception on every call until the
 * next refresh. All other properties pass straight through without caching, and the wrapped
 * license's three events are re-raised from this object's own events.
 */
using System;
using ValteMex.Licensing.Framework;

namespace ValteMex.Orion.Core.Common
{
    internal class CachedModuleLicense : IModuleLicense
    {
        private readonly IModuleLicense _baseLicense;
        private readonly TimeSpan _cacheRefreshInterval;
        private readonly Func<DateTime> _dateTimeProvider;
        private DateTime _nextCacheRefresh;
        private Exception _checkLicenseException;

        internal CachedModuleLicense(IModuleLicense baseLicense, TimeSpan cacheRefreshInterval)
            : this(baseLicense, cacheRefreshInterval, () => DateTime.UtcNow)
        {            
        }

        internal CachedModuleLicense(IModuleLicense baseLicense, TimeSpan cacheRefreshInterval, Func<DateTime> dateTimeProvider)
        {
            if (baseLicense == null)
                throw new ArgumentNullException("baseLicense");
            if (dateTimeProvider == null)
                throw new ArgumentNullException("dateTimeProvider");
            this._cacheRefreshInterval = cacheRefreshInterval;
            this._dateTimeProvider = dateTimeProvider;
            // MinValue is never later than any time the provider returns, so the first
            // CheckLicense always reaches the wrapped license.
            this._nextCacheRefresh = DateTime.MinValue;
            this._baseLicense = baseLicense;
            // The forwarders re-raise with the wrapped license's sender, not with this object as
            // sender.
            this._baseLicense.TrialLicenseReminder += (s, e) => { this.TrialLicenseReminder(s, e); };
            this._baseLicense.LicenseExpired += (s, e) => { this.LicenseExpired(s, e); };
            this._baseLicense.LicenseReset += (s, e) => { this.LicenseReset(s, e); };
        }

        public void CheckLicense()
        {
            // With a 5-minute interval, a check at 10:00 sets the next refresh to about 10:05, and
            // calls before then skip the wrapped license. A zero or negative interval makes every
            // call check again.
            if (this._nextCacheRefresh <= this._dateTimeProvider())
            {
                this.CheckLicenseInternal();
                // The clock is read after the check, so the interval counts from when the wrapped
                // check finished.
                this._nextCacheRefresh = this._dateTimeProvider() + this._cacheRefreshInterval;
            }
            if (this._checkLicenseException != null)
                throw this._checkLicenseException;
        }

        private void CheckLicenseInternal()
        {
            try
            {
                // Cleared first so that a success after an earlier failure stops the old exception
                // from being rethrown.
                this._checkLicenseException = null;
                this._baseLicense.CheckLicense();
            }
            catch (Exception e)
            {
                this._checkLicenseException = e;            
            }
        }

        /// <summary>
        /// These properties read the wrapped license on every access; only CheckLicense is cached.
        /// </summary>
        public bool IsEvaluation
        {
            get
            {
                return this._baseLicense.IsEvaluation;
            }
        }

        public int DaysRemaining
        {
            get
            {
                return this._baseLicense.DaysRemaining;
            }
        }

        public int MaxElementCount
        {
            get
            {
                return this._baseLicense.MaxElementCount;
            }
        }

        public string MaxElementCountDisplay
        {
            get
            {
                return this._baseLicense.MaxElementCountDisplay;
            }
        }

        public int MinimumHoursBetweenTrialLicenseReminders
        {
            get
            {
                return this._baseLicense.MinimumHoursBetweenTrialLicenseReminders;
            }
            set
            {
                this._baseLicense.MinimumHoursBetweenTrialLicenseReminders = value;
            }
        }

        public bool IsEvalStillValid
        {
            get
            {
                return this._baseLicense.IsEvalStillValid;
            }
        }

        public bool IsLicenseValid
        {
            get
            {
                return this._baseLicense.IsLicenseValid;
            }
        }

        public DateTime MaintenanceExpiration
        {
            get
            { 
                return this._baseLicense.MaintenanceExpiration;
            }
        }

        public LicenseType LicenseType
        {
            get 
            {
                return this._baseLicense.LicenseType;
            }
        }

        /// <summary>
        /// The empty handlers keep the forwarding lambdas from invoking a null delegate when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder = delegate {};
        public event EventHandler<EventArgs> LicenseExpired = delegate { };
        public event EventHandler<EventArgs> LicenseReset = delegate { };
    }
}
