using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary>
	/// What a message is parsed for: the context data (an alert, a SWIS entity, a report, the output
	/// format, ...) that the plug-ins read with GetData.
	/// </summary>
	[DataContract(Name = "MacroContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class MacroContext
	{
		private List<ContextBase> contexts = new List<ContextBase>();

		[DataMember]
		public List<ContextBase> Contexts
		{
			get { return contexts ?? (contexts = new List<ContextBase>()); }
			set { contexts = value; }
		}

		/// <summary>
		/// Definitions the parser hands the plug-ins for one resolve call (the picker's list); null
		/// when a plug-in has to list its own.
		/// </summary>
		[IgnoreDataMember]
		public IEnumerable<MacroDefinition> AvaibleDefinitions { get; set; }

		/// <summary> The first context data of the given type, or null. </summary>
		public T GetData<T>() where T : class
		{
			return Contexts.OfType<T>().FirstOrDefault();
		}
	}
}
