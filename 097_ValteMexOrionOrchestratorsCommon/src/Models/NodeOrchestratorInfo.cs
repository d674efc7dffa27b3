using System.Runtime.Serialization;
using ValteMex.Orion.Orchestrators.Common.Enums;

namespace ValteMex.Orion.Orchestrators.Common.Models
{
    /// <summary>
    /// Information about orchestrator managing the node
    /// </summary>
    [System.Serializable]
    [DataContract(Name = "NodeOrchestratorInfo",
        Namespace = "http://schemas.valtemex.com/2020/Orion/Orchestrators")]
    public class NodeOrchestratorInfo
    {
        /// <summary>
        /// ID of the node
        /// </summary>
        [DataMember]
        public int NodeId { get; set; }

        /// <summary>
        /// Orchestrator managing the node
        /// </summary>
        [DataMember]
        public Orchestrator Orchestrator { get; set; }

        /// <summary>
        /// ID of the device on the orchestrator
        /// </summary>
        [DataMember]
        public string DeviceId { get; set; }

        /// <summary>
        /// Model of the device the orchestrator is managing
        /// </summary>
        [DataMember]
        public string DeviceModel { get; set; }
    }
}
