/*
 * Creates IP groups and returns an int ID; renaming, setting ranges and deleting return a
 * ManageIpGroupsResult, and the range and delete calls take an auto-resolve-application-conflicts
 * flag.
 */
using ValteMex.Netflow.Contracts.IPGroups;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.NetFlowIPGroupManagers
{
    public interface INetFlowIPGroupDal
    {
        int CreateIpGroup(string name, bool enabled);

        ManageIpGroupsResult UpdateIpGroupName(int ipGroupId, string newName);

        ManageIpGroupsResult SetIpRanges(int ipGroupId, IPRange[] ipRanges, bool autoResolveApplicationConflicts);

        ManageIpGroupsResult DeleteAllIpGroups(bool autoResolveAppConflicts);

        ManageIpGroupsResult DeleteIpGroups(int[] ipGroupIds, bool autoResolveApplicationConflicts);
    }
}
