using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.MapDetails
{
    /// <summary>
    /// The sidebar panel with the selected node's details in a property grid. Each map keeps the
    /// details last shown for it, so switching tabs brings them back; an edit is reported through
    /// the callback that came with the node.
    /// </summary>
    public class SideBarNodeDetails : UserControl
    {
        private readonly PropertyGrid _grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly Dictionary<MapData, NodeBasicInfo> _states = new Dictionary<MapData, NodeBasicInfo>();
        private DiscoveredNodeEntry _node;
        private MapEndPoint _mapEndPoint;
        private Action<List<string>, DiscoveredNodeEntry, MapEndPoint, NodeRole> _onNodeDetailsUpdated;

        public SideBarNodeDetails()
        {
            Controls.Add(_grid);
            _grid.PropertyValueChanged += GridPropertyValueChanged;
        }

        public bool IsClosing { get; set; }

        public object SelectedObject
        {
            get { return _grid.SelectedObject; }
        }

        public void FillData(MapData mapData, DiscoveredNodeEntry node, Func<DiscoveredNodeEntry> onCustomPropertiesUpdated,
            Action<List<string>, DiscoveredNodeEntry, MapEndPoint, NodeRole> onNodeDetailsUpdated, MapEndPoint mapEndPoint)
        {
            _node = onCustomPropertiesUpdated != null ? onCustomPropertiesUpdated() ?? node : node;
            _mapEndPoint = mapEndPoint;
            _onNodeDetailsUpdated = onNodeDetailsUpdated;
            if (_node == null)
            {
                ClearAll(mapData);
                return;
            }

            var role = _node.PrimaryRole.HasValue ? _node.PrimaryRole.Value.ToString() : string.Empty;
            var info = new NodeBasicInfo
            {
                NodeID = _node.NodeID,
                NodeName = _node.DisplayName,
                OriginalName = _node.DisplayName,
                OriginalIp = _node.IP,
                IpAddresses = _node.IPAddresses ?? new List<string>(),
                NodeRolePrimary = role,
                OriginalRole = role,
                MapPath = mapData == null ? null : mapData.MapPath
            };
            if (mapData != null)
            {
                _states[mapData] = info;
            }

            _grid.SelectedObject = info;
        }

        public void ClearAll(MapData mapData)
        {
            _grid.SelectedObject = null;
            _node = null;
            if (mapData != null)
            {
                _states.Remove(mapData);
            }
        }

        public void RemoveState(MapData mapData)
        {
            if (mapData != null)
            {
                _states.Remove(mapData);
            }
        }

        public void SetPreviousState(MapData mapData)
        {
            NodeBasicInfo info;
            _grid.SelectedObject = mapData != null && _states.TryGetValue(mapData, out info) ? info : null;
        }

        private void GridPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            var info = _grid.SelectedObject as NodeBasicInfo;
            if (info == null || _node == null || _onNodeDetailsUpdated == null)
            {
                return;
            }

            NodeRole role;
            Enum.TryParse(info.NodeRolePrimary, out role);
            _onNodeDetailsUpdated(new List<string> { e.ChangedItem.PropertyDescriptor.Name }, _node, _mapEndPoint, role);
        }
    }
}
