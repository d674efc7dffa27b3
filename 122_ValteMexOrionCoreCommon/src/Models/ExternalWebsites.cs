/*
 * Serializable data contract for a collection of external websites, typed by an int identifier,
 * with no members of its own.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	[DataContract(Name = "ExternalWebsites", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class ExternalWebsites : Collection<int, ExternalWebsite>
	{
	}
}
