/*
 * Keyed collection of Interface objects. FindByNodeID walks every entry in _values and copies
 * those whose NodeID matches into a new HybridDictionary under their existing keys, returning an
 * empty one when none match.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable, DataContract(Name = "Interfaces", Namespace = "http://schemas.valtemex.com/2008/NPM")]
	public class Interfaces : Collection<int, Interface>
	{
		public HybridDictionary FindByNodeID(int nodeID)
		{
			HybridDictionary result = new HybridDictionary();
			foreach (var kvp in this._values)
			{
				if (kvp.Value.NodeID == nodeID)
				{
					result.Add(kvp.Key, kvp.Value);
				}
			}
			return result;
		}
	}
}
