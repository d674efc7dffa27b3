using System.Collections.Generic;

namespace ValteMex.Netflow.Common.Interfaces
{
    public interface IIpGroupsManager
    {
        /// <summary>
        /// Returns the segments as currently stored.
        /// </summary>
        ICollection<Segment> GetCurrentSegments();

        /// <summary>
        /// Returns which IP group maps to which segment.
        /// </summary>
        ICollection<IpGroupToSegment> GetIpGroupsToSegmentsMapping();

        /// <summary>
        /// Starts an update of network segments based on current configuration (IP Groups etc.).
        /// If the local lock can not be obtained, the method won't do any changes.
        /// </summary>
        void RecalculateSegments();

        /// <summary>
        /// Starts an update of Ip Groups data that are used for reporting.
        /// </summary>
        void RecalculateIpGroupPivot();

        /// <summary>
        /// Returns a value, that indicates, whether the recalculation of IpGroupSupport tables
        /// should be run when the NetFlowWindowsService starts.
        /// </summary>
        bool ShouldTriggerIpGroupSupportTableRecalculationOnStartup();
    }
}
