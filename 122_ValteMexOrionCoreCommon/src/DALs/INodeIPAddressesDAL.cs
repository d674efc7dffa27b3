using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface INodeIPAddressesDAL
{
	/// <summary>
	/// Inserts the specified NodeIPAddress into the database
	/// </summary>
	/// <param name="items">Enumeration of NodeIPAddresses or derived thereof to be inserted into the database.</param>
	void Insert(IEnumerable<NodeIPAddressItem> items);
}
