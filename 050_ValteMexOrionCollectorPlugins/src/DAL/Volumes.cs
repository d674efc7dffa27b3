/*
 * Gives the bulk-update column map for volume rows. Each column name is paired with the CLR type
 * of its value, the SQL type it is sent as, and a length for text columns. Several entries pair
 * unlike types, so read the CLR side and the SQL side together when adding or changing a column.
 */
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	internal static partial class Metadata
	{
		/// <summary>
		/// Sits beside Nodes and Pcus in the partial Metadata class, so each map is reached through
		/// its own nested class name.
		/// </summary>
		public static class Volumes
		{
			/// <summary>
			/// Pairs to keep in mind: UnManaged is an int sent as Bit, and SQL bit holds only 0, 1
			/// or NULL. The space and size columns are long values sent as Float, which holds
			/// integers exactly only up to 2^53. VolumeResponding is a single char in Char(1).
			/// StatusLED and VolumeTypeIcon are VarChar, not NVarChar. Text lengths differ per
			/// column, for example Caption 75, VolumeType 40 and VolumeDescription 512.
			/// </summary>
			public static readonly IDictionary<string, BulkUpdateTypeConversion> VolumesTypeMap = new Dictionary<string, BulkUpdateTypeConversion>
			{
				["NodeID"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["VolumeID"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["LastSync"] = new BulkUpdateTypeConversion(typeof(System.DateTime), SqlDbType.DateTime),
				["UnManaged"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Bit),
				["UnManageFrom"] = new BulkUpdateTypeConversion(typeof(System.DateTime), SqlDbType.DateTime),
				["UnManageUntil"] = new BulkUpdateTypeConversion(typeof(System.DateTime), SqlDbType.DateTime),
				["VolumeIndex"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["Caption"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 75),
				["PollInterval"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["StatCollection"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["RediscoveryInterval"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["VolumeDescription"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 512),
				["VolumeTypeID"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["VolumeType"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 40),
				["VolumeTypeIcon"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.VarChar, 20),
				["VolumePercentUsed"] = new BulkUpdateTypeConversion(typeof(float), SqlDbType.Real),
				["VolumeSpaceUsed"] = new BulkUpdateTypeConversion(typeof(long), SqlDbType.Float),
				["VolumeSpaceAvailable"] = new BulkUpdateTypeConversion(typeof(long), SqlDbType.Float),
				["VolumeSize"] = new BulkUpdateTypeConversion(typeof(long), SqlDbType.Float),
				["Status"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["StatusLED"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.VarChar, 20),
				["VolumeResponding"] = new BulkUpdateTypeConversion(typeof(char), SqlDbType.Char, 1),
				["VolumeAllocationFailuresThisHour"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["VolumeAllocationFailuresToday"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["NextPoll"] = new BulkUpdateTypeConversion(typeof(System.DateTime), SqlDbType.DateTime),
				["NextRediscovery"] = new BulkUpdateTypeConversion(typeof(System.DateTime), SqlDbType.DateTime),
				["FullName"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 255),
                ["DiskQueueLength"] = new BulkUpdateTypeConversion(typeof(double), SqlDbType.Float),
				["DiskTransfer"] = new BulkUpdateTypeConversion(typeof(double), SqlDbType.Float),
				["DiskReads"] = new BulkUpdateTypeConversion(typeof(double), SqlDbType.Float),
				["DiskWrites"] = new BulkUpdateTypeConversion(typeof(double), SqlDbType.Float),
				["TotalDiskIOPS"] = new BulkUpdateTypeConversion(typeof(double), SqlDbType.Float),
				["DeviceId"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 512),
				["DiskSerialNumber"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 255),
				["InterfaceType"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 20),
				["SCSITargetId"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["SCSILunId"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["SCSIPortId"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int),
				["SCSIControllerId"] = new BulkUpdateTypeConversion(typeof(string), SqlDbType.NVarChar, 255),
				["SCSIPortOffset"] = new BulkUpdateTypeConversion(typeof(int), SqlDbType.Int)
			};
		}
	}
}
