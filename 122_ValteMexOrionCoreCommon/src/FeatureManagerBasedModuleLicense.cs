/*
 * Wraps a base module license so that the element-count limit comes from a feature manager, while
 * validity, evaluation state, expiry, maintenance date and trial reminders all come from the base
 * license. The constructor checks its arguments and resolves the element type from the
 * element-count feature name. It then re-raises the base license's three events from this
 * instance. MaxElementCountDisplay reads MaxElementCount, so each call queries the feature manager
 * again.
 */
using System;
using ValteMex.Licensing.Framework;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// <see cref="IModuleLicense"/> implementation that uses <see cref="IFeatureManager"/> as a source of information about license rights.
    /// </summary>
    /// <seealso cref="FeatureManager"/>
    internal class FeatureManagerBasedModuleLicense : IModuleLicense
    {
        #region [Fields]
        private readonly IFeatureManager _featureManager;
        /// <summary>
        /// Stays null when no element-count feature is given, and MaxElementCount then passes null
        /// to the feature manager; with UnifiedFeatureManager that query returns 0.
        /// </summary>
        private readonly string _elementType;

        private readonly IModuleLicense _baseLicense;
        #endregion

        #region Properties
        /// <summary>
        /// Each event starts with an empty handler, so the forwarding lambdas can raise it without
        /// a null check even when nothing has subscribed.
        /// </summary>
        public event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder = (a, b) => { };
        public event EventHandler<EventArgs> LicenseExpired = (a, b) => { };
        public event EventHandler<EventArgs> LicenseReset = (a, b) => { };

        internal FeatureManagerBasedModuleLicense(IFeatureManager featureManager, string elementCountFeature, IModuleLicense baseLicense)
        {
            if (featureManager == null)
            {
                throw new ArgumentNullException("featureManager");
            }
            if (baseLicense == null)
            {
                throw new ArgumentNullException("baseLicense");
            }

            _featureManager = featureManager;

            // A null, empty or whitespace feature name is accepted and skips element-type
            // resolution.
            if (!string.IsNullOrWhiteSpace(elementCountFeature))
            {
                _elementType = LicenseBasedProductInfoProvider.GetElementTypeFromFeature(elementCountFeature);

                // A non-blank name that cannot be parsed is rejected here, so a built instance has
                // either a resolved element type or no feature at all.
                if (_elementType == null)
                {
                    throw new ArgumentException("Element count feature does not have valid format for Core Feature Manager.", "elementCountFeature");
                }
            }

            _baseLicense = baseLicense;

            // The handlers pass sender and arguments through unchanged, so subscribers see the
            // base license as sender. The base license holds these handlers, which keeps this
            // wrapper alive as long as the base license is alive.
            _baseLicense.TrialLicenseReminder += (s, e) => TrialLicenseReminder(s, e);
            _baseLicense.LicenseExpired += (s, e) => LicenseExpired(s, e);
            _baseLicense.LicenseReset += (s, e) => LicenseReset(s, e);
        }
        #endregion

        #region [Methods]
        public void CheckLicense()
        {
            // Only the base license is checked; the counts the feature manager reports are not
            // touched here.
            _baseLicense.CheckLicense();
        }
        #endregion

        #region [Properties]
        public bool IsEvaluation
        {
            get
            {
                return _baseLicense.IsEvaluation;
            }
        }

        public int DaysRemaining
        {
            get
            {
                return _baseLicense.DaysRemaining;
            }
        }

        public int MaxElementCount
        {
            get
            {
                // The limit comes from the feature manager, not from the base license's own
                // MaxElementCount.
                return _featureManager.GetMaxElementCount(_elementType);
            }
        }

        public string MaxElementCountDisplay
        {
            get
            {
                int maxElementCount = MaxElementCount;
                // Int32.MaxValue marks an unlimited count. Any other value is printed in the
                // invariant culture, so 1500 becomes "1500" with no group separator.
                if (maxElementCount == Int32.MaxValue)
                {
                    return Strings.Resources.LICENSE_UNLIMITED_COUNT;
                }
                return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", maxElementCount);
            }
        }

        public int MinimumHoursBetweenTrialLicenseReminders
        {
            get
            {
                return _baseLicense.MinimumHoursBetweenTrialLicenseReminders;
            }
            set
            {
                // The value is written through to the base license. Under UnifiedFeatureManager
                // every wrapper shares one base license, so a change made through one wrapper
                // shows in all of them.
                _baseLicense.MinimumHoursBetweenTrialLicenseReminders = value;
            }
        }

        public bool IsEvalStillValid
        {
            get
            {
                return _baseLicense.IsEvalStillValid;
            }
        }

        public bool IsLicenseValid
        {
            get
            {
                return _baseLicense.IsLicenseValid;
            }
        }

        public DateTime MaintenanceExpiration
        {
            get
            {
                return _baseLicense.MaintenanceExpiration;
            }
        }

        public LicenseType LicenseType
        {
            get
            {
                return _baseLicense.LicenseType;
            }
        }
        #endregion
    }
}
