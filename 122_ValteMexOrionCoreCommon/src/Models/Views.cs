using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Orion web views keyed by view ID.
	/// </summary>
	[Serializable]
	[DataContract(Name = "Views", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class Views : Collection<int, WebView>
	{
	}
}
