/*
 * Holds one row of a poller management grid: poller id, name, author, assignment count and display
 * name, allowed toolbar operations, scan-new-nodes state, technology, tags, vendor and poller
 * type.
 */
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.Models.ManagePollers
{
    public class ManagePollersGridLine
    {
        public string PollerId { get; set; }
        public string PollerName { get; set; }
        public string Author { get; set; }
        public string AuthorCls { get; set; }
        public int AssignmentsCount { get; set; }
        public string AssignmentNetOjectDisplayName { get; set; }
        public ToolbarButtonEnum[] AvailableOperations { get; set; }
        public ScanNewNodesEnum ScanNewNodes { get; set; }
        public string Technology { get; set; }
        public string[] Tags { get; set; }
        public string Vendor { get; set; }
        public string PollerType { get; set; }

        public ManagePollersGridLine()
        {
            // The chained assignment sets PollerType, Vendor and Author to empty strings;
            // PollerId, PollerName, AuthorCls, AssignmentNetOjectDisplayName and Technology stay
            // null.
            PollerType = Vendor = Author = string.Empty;
            // Empty arrays instead of null let callers enumerate operations and tags without a
            // null check.
            AvailableOperations = new ToolbarButtonEnum[0];
            Tags = new string[0];
            ScanNewNodes = ScanNewNodesEnum.NotAvailable;
        }
    }
}
