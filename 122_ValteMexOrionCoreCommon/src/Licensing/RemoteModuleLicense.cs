/*
 * Read-only IModuleLicense backed by two callbacks: one supplies the license details and the other
 * supplies the element limit. Every property calls its callback again, so each read reflects what
 * the callback returns at that moment. A null license result becomes a ModuleLicenseException.
 */
using System;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Strings;
using Resources = ValteMex.Orion.Core.Common.Strings.Resources;
using ValteMex.Licensing.Framework;

namespace ValteMex.Orion.Core.Common.Licensing
{
    /// <summary>
    /// Represents a license that is stored on a remote machine.
    /// NOTE:  This license is read-only, and cannot be activated, or updated
    /// </summary>
    public class RemoteModuleLicense : IModuleLicense
    {
        private readonly Func<ModuleLicenseInfo> moduleLicenseInfoProvider;
        private readonly Func<int> elementCountCallback;

        public RemoteModuleLicense(Func<ModuleLicenseInfo> moduleLicenseInfoProvider, Func<int> maxElementCountCallback)
        {
            this.moduleLicenseInfoProvider = moduleLicenseInfoProvider;
            elementCountCallback = maxElementCountCallback;
        }

        #region IModuleLicense Members

        private ModuleLicenseInfo GetModuleLicenseInfo()
        {
            // Called on every property read, and nothing is cached here.
            var mli = moduleLicenseInfoProvider();

            if (mli == null)
            {
                throw new ModuleLicenseException(LicenseErrorCode.LicenseNotFound, Resources.LICENSE_NOT_FOUND);
            }

            return mli;
        }

        /// <summary>
        /// Maps IsEval true to Evaluation and false to Trial.
        /// </summary>
        public LicenseType LicenseType { get { return GetModuleLicenseInfo().IsEval ? LicenseType.Evaluation : LicenseType.Trial; } }

        public bool IsEvaluation { get { return GetModuleLicenseInfo().IsEval; } }

        public event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder;

        public event EventHandler<EventArgs> LicenseExpired;

        public event EventHandler<EventArgs> LicenseReset;

        public int DaysRemaining { get { return GetModuleLicenseInfo().DaysRemaining; } }

        public int MaxElementCount { get { return elementCountCallback(); } }
        public string MaxElementCountDisplay
        {
            get
            {
                var count = MaxElementCount;
                // int.MaxValue is shown as the unlimited text. Any other value, such as 500, is
                // shown as "500".
                return (count == int.MaxValue) ? Resources.LICENSE_UNLIMITED_COUNT : count.ToString();
            }
        }

        public int MinimumHoursBetweenTrialLicenseReminders { get; set; }

        /// <summary>
        /// Returns the same value as IsLicenseValid.
        /// </summary>
        public bool IsEvalStillValid { get { return IsLicenseValid; } }
        public bool IsLicenseValid
        {
            get
            {
                // A missing license gives false instead of throwing. Only ModuleLicenseException
                // is caught, so other exceptions from the provider still propagate.
                try
                {
                    return !GetModuleLicenseInfo().IsExpired;
                }
                catch (ModuleLicenseException)
                {
                    return false;
                }
            }   
        }

        public DateTime MaintenanceExpiration { get { return GetModuleLicenseInfo().MaintenanceExpiration; } }

        /// <summary>
        /// Throws ModuleLicenseException when the provider returns null, and otherwise has no
        /// effect.
        /// </summary>
        public void CheckLicense() { GetModuleLicenseInfo(); }
        #endregion
    }
}
