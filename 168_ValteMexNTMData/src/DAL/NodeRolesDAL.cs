/*
 * Reads and writes the NodeRolesMap table, which maps a node id to role values stored as integers,
 * each with an IsPrimary flag. Every public method calls InitValidator before touching the
 * database, then runs its SQL through sqlHelper with parameters built by provider. AddNodeRole is
 * the one method with rules: it reads the node's current roles once into a keyed DataTable, uses
 * that snapshot to decide which conflicting roles to delete through RemoveNodeRole, and may call
 * itself to add L3Switch or None instead of, or besides, the requested role. The read methods
 * return empty collections when no rows match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.DAL.Contracts;


namespace ValteMex.NTM.Data.DAL
{
    public class NodeRolesDAL : DirectDatabaseAccessorBase, INodeRolesDataAccessor
	{
	    /// <summary>
	    /// Deletes every role mapping of every node, not just one node's.
	    /// </summary>
	    public void RemoveNodeRoles()
	    {
	        InitValidator();
	        sqlHelper.ExecuteNonQuery(null, "DELETE FROM NodeRolesMap");
	    }

		public void RemoveNodeRoles(int nodeId)
		{
			InitValidator();

			var nodeIdParam = provider.ProvideDbParameter("@id", DbType.Int32, nodeId);

			sqlHelper.ExecuteNonQuery(null, "DELETE FROM NodeRolesMap WHERE NodeId = @id", nodeIdParam);
		}

		public void RemoveNodeRole(int nodeId, NodeRole role)
		{
			InitValidator();

			var nodeIdParam = provider.ProvideDbParameter("@id", DbType.Int32, nodeId);
			var roleParam = provider.ProvideDbParameter("@role", DbType.Int32, (int)role);

			sqlHelper.ExecuteNonQuery(null, "DELETE FROM NodeRolesMap WHERE NodeId = @id AND NodeRole = @role", nodeIdParam, roleParam);
		}

		/// <summary>
		/// Returns the node's roles in the order the query yields them, and an empty list for a
		/// node with no rows. The cast unboxes row[0] straight to NodeRole, so the column must hold
		/// an Int32.
		/// </summary>
		public List<NodeRole> GetNodeRoles(int nodeID)
		{
			InitValidator();

			var nodeRoles = new List<NodeRole>();
			var nodeIdParam = provider.ProvideDbParameter("@id", DbType.Int32, nodeID);

			var dtTable = sqlHelper.ExecuteDataTable("SELECT NodeRole FROM NodeRolesMap WHERE NodeId = @id",
													 new List<DbParameter> { nodeIdParam });
			nodeRoles.AddRange(dtTable.AsEnumerable().Select(row => (NodeRole) row[0]));

			return nodeRoles;
		}

		public IEnumerable<Tuple<NodeRole, bool>> GetNodeRolesWithPrimaryFlag(int nodeID)
		{
			InitValidator();

			var nodeRolesMap = new List<Tuple<NodeRole, bool>>();
			var nodeIdParam = provider.ProvideDbParameter("@id", DbType.Int32, nodeID);

		    var dt = sqlHelper.ExecuteDataTable("SELECT NodeRole, IsPrimary FROM NodeRolesMap WHERE NodeId = @id",
		        new List<DbParameter> 
                { 
                    nodeIdParam 
                });

            nodeRolesMap.AddRange(dt.AsEnumerable().Select(row => new Tuple<NodeRole, bool>((NodeRole)row[0], (bool)row[1])));

			return nodeRolesMap;
		}

		/// <summary>
		/// Groups all mappings by node id, so nodes without any row are not keys. For rows (5,
		/// L2Switch, false) and (5, Firewall, true), key 5 holds both tuples in read order.
		/// </summary>
		public Dictionary<int, List<Tuple<NodeRole, bool>>> GetNodeRolesWithPrimaryFlag()
		{
			InitValidator();

			var result = new Dictionary<int, List<Tuple<NodeRole, bool>>>();

            var dt = sqlHelper.ExecuteDataTable("SELECT NodeId, NodeRole, IsPrimary FROM NodeRolesMap");

            foreach (var row in dt.AsEnumerable())
            {
                // first column is NodeId (int)
                // second column is NodeRole (int)
                // third column is IsPrimary (bool)

                if (!result.ContainsKey((int)row[0]))
                    result[(int) row[0]] = new List<Tuple<NodeRole, bool>>();

                result[(int) row[0]].Add(new Tuple<NodeRole, bool>((NodeRole)row[1], (bool)row[2]));
            }

			return result;
		}

        public void AddNodeRole(int nodeId, NodeRole role, bool isPrimary = false, bool performValidation = true)
        {
            /*
              performValidation basically means following:
                  If switch L3, L2 is not allowed and vice versa
                  If switch L3 or L2 then remove router discovered role
             */

			InitValidator();

			var nodeIdParam = provider.ProvideDbParameter("@id", DbType.Int32, nodeId);

            var dtCurrentData = sqlHelper.ExecuteDataTable("SELECT NodeRole FROM NodeRolesMap WHERE NodeId = @id",
                new List<DbParameter> { nodeIdParam });
            // Keying the snapshot on NodeRole lets Rows.Find test whether the node has a role. Two
            // rows with the same role for this node would make this assignment throw.
            dtCurrentData.PrimaryKey = new[] { dtCurrentData.Columns[0] };

            // The snapshot is taken before any deletion below, so later Find calls see the roles
            // as they were on entry, not after RemoveNodeRole runs.
            var newRoleProcessed = dtCurrentData.Rows.Find(role) != null;
		    if (newRoleProcessed)
            {
                // if same role exists but primary flag is 'true' set 'IsPrimary' to true
                if (isPrimary)
                {
                    var primaryParam = provider.ProvideDbParameter("@id", DbType.Int32, nodeId);
                    var primaryRoleParam = provider.ProvideDbParameter("@role", DbType.Int32, (int)role);
                    // This sets IsPrimary only on the row of the role passed in.
                    sqlHelper.ExecuteNonQuery(null, "UPDATE [NodeRolesMap] SET IsPrimary = 1 WHERE NodeId = @id AND NodeRole = @role", primaryParam, primaryRoleParam);
                }

                // An existing role is never inserted twice. With isPrimary false the stored flag
                // is left as it is, so this path can set the flag but never clear it.
                return;
            }

            if (performValidation)
            {
                // Adding L3Switch deletes RouterDiscovered, None and L2Switch for the node, then
                // falls through to the insert.
                if (role == NodeRole.L3Switch) { ProcessL3Switch(dtCurrentData, nodeId); }
                if (role == NodeRole.L2Switch)
                {
                    // A node that already has L3Switch keeps it and gets no L2Switch row.
                    if (dtCurrentData.Rows.Find(NodeRole.L3Switch) != null)
                        return;
                    // If a RouterDiscovered or None row was deleted, the node is promoted and
                    // L3Switch is added instead of L2Switch. For example, roles {RouterDiscovered}
                    // plus a new L2Switch end as {L3Switch}.
                    if (ProcessL2Switch(dtCurrentData, nodeId))
                    {
                        AddNodeRole(nodeId, NodeRole.L3Switch, false, true);
                        return;
                    }
                }
                if (role == NodeRole.RouterDiscovered)
                {
                    if (dtCurrentData.Rows.Find(NodeRole.L3Switch) != null)
                        return;
                    // RouterDiscovered on a node with L2Switch becomes L3Switch instead. The
                    // recursive call re-reads the table, and its ProcessL3Switch deletes the
                    // L2Switch row.
                    if (dtCurrentData.Rows.Find(NodeRole.L2Switch) != null)
                    {
                        AddNodeRole(nodeId, NodeRole.L3Switch, false, true);
                        return;
                    }
                }
                // Reached only when no switch rule above returned. Firewall together with
                // RouterDiscovered adds a None row first, and the requested role is still inserted
                // below, leaving all three.
                if ((role == NodeRole.RouterDiscovered && dtCurrentData.Rows.Find(NodeRole.Firewall) != null) ||
                    (role == NodeRole.Firewall && dtCurrentData.Rows.Find(NodeRole.RouterDiscovered) != null))
                {
                    AddNodeRole(nodeId, NodeRole.None, false, true);
                }

            }

		    // Reached for a new role with no early return; the new row gets the given isPrimary
		    // value.
		    const string insertQuery = "INSERT INTO NodeRolesMap (NodeId, NodeRole, IsPrimary) VALUES (@id, @role, @isPrimary)";
            var insertNodeIdParam = provider.ProvideDbParameter("@id", DbType.Int32, nodeId);
            var roleParam = provider.ProvideDbParameter("@role", DbType.Int32, (int)role);
            var isPrimaryParam = provider.ProvideDbParameter("@isPrimary", DbType.Boolean, isPrimary);

            sqlHelper.ExecuteNonQuery(null, insertQuery, insertNodeIdParam, roleParam, isPrimaryParam);
		}

		/// <summary>
		/// Returns the ids of all nodes that have the role, or an empty list if none do.
		/// </summary>
		public List<int> GetNodeIdsByRole(NodeRole nodeRole)
		{
			InitValidator();

		    // NodeRolesMap : NodeId (int), NodeRole (int), IsPrimary 
		    const string query = "SELECT NodeId FROM NodeRolesMap WHERE NodeRole = @role";
            var nodeIdParam = provider.ProvideDbParameter("@role", DbType.Int32, (int)nodeRole);

            return sqlHelper.ExecuteReader(null, query,
                reader =>
                {
                    var result = new List<int>();
                    while (reader.Read())
                    {
                        result.Add(reader.GetInt32(0));
                    }

                    return result;
                }, nodeIdParam);
		}


        /// <summary>
        /// Returns true when a RouterDiscovered or None row was deleted, which AddNodeRole takes as
        /// the signal to add L3Switch instead of L2Switch.
        /// </summary>
        private bool ProcessL2Switch(DataTable table, int nodeId)
        {
            var isAdded = false;
            if (table.Rows.Find(NodeRole.RouterDiscovered) != null)
            {
                RemoveNodeRole(nodeId, NodeRole.RouterDiscovered);
                isAdded = true;
            }
            if (table.Rows.Find(NodeRole.None) != null)
            {
                RemoveNodeRole(nodeId, NodeRole.None);
                isAdded = true;
            }
            return isAdded;
        }

        /// <summary>
        /// Checks the caller's snapshot, so each delete runs only for roles the node had on entry.
        /// </summary>
        private void ProcessL3Switch(DataTable table, int nodeId)
        {
            if (table.Rows.Find(NodeRole.RouterDiscovered) != null) { RemoveNodeRole(nodeId, NodeRole.RouterDiscovered); }
            if (table.Rows.Find(NodeRole.None) != null) { RemoveNodeRole(nodeId, NodeRole.None); }
            if (table.Rows.Find(NodeRole.L2Switch) != null) { RemoveNodeRole(nodeId, NodeRole.L2Switch); }
        }
	}
}
