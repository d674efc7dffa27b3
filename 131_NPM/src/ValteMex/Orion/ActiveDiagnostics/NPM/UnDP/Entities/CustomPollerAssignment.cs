namespace ValteMex.Orion.ActiveDiagnostics.NPM.UnDP.Entities
{
    /// <summary>
    /// One node or interface assignment of a poller; InterfaceId 0 marks a node assignment.
    /// </summary>
    public class CustomPollerAssignment
    {
        public CustomPollerAssignment(CustomPoller parent)
        {
            this.CustomPoller = parent;
        }

        public int? Status { get; set; }

        public string Name { get; set; }

        public int NodeId { get; set; }
        public int InterfaceId { get; set; }
        public int StatCollectionInterval { get; set; }

        public CustomPoller CustomPoller { get; set; }

        /// <summary>
        /// Example: poller interval null and StatCollectionInterval 5 gives 5; poller interval 15
        /// gives 15 whatever the stat collection is.
        /// </summary>
        public int PollInterval
        {
            get
            {
                // Source of interval is used as follows: 
                // - assigned interval to poller, 
                // - stat collection interval of the assigned interface or node
                if (this.CustomPoller.PollInterval.HasValue && this.CustomPoller.PollInterval.Value > 0)
                    return this.CustomPoller.PollInterval.Value;

                return StatCollectionInterval;
            }
        }
    }
}
