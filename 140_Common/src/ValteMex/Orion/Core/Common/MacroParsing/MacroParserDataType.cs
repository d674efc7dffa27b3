/*
 * String constants that name the data types a macro value can be tagged with, where each
 * constant's value is exactly its own name, for example OrionPercent is "OrionPercent". They are
 * compile-time constants, so nothing here holds state or needs an instance.
 */
using System;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
	/// <summary>
	/// Because these members are const, their values are copied into any assembly that uses them at
	/// compile time, so changing a value only takes effect after those callers are rebuilt.
	/// </summary>
	public class MacroParserDataType
	{
		public const string String											= "String";
		public const string DateTime											= "DateTime";
		public const string OrionStatus                               		= "OrionStatus";
		public const string Int              									= "Int";
		public const string Boolean               							= "Boolean";
		public const string OrionVendor                               		= "OrionVendor";
		public const string OrionSyncState                               		= "OrionSyncState";
		public const string OrionFailoverState                               	= "OrionFailoverState";

		public const string OrionStatsName                                    = "OrionStatsName";
		public const string OrionMacaddress                                   = "OrionMacaddress";
		public const string OrionDirection                                    = "OrionDirection";

		public const string OrionAuditActionType                              = "OrionAuditActionType";

		public const string OrionPercent                                      = "OrionPercent";
	}
}
