/*
 * Collection of Node objects keyed by integer ID. NodesIDs returns the keys of the inherited
 * _values store directly instead of a copy.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Models
{
	[System.Serializable]
	[System.Runtime.Serialization.DataContract(Name = "Nodes", Namespace = Definitions.Namespace)]
	public class Nodes : Collection<int, Node>
	{
		public IEnumerable<int> NodesIDs
		{
			get { return _values.Keys; }
		}
	}
}
