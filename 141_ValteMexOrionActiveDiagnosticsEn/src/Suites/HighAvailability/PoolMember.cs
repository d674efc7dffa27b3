/*
 * Describes one pool member by its id, member type name and host name.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability
{
    internal class PoolMember
    {
        public int PoolMemberId { get; set; }
        public string PoolMemberType { get; set; }
        public string HostName { get; set; }
    }
}
