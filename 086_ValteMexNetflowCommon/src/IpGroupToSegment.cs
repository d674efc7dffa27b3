/*
 * Mutable value pair linking an IP group to an IP segment. IpGroupId and IpSegmentId are property
 * views over the public GroupID and SegmentID fields, and the debugger shows the pair as segment
 * -> group.
 */
using System.Diagnostics;

namespace ValteMex.Netflow.Common
{
    [DebuggerDisplay("{IpSegmentId} -> {IpGroupId}")]
    public struct IpGroupToSegment
    {
        public int GroupID;
        public int SegmentID;

        public IpGroupToSegment(int groupId, int segmentId)
        {
            GroupID = groupId;
            SegmentID = segmentId;
        }

        public int IpSegmentId
        {
            get { return SegmentID; }
            set { SegmentID = value; }
        }

        public int IpGroupId
        {
            get { return GroupID; }
            set { GroupID = value; }
        }
    }
}
