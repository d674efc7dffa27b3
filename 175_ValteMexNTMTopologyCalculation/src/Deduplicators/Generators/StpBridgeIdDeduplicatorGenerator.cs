/*
 * Supplies the STP bridge-ID duplicate detector, a new instance per Generate call, under that
 * detector's known description.
 */
using ValteMex.Orion.Topology.Framework.Actions.DuplicateDetectors;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Deduplicators.Generators
{
    internal class StpBridgeIdDeduplicatorGenerator : IDeduplicatorGenerator
    {
        public IDuplicateDetector Generate()
        {
            return new StpBridgeIdDuplicateDetector();
        }

        public string Description => KnownTopologyDeduplicators.StpBridgeIdDuplicateDetector;
    }
}
