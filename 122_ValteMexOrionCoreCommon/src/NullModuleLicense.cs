/*
 * A do-nothing IModuleLicense that always reports a valid, non-evaluation license with unlimited
 * element count and days remaining. Every value is fixed in the constructor behind private
 * setters, so nothing changes after construction. CheckLicense never throws and raises no events.
 */
using System;
using ValteMex.Licensing.Framework;

namespace ValteMex.Orion.Core.Common
{
	public class NullModuleLicense : IModuleLicense, ILicense
	{
		public NullModuleLicense()
		{
			IsEvaluation = false;
			IsEvalStillValid = true;
			IsLicenseValid = true;
			DaysRemaining = int.MaxValue;
			MaxElementCount = int.MaxValue;
			// Fixed display text instead of the unlimited-count resource string that ModuleLicense
			// uses.
			MaxElementCountDisplay = "<not counted>";
			// MinValue matches the fallback CoreLicense uses when no maintenance date is
			// available.
			MaintenanceExpiration = DateTime.MinValue;
			LicenseType = default(LicenseType);
		}

		public void CheckLicense()
		{
		}

		#region ILicense Implementation

		#region Events
		public event EventHandler<TrialLicenseReminderEventArgs> TrialLicenseReminder;
		public event EventHandler<EventArgs> LicenseExpired;
		public event EventHandler<EventArgs> LicenseReset;

		private void OnTrialLicenseReminder(TrialLicenseReminderEventArgs e)
		{
			// The handler is copied to a local so an unsubscribe between the null check and the
			// call cannot leave it null.
			EventHandler<TrialLicenseReminderEventArgs> handler = TrialLicenseReminder;
			var handler1 = handler;
			if (handler1 != null) handler1(this, e);
		}
		private void OnLicenseExpired(EventArgs e)
		{
			EventHandler<EventArgs> handler = LicenseExpired;
			var handler1 = handler;
			if (handler1 != null) handler1(this, e);
		}
		private void OnLicenseReset(EventArgs e)
		{
			EventHandler<EventArgs> handler = LicenseReset;
			var handler1 = handler;
			if (handler1 != null) handler1(this, e);
		}
		#endregion
		#region Properties

		public bool IsEvaluation { get; private set; }
		public int DaysRemaining { get; private set; }
		public int MaxElementCount { get; private set; }
		public string MaxElementCountDisplay { get; private set; }
		/// <summary>
		/// Not set in the constructor, so it starts at 0 and has no effect here.
		/// </summary>
		public int MinimumHoursBetweenTrialLicenseReminders { get; set; }
		public bool IsEvalStillValid { get; private set; }
		public bool IsLicenseValid { get; private set; }
		public DateTime MaintenanceExpiration { get; private set; }
		public LicenseType LicenseType { get; private set; }
		#endregion
		#endregion
  }
}
