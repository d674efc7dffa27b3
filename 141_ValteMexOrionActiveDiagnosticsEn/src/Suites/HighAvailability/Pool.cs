/*
 * Holds one enabled HA pool's id, its display name and its members.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability
{
    internal class Pool
    {
        public int PoolId { get; set; }
        public string DisplayName { get; set; }
        public ICollection<PoolMember> Members { get; set; }
    }
}
