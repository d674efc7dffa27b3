/*
 * Core data of one log entry: IDs, timestamp, level, source, message, tags, fields keyed by name
 * and secondary sources. SourceType and the collections are read-only here, while scalar values
 * are settable.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.LogMgmt.Contract.Dictionary;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Tags;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
	public interface ILogEntryData
	{
		Int64 Id { get; set; }

		Int32 PartitionId { get; set; }

		Int32 MessageSourceId { get; set; }

		DateTime? MessageDateTime { get; set; }

		String Level { get; set; }

		LogSourceType SourceType { get; }

		Byte SourceId { get; set; }

		String Message { get; set; }

		IReadOnlyList<ILogEntryTag> Tags { get; }

		IReadOnlyStringDictionary<ILogEntryFieldValueData> Fields { get; }

		IReadOnlyCollection<ILogEntrySecondarySource> SecondarySources { get; }
	}
}
