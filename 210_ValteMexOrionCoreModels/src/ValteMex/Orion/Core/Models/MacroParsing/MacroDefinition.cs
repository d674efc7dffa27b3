using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary>
	/// A macro that a plug-in offers: its ID (the M= part of a placeholder), display name, the data
	/// type of its value, the category it is listed under in the picker and the formatter applied
	/// when the placeholder names none.
	/// </summary>
	[DataContract(Name = "MacroDefinition", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class MacroDefinition
	{
		public MacroDefinition(string id, string displayName, string outputDataType, string category)
			: this(id, displayName, outputDataType, null, category)
		{
		}

		public MacroDefinition(string id, string displayName, string outputDataType, string defaultFormatter, string category)
		{
			ID = id;
			DisplayName = displayName;
			OutputDataType = outputDataType;
			DefaultFormatter = defaultFormatter;
			Category = category;
		}

		[DataMember]
		public string ID { get; set; }

		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public string OutputDataType { get; set; }

		[DataMember]
		public string DefaultFormatter { get; set; }

		[DataMember]
		public string Category { get; set; }

		/// <summary> Set by the parser to the ID of the plug-in that offered the definition. </summary>
		[DataMember]
		public string PluginID { get; set; }

		/// <summary> Application type of the value (e.g. "Core.TrueFalse"), mapped to a formatter by the parser. </summary>
		[DataMember]
		public string ApplicationType { get; set; }

		/// <summary> Units appended to the value when no formatter applies. </summary>
		[DataMember]
		public string Units { get; set; }

		public static MacroDefinition CreateMacroDefinition(string id, string displayName, string outputDataType, string category, string applicationType, string units)
		{
			return new MacroDefinition(id, displayName, outputDataType, category)
			{
				ApplicationType = applicationType,
				Units = units
			};
		}
	}
}
