/*
 * Requests a new status for a node, with a flag to reserve a license.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class MessageSourceStatus
    {
        public int NodeID { get; set; }

        public NodeStatus NewStatus { get; set; }

        public bool ReserveLicense { get; set; }
    }
}
