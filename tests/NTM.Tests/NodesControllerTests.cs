using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using Xunit;

namespace NTM.Tests
{
    public class NodesControllerTests
    {
        /// <summary>
        /// A discovered node without any role is left out of a role query, which still returns the
        /// nodes of that role.
        /// </summary>
        [Fact]
        public void RoleQuerySkipsANodeWithoutRoles()
        {
            var controller = new NodesController(new MapData { Name = "Office" })
            {
                Nodes = new List<DiscoveredNodeEntry>
                {
                    new DiscoveredNodeEntry { NodeID = 1, SysName = "core-sw", PrimaryRole = NodeRole.Switch },
                    new DiscoveredNodeEntry { NodeID = 2, SysName = "printer" }
                }
            };

            var switches = controller.GetUiNodesByRole(NodeRole.Switch);

            Assert.Equal(new[] { 1 }, switches.Select(n => n.NodeEntry.NodeID));
        }
    }
}
