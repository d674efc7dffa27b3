using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary> One entry of the macro picker: the definition, its preview values and the formatters offered for it. </summary>
	[DataContract(Name = "MacroPickerDefinition", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class MacroPickerDefinition
	{
		[DataMember]
		public MacroDefinition MacroDefinition { get; set; }

		[DataMember]
		public bool IsFavorite { get; set; }

		[DataMember]
		public string FormattedValue { get; set; }

		[DataMember]
		public string OriginalValue { get; set; }

		[DataMember]
		public List<DataFormatterDefinition> FormatterDefinitions { get; set; }
	}

	[DataContract(Name = "DataFormatterDefinition", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DataFormatterDefinition
	{
		[DataMember]
		public string FormatId { get; set; }

		[DataMember]
		public string DisplayName { get; set; }
	}
}
