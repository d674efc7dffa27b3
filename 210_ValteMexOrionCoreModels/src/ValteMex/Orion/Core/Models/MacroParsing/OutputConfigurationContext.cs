using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary> What the parsed text is written into, so values can be escaped or linked for it. </summary>
	[DataContract(Name = "OutputConfigurationContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class OutputConfigurationContext : ContextBase
	{
		[DataMember]
		public OutputContentType ContentType { get; set; }
	}

	[DataContract(Name = "OutputContentType", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public enum OutputContentType
	{
		[EnumMember]
		Text,
		[EnumMember]
		Html,
		[EnumMember]
		Json,
		/// <summary> The callers read HTML under both spellings. </summary>
		HTML = Html
	}
}
