/*
 * Supplies the framework's IP address duplicate detector under the IpAddressDuplicateDetector
 * name, creating a new detector on each Generate call.
 */
using ValteMex.Orion.Topology.Framework.Actions.DuplicateDetectors;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Deduplicators.Generators
{
    internal class IpDeduplicatorGenerator : IDeduplicatorGenerator
    {
        public IDuplicateDetector Generate()
        {
            return new IpAddressDuplicateDetector();
        }

        public string Description { get { return KnownTopologyDeduplicators.IpAddressDuplicateDetector; } }
    }
}
