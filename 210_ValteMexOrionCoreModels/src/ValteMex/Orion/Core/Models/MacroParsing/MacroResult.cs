using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary>
	/// The value a plug-in resolved for one placeholder. Results with the same GlobalLevel belong
	/// to one object (one row); the parser repeats the text once per level.
	/// </summary>
	[DataContract(Name = "MacroResult", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class MacroResult
	{
		[DataMember]
		public string PropertyName { get; set; }

		[DataMember]
		public string PropertyValue { get; set; }

		/// <summary> The value before any data formatter was applied. </summary>
		[DataMember]
		public string OriginalValue { get; set; }

		[DataMember]
		public string Format { get; set; }

		[DataMember]
		public int GlobalLevel { get; set; }
	}
}
