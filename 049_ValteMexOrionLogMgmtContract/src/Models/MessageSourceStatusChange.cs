/*
 * Records a message source's status change from previous to new, with its engine id and an
 * optional node id.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class MessageSourceStatusChange
    {
        public int MessageSourceID { get; set; }

        // ReSharper disable once InconsistentNaming
        public int? NodeID { get; set; }

        // ReSharper disable once InconsistentNaming
        public int EngineID { get; set; }

        public NodeStatus PreviousStatus { get; set; }

        public NodeStatus NewStatus { get; set; }
    }
}
