/*
 * Holds the group names for discovered nodes, each read once from a resource class when the type
 * is first used, and returns them as an object array.
 */
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Strings;

namespace ValteMex.NTM.Client.UserControls.DiscoveredNodesTree
{
    public static class NodeGroups
    {
        public static readonly string VENDOR = ValteMex.NTM.Strings.Resources.LSLIBCODE_OI0_5;
        public static readonly string MACHINE_TYPE = ValteMex.NTM.Strings.Resources.LSLIBCODE_OI0_6;
        public static readonly string LOCATION = ValteMex.NTM.Strings.Resources.LSLIBCODE_OI0_7;
        public static readonly string ROLE = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_YP0_59;
        public static readonly string SUBNET = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_71;
        public static readonly string VLAN = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_VB0_34;
        public static readonly string SHADOW = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_83;
        /// <summary>
        /// Same string as ROLE. This works only because static initializers run in textual order,
        /// so keep it below ROLE.
        /// </summary>
        public static readonly string DEFAULT_GROUP = ROLE;

        /// <summary>
        /// Builds a new array on each call, so callers may change it freely. DEFAULT_GROUP is left
        /// out because it repeats ROLE.
        /// </summary>
        public static object[] GetGroupList()
        {
            return new object[] {VENDOR, MACHINE_TYPE, LOCATION, ROLE, SUBNET, VLAN, SHADOW};
        }
    }
}
