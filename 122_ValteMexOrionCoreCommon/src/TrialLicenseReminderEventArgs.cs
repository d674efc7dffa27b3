/*
 * Carries an evaluation license's days left to TrialLicenseReminder handlers; the value is set
 * once at construction.
 */
using System;

namespace ValteMex.Orion.Core.Common
{
	public sealed class TrialLicenseReminderEventArgs : EventArgs
	{
		public int DaysLeft { get; private set; }

		public TrialLicenseReminderEventArgs(int daysLeft)
		{
			DaysLeft = daysLeft;
		}
	}
}
