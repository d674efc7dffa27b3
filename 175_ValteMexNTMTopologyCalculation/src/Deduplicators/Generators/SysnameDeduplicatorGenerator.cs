/*
 * Supplies the sysname duplicate detector: each Generate call returns a new
 * SysnameDuplicateDetector, and Description reports its KnownTopologyDeduplicators key.
 */
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Actions.DuplicateDetectors;
namespace ValteMex.NTM.Topology.Calculation.Deduplicators.Generators
{
    internal class SysnameDeduplicatorGenerator : IDeduplicatorGenerator
    {
        public IDuplicateDetector Generate()
        {
            return new SysnameDuplicateDetector();
        }

        public string Description => KnownTopologyDeduplicators.SysnameDuplicateDetector;
    }
}
