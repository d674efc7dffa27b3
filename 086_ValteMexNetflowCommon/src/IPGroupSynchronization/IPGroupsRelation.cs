/*
 * Plain data holder linking an external IP group id to an optional NetFlow IP group id and name.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    public class IPGroupsRelation
    {
        public int Id { get; set; }
        public int? NetFlowIpGroupId { get; set; }
        public string NetFlowIpGroupName { get; set; }
        public int ExternalIpGroupId { get; set; }
    }
}
