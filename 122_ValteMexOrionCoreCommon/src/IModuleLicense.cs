/*
 * Extends the license check with a module license's type, evaluation state, remaining days,
 * element limits and maintenance expiration. It also raises events for trial reminders, expiry and
 * reset. MinimumHoursBetweenTrialLicenseReminders is the only settable property.
 */
using System;
using ValteMex.Licensing.Framework;

namespace ValteMex.Orion.Core.Common
{
    public interface IModuleLicense : ILicense
    {
        event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder;
        event EventHandler<EventArgs> LicenseExpired;
        event EventHandler<EventArgs> LicenseReset;

        LicenseType LicenseType { get; }
        bool IsEvaluation { get; }
        int DaysRemaining { get; }
        int MaxElementCount { get; }
        string MaxElementCountDisplay { get; }
        int MinimumHoursBetweenTrialLicenseReminders { get; set; }
        bool IsEvalStillValid { get; }
        bool IsLicenseValid { get; }
        DateTime MaintenanceExpiration { get; }
    }
}
