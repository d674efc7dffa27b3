using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Credentials;
using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Core.Common.DALs;

public interface INodeDAL
{
	/// <summary>
	/// The overloads with more parameters name the reference table and the columns used for the
	/// join.
	/// </summary>
	Dictionary<int, string> GetNodeIdAndCaption(List<int> limitationIDs);

	Dictionary<int, string> GetNodeIdAndCaption(List<int> limitationIDs, string referenceTable, string referenceTableColumn);

	Dictionary<int, string> GetNodeIdAndCaption(List<int> limitationIDs, string referenceTable, string baseTableColumn, string referenceTableColumn);

	Node GetNode(int nodeId);

	IEnumerable<Node> GetNodes(int[] nodeIds);

	/// <summary>
	/// Fills node fields from reader. This method should exist only because cyclic dependencies. It does not allow
	/// prefill of custom properties, so it can be used in modules or DALs. You can fill custom properties later using
	/// <see cref="M:Orion.Core.BusinessLogic.DAL.TableInformationLookup.GetValuesReader(System.Int32,Orion.Core.BusinessLogic.SwisDataParser.ICustomPropertiesValuesReaderIntegration)" />
	/// </summary>
	void FillNodeFromReaderProperties(IDataReader reader, Node node);

	/// <summary>
	/// When node is null creates a new instance of Node object from the data reader.Node propertie available after
	/// reading common properties from the data reader columns:  NodeID, NodeName, DNS, Community, SNMPVersion,
	/// PollInterval, EngineID, StatCollection. When getObjects is true, creates all of the node objects as existing
	/// So this is also used to retrieve and create nodes to be used.Does not retrieve or attach Custom Properties
	/// </summary>
	/// <param name="reader"> SQL Data Reader </param>
	/// <param name="allowCustomProperties">allows to mark custom properties as values. CustomProperties should be added manually from reader after.</param>
	/// <param name="node">Use this. The retreived attributes will override those existing attributes</param>
	void FillNodeFromReader(IDataReader reader, bool allowCustomProperties, Node node);

	/// <summary>
	/// see <see cref="M:ValteMex.Orion.Core.Common.DALs.INodeDAL.FillNodeFromReader(System.Data.IDataReader,System.Boolean,ValteMex.Orion.Core.Common.Models.Node)" />
	/// </summary>
	Node CreateNode(IDataReader reader, params bool[] getObjects);

	/// <summary>
	/// Duplicates are rejected unless allowDuplicates is true.
	/// </summary>
	Node InsertNode(Node node, bool allowDuplicates = false);

	int UpdateNode(Node node);

	/// <summary>
	/// fullUpdate selects a full update. The single-argument overload takes no flag.
	/// </summary>
	int UpdateNode(Node node, bool fullUpdate);

	void ReflowNodeChildStatus(int nodeID);

	/// <summary>
	/// Takes the whole Node object rather than just its ID.
	/// </summary>
	void DeleteNode(Node node);

	List<int> EnumerateUnmanagedNodes();

	void UpdateEntityType(int nodeId, string entityType);

	void UpdateCustomStatus(int nodeId, bool status);

	/// <summary>
	/// Gets SnmpV3 credentials(Auth and Priv) for each node that has SnmpVersion 3
	/// </summary>
	/// <returns>Dictionary of tuples (AuthCredentials, PrivCredentials) for node id</returns>
	Dictionary<int, Tuple<SnmpCredentialsV3, SnmpCredentialsV3>> GetNodesSnmpCredentialsV3();
}
