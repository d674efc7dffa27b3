using System;
using ValteMex.Settings;

namespace ValteMex.Netflow.Common.FlowStorage
{
	/// <summary>
	/// Settings come from the NetFlow.FlowStorage group; each value may be overridden on the
	/// server.
	/// </summary>
	[SettingGroup("NetFlow.FlowStorage")]
	public class FlowStorageTimeoutSettings : SettingsBase, IFlowStorageTimeoutSettings
	{
		/// <summary>
		/// Bulk copy timeout for inserting new flows.
		/// </summary>
		[Setting(
			Default = "00:00:30",
			AllowServerOverride = true,
			Description = "Timeout for a SQL bulk copy command for inserting new flows to the FlowStorage in format HH:mm:ss (for example 00:00:30 means 30 seconds). " +
			              "A value of 00:00:00 indicates no limit (an attempt to execute a command will wait indefinitely).")]
		public TimeSpan FlowsBulkInsertCommandTimeout { get; internal set; }

		/// <summary>
		/// Timeout for SWQL queries to the FlowStorage.
		/// </summary>
		[Setting(
			Default = "00:10:00",
			AllowServerOverride = true,
			Description = "Timeout for SWQL queries to the FlowStorage in format HH:mm:ss (for example 00:00:30 means 30 seconds). " +
			              "A value of 00:00:00 indicates no limit (an attempt to execute a command will wait indefinitely).")]
		public TimeSpan FlowStorageSwqlCommandTimeout { get; internal set; }

		/// <summary>
		/// Force using FlowStorageSwqlCommandTimeout for all SWQL queries to the FlowStorage.
		/// </summary>
		[Setting(
			Default = false,
			AllowServerOverride = true,
			Description = "Force using FlowStorageSwqlCommandTimeout for all SWQL queries to the FlowStorage.")]
		public bool FlowStorageSwqlCommandTimeoutForce { get; internal set; }
	}
}
