/*
 * Holds a poller's ID, type, the network object it belongs to and whether it is enabled; the
 * numeric IDs and the enabled flag are nullable.
 */
using System.ComponentModel.DataAnnotations;


namespace ValteMex.Orion.TopologyDiagnostics.Models
{
    public class TopologyPoller
    {
        [Display(Name = "Poller Id")]
        public int? PollerId { get; set; }
        [Display(Name = "Poller Type")]
        public string PollerType { get; set; }
        [Display(Name = "Network Object Id")]
        public int? NetObjectId { get; set; }
        [Display(Name = "Enabled")]
        public bool? Enabled { get; set; }
    }
}
