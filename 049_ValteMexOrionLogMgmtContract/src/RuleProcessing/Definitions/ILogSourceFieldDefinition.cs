/*
 * Static description of a log source field: name, display name, data format and type, display
 * order and value source.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Definitions
{
	public interface ILogSourceFieldDefinition
	{
		string Name { get; }

		string DisplayName { get; }

		DataFormat DataFormat { get; }

		DataType DataType { get; }

		int DisplayOrder { get; }

		FieldValueSource ValueSource { get; }
	}
}
