using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary>
	/// One placeholder found in a message: "${N=Plugin;M=PropertyName;F=Format}" gives
	/// PropertyName and Format; the plug-in ID is the key it is grouped under.
	/// </summary>
	[DataContract(Name = "MacroVariable", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class MacroVariable
	{
		[DataMember]
		public string PropertyName { get; set; }

		[DataMember]
		public string Format { get; set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(Format) ? PropertyName : string.Format("{0} ({1})", PropertyName, Format);
		}
	}
}
