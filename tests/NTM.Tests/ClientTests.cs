using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.NTM.Client;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using Xunit;

namespace NTM.Tests
{
    [Collection(ClientOpenMapTests.Collection)]
    public class ClientTests
    {
        /// <summary>
        /// The main window's new map tab (NTMTab, as MainApp.CreateNewMap makes it; the main window
        /// itself stops on its image list, whose images are not in the tree): the tab's map control
        /// draws a shape, named by the node's id, for each node of the map into its document.
        /// </summary>
        [Fact]
        public void NewMapTabDrawsTheMapNodes()
        {
            var tab = new NTMTab();
            var nevron = tab.UserControlNevron;
            var map = new MapData { Name = "Office" };
            nevron.MapEntity = map;
            var nodes = new List<NodeData>
            {
                new NodeData { Id = 1, DiscoveryResult = new DiscoveredNodeEntry { NodeID = 1, IPAddress = IPAddress.Parse("127.0.0.1"), SysName = "core-sw", PrimaryRole = NodeRole.Switch } },
                new NodeData { Id = 2, DiscoveryResult = new DiscoveredNodeEntry { NodeID = 2, IPAddress = IPAddress.Parse("127.0.0.2"), SysName = "edge-rt", PrimaryRole = NodeRole.Router } }
            };
            map.Nodes.AddRange(nodes);

            var shapes = nevron.AddNodes(nodes);

            Assert.Equal(2, shapes.Count);
            Assert.Equal(new[] { "1", "2" }, shapes.Select(s => s.Name));
            Assert.All(shapes, s => Assert.Same(nevron.NDrawDocument.ActiveLayer, s.ParentNode));
        }
    }
}
