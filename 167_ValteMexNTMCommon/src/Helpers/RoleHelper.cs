using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using ValteMex.NTM.Common.Enums;

namespace ValteMex.NTM.Common.Helpers
{
    public static class RoleHelper
    {
        /// <summary>
        /// Gives every authenticated user of the machine read and write (modify) access to a map file,
        /// so that a map written by the job engine's account can be opened by the user.
        /// </summary>
        public static void readWriteAcess(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            FileSecurity security = fileInfo.GetAccessControl(AccessControlSections.Access);
            security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
                FileSystemRights.Modify, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
            fileInfo.SetAccessControl(security);
        }

        private static readonly HashSet<NodeRole> SwitchRoles = new HashSet<NodeRole>
        {
            NodeRole.Switch, NodeRole.L2Switch, NodeRole.L3Switch, NodeRole.L2L3Switch
        };

        private static readonly HashSet<NodeRole> NetworkDeviceRoles = new HashSet<NodeRole>
        {
            NodeRole.Router, NodeRole.RouterDiscovered, NodeRole.RouterWirelessAP, NodeRole.Switch, NodeRole.L2Switch,
            NodeRole.L3Switch, NodeRole.L2L3Switch, NodeRole.Firewall, NodeRole.WirelessAP, NodeRole.WirelessController,
            NodeRole.LoadBalancer, NodeRole.MPLSCloud, NodeRole.NetworkSegment, NodeRole.VmWareDataCenter,
            NodeRole.VmWareHost, NodeRole.HyperVHost, NodeRole.KvmHost
        };

        /// <summary>
        /// A switch: the role whose neighbours with a single link are shown as its end points.
        /// </summary>
        public static bool CanBeEndPoint(NodeRole role)
        {
            return SwitchRoles.Contains(role);
        }

        /// <summary>
        /// Network devices and virtualization hosts stay on the map itself; any other role can be
        /// grouped as an end point.
        /// </summary>
        public static bool IsNetworkDeviceOrCanHaveEndPoints(this NodeRole role)
        {
            return NetworkDeviceRoles.Contains(role);
        }
    }
}
