/*
 * Icon rule that matches a node's role, as text, against Value.
 */
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;
using System.Linq;

namespace ValteMex.NTM.Client.IconsLayout.IconRules
{
    [Serializable]
    public class NodeRoleIconRule : IconRuleBase
    {
        public NodeRoleIconRule() : base("Node Role Rule") { }

        public override bool IsValid(NodeData nodeData)
        {
            if (nodeData == null)
            {
                return false;
            }
            // A set primary role alone decides the result, even on mismatch; sorted roles are
            // consulted only when it is null, using the first one.
            if (nodeData.DiscoveryResult.PrimaryRole != null)
            {
                return nodeData.DiscoveryResult.PrimaryRole.Value.ToString().Equals(Value);
            }
            var roles = nodeData.DiscoveryResult.SortRoles();
            if (roles.Any())
            {
                return string.Equals(roles.First().ToString(), Value);
            }
            // Reached when there is no primary role and the sorted role list is empty.
            return false;
        }
    }
}
