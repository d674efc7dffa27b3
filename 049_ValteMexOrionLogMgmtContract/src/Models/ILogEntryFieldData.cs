/*
 * Field value that also carries its DataType and DataFormat.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
	public interface ILogEntryFieldData : ILogEntryFieldValueData
	{
		DataType Type { get; }

		DataFormat Format { get; }
	}
}
