/*
 * Undoes and redoes a change of a node's primary role on the map. Undo and Redo first ask the
 * diagram control whether the node's role may change. If it may, DoCommand sets the primary role,
 * rewrites the node's role list, saves the node to the map's SQLite database and tells the control
 * to refresh, and then endpoints are recalculated on all tabs. If the change is refused, a warning
 * is shown when there is a message, and the history view is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Nevron.Diagram;

using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UndoRedo
{
    public class ChangeNodeRoleCommand : IUndoRedoCommand
    {
        private readonly NodeData _nodeData;
        private readonly UserControlNevron _nevron;

        /// <summary>
        /// RoleFrom is the role Undo restores and RoleTo the role Redo applies; both are settable,
        /// so the values present when Undo or Redo runs are the ones used.
        /// </summary>
        public NodeRole RoleFrom { get; set; }

        public NodeRole RoleTo { get; set; }

        public ChangeNodeRoleCommand(UserControlNevron nevron, NodeRole roleFrom, NodeRole roleTo, NodeData nodeData)
        {
            _nevron = nevron;
            RoleFrom = roleFrom;
            RoleTo = roleTo;
            _nodeData = nodeData;
        }

        public string CommandName => "ChangeNodeRoleCommand";

        public void Undo()
        {
            string deviceRoleError = null;
            // The check may fill deviceRoleError; when it leaves it null or empty, a refusal shows
            // nothing and only refreshes the history.
            if (_nevron.OnCheckIfNodeRoleCanBeUpdated(_nodeData.Id, ref deviceRoleError))
            {
                DoCommand(RoleFrom, RoleTo);
                _nevron.RaiseRecalculateEndPointsForAllTabs();
            }
            else
            {
                if(!string.IsNullOrEmpty(deviceRoleError))
                    MessageBox.Show(deviceRoleError, Properties.Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _nevron.RefreshHistory();
            }
        }

        /// <summary>
        /// The first argument becomes the primary role and the second is dropped from the role
        /// list, so Undo passes (RoleFrom, RoleTo) and Redo the reverse. Example: Undo with
        /// RoleFrom A and RoleTo B on roles [B, C] sets primary A and leaves roles [C, A].
        /// </summary>
        private void DoCommand(NodeRole roleFrom, NodeRole roleTo)
        {
            _nodeData.DiscoveryResult.PrimaryRole = roleFrom;

            Client.UserControls.MapEndPoint.MapEndPoint updatedControl = null;
            // For a summarized node, the control passed in the update notice is the endpoint
            // control hosted for its source shape; otherwise it stays null.
            if (_nodeData.IsSummarized)
            {
                var sourceIdByEndpointId = _nevron.SourceIdByEndpointId(_nodeData.Id);
                if (sourceIdByEndpointId != null)
                {
                    var sourceId = sourceIdByEndpointId.Value;
                    updatedControl = _nevron.WinFormControlHostShapes[sourceId].Control as Client.UserControls.MapEndPoint.MapEndPoint;
                }
            }

            // The connection is opened with the map's cached password and is disposed before the
            // UI is notified.
            using (var connectionProvider = new SQLiteConnectionProvider(_nevron.MapEntity.MapPath, getPassword: () => Helpers.CredentialsCache.Instance.GetMapPassword(_nevron.MapEntity.MapPath)))
            {
                var dataAccessorsFactory = new DirectDataAccessorsFactory();
                dataAccessorsFactory.Initialize(new DefaultStorage(connectionProvider));

                IDiscoveredNodesOriginalDataAccessor dataAccessor = dataAccessorsFactory.GetDataAccessor<IDiscoveredNodesOriginalDataAccessor>();
                var origData = dataAccessor.GetNodeDataById(_nodeData.Id);
                List<Tuple<string, Type, object>> insertValues = new List<Tuple<string, Type, object>>();  // this list is used to insert values if NodeData table doesn't contain any row with this nodeId

                var data = _nodeData.DiscoveryResult;
                if (origData != null && origData.Roles.Count > 0)
                {
                    data.Roles = origData.Roles; // restore initial discovered roles, because data.Roles might be changed in _nodeData.DiscoveryResult
                }
                else // there is no row in NodeData table with the given NodeId
                {
                    // These tuples hold the new primary role and an array copy of the role list
                    // taken before the remove and add below; they are written only when no
                    // original row exists.
                    insertValues.Add(new Tuple<string, Type, object>(ClassMemberHelper.GetMemberName<DiscoveredNodeEntry, NodeRole?>(n => n.PrimaryRole), data.PrimaryRole.GetType(), data.PrimaryRole));
                    insertValues.Add(new Tuple<string, Type, object>(ClassMemberHelper.GetMemberName<DiscoveredNodeEntry, List<NodeRole>>(n => n.Roles), data.Roles.GetType(), data.Roles.ToArray()));
                }

                // Remove then Add keeps the list free of roleTo and holds roleFrom once; roleFrom
                // is added only when it is not already present.
                data.Roles.Remove(roleTo);
                if (!data.Roles.Contains(roleFrom))
                    data.Roles.Add(roleFrom);

                dataAccessorsFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new List<Data.Models.Discovery.DiscoveredNodeEntry>() { data });
                if (insertValues.Count > 0) // update roles because there were no row in NodeData table for this nodeId
                {
                    dataAccessor.StoreNodeData(data.NodeID, insertValues);
                }
            }
            // The notice names only the NodeRole field and passes the replaced role, and then the
            // node's rectangle shape is selected alone.
            _nevron.OnNodeDetailsUpdated(new List<string> { "NodeRole" }, _nodeData.DiscoveryResult, updatedControl, roleTo);
            _nevron.nDrawingView.Selection.SingleSelect(_nevron.RectangleShapes[_nodeData.Id]);
        }

        public void Redo()
        {
            string deviceRoleError = null;
            if (_nevron.OnCheckIfNodeRoleCanBeUpdated(_nodeData.Id, ref deviceRoleError))
            {
                // Redo applies RoleTo and removes RoleFrom, the mirror of Undo.
                DoCommand(RoleTo, RoleFrom);
                _nevron.RaiseRecalculateEndPointsForAllTabs();
            }
            else
            {
                if (!string.IsNullOrEmpty(deviceRoleError))
                    MessageBox.Show(deviceRoleError, Properties.Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _nevron.RefreshHistory();
            }
        }
    }
}
