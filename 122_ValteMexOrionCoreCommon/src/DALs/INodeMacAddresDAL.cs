using ValteMex.Orion.Core.Common.Models;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface INodeMacAddresDAL
{
	/// <summary>
	/// Inserts the specified NodeMacAddress into the database
	/// </summary>
	/// <param name="items">Enumeration of NodeMacAddresses or derived thereof to be inserted into the database.</param>
	void Insert(IEnumerable<NodeMacAddress> items);

	/// <summary>
	/// Gets all node mac address
	/// </summary>
	/// <returns>List of node mac addresses</returns>
	IList<NodeMacAddress> GetAllNodeMacAddresses();

	/// <summary>
	/// Gets node's mac addresses
	/// </summary>
	/// <param name="nodeId">Id of the node</param>
	/// <returns>List of mac address for the node</returns>
	IList<NodeMacAddress> GetNodeMacAddressesByNode(int nodeId);

	/// <summary>
	/// Gets node's mac addresses by engine
	/// </summary>
	/// <param name="engineId">Id of the engine</param>
	/// <returns>List of mac address for the node</returns>
	IList<NodeMacAddress> GetNodeMacAddressesByEngine(int engineId);
}
