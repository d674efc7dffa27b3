/*
 * Shared constants: two negative status markers, node status codes with explicit values that skip
 * some numbers, and a flags enum of work types that can be combined.
 */
using System;

namespace ValteMex.Orion.Collector.Plugins
{
	public static class Const
	{
		public const int STAT_NORESPONSE = -1;
		public const int STAT_UNKNOWN = -2;
	}

	public enum NodeStatus
	{
		Unknown = 0,
		Up = 1,
		Down = 2,
		Warning = 3,
		Shutdown = 4,
		Testing = 5,
		Dormant = 6,
		Notpresent = 7,
		Lowerlayerdown = 8,
		Unmanaged = 9,
		Unplugged = 10,
		External = 11,
		Unreachable = 12,
		Critical = 14,
		PartlyAvailable = 15,
		Misconfigured = 16,
		Undefined = 17,
		Unconfirmed = 19,
		Active = 22,
		Inactive = 24,
		Expired = 25,
		MonitoringDisabled = 26,
		Disabled = 27,
		NotLicensed = 28
	}
}

namespace ValteMex.Orion.Collector.Plugins.Enums
{
    /// <summary>
    /// Each member is a separate power of two, so Poll | Statistic is 3 and Unknown (0) means no
    /// bit is set.
    /// </summary>
    [Flags]
	public enum WorkTypeEnum
	{
		Unknown = 0,
		Poll = 1,
		Statistic = 2,
		Rediscovery = 4,
		RediscoveryNonScheduled = 8
	}
}
