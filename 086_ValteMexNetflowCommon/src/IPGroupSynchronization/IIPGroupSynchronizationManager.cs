/*
 * Imports an external IP group by ID, or synchronizes IP groups now or after a delay.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    public interface IIPGroupSynchronizationManager
    {
        void ImportIPGroupWithRanges(int externalGroupId);

        void SynchronizeIpGroups();

        void SynchronizeIpGroups(System.TimeSpan delay);
    }
}
