/*
 * Defines two server-overridable time settings in the NetFlow.IPGroupSynchronization group that
 * control when synchronization starts after a change indication: a one-minute start delay, and a
 * thirty-minute cap on how far repeated indications can push that start.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
	using System;

	using ValteMex.Settings;

	[SettingGroup("NetFlow.IPGroupSynchronization")]
	public class IPGroupsSynchronizationSettings : SettingsBase, IIPGroupsSynchronizationSettings
	{
		[Setting(
			Default = "00:01:00",
			AllowServerOverride = true,
			Description = "Delay with what will be IP Group synchronization started after indication about IP Group change is received. Indication can be delayed multiple times. Format HH:mm:ss.")]
		public TimeSpan IPGroupSynchronizationOnIndicationStartDelay { get; internal set; }

		[Setting(
			Default = "00:30:00",
			AllowServerOverride = true,
			Description = "Maximum delay threshold to start IP Group synchronization on indication about IP Group change. Ensure that start is not postponed indefinitely. Format HH:mm:ss.")]
		public TimeSpan IPGroupSynchronizationOnIndicationStartDelayThreshold { get; internal set; }
	}
}
