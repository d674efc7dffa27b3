/*
 * Icon rule that matches a node when its discovered machine type equals the rule's Value.
 */
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;

namespace ValteMex.NTM.Client.IconsLayout.IconRules
{
    [Serializable]
    public class MachineTypeIconRule : IconRuleBase
    {
        public MachineTypeIconRule() : base("Machine Type Rule") { }

        public override bool IsValid(NodeData nodeData)
        {
            // Null node data never matches.
            return nodeData != null && nodeData.DiscoveryResult.MachineType == Value;
        }
    }
}
