/*
 * Builds a pub/sub notification for an orchestrator-related indication: the indication type and
 * properties come from IndicationHelper, and the source properties hold the instance type and node
 * ID plus any extra entity properties.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.PubSub;

namespace ValteMex.Orion.Orchestrators.Common.Models.PubSub
{
    public class OrchestratorNotification : INotification
    {
        public string IndicationType { get; }
        public IDictionary<string, object> IndicationProperties { get; }
        public IDictionary<string, object> SourceInstanceProperties { get; }

        public OrchestratorNotification(IndicationType indicationType, string instanceType, int nodeId) 
            : this(indicationType, instanceType, nodeId, null)
        {
        }

        public OrchestratorNotification(IndicationType indicationType, string instanceType, int nodeId, Dictionary<string, object> entityProperties)
        {
            IndicationType = IndicationHelper.GetIndicationType(indicationType);
            IndicationProperties = IndicationHelper.GetIndicationProperties();
            SourceInstanceProperties = new InformationService.Contract2.PropertyBag
            {
                { "InstanceType", instanceType },
                { "NodeID", nodeId },
            };

            // With no entity properties, the source properties hold only InstanceType and NodeID.
            if (entityProperties == null)
            {
                return;
            }

            // Each entry is added as a key-value pair after the two fixed ones; the caller's
            // dictionary is only read, not stored.
            foreach (var entityProperty in entityProperties)
            {
                SourceInstanceProperties.Add(entityProperty);
            }
        }
    }
}
