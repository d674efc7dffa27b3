using System.ComponentModel.Composition.Hosting;
using System.Linq;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Topology.Common.Models.Discovery;
using ValteMex.Topology.Common.Models.Technology;
using Xunit;

namespace Topology.Tests
{
    public class TechnologyExportTests
    {
        [Fact]
        public void DiscoveryFindsTheTopologyTechnologiesThroughMef()
        {
            // Discovery's part: a MEF catalog over the plug-in assembly, asked for every ITechnology.
            using (var catalog = new AssemblyCatalog(typeof(TechnologyTopologyL2).Assembly))
            using (var container = new CompositionContainer(catalog))
            {
                var technologies = container.GetExportedValues<ITechnology>().ToDictionary(t => t.TechnologyID);

                Assert.Equal(new[] { "Topology.L2", "Topology.L3", "Topology.Vlan" }, technologies.Keys.OrderBy(k => k));
                Assert.IsType<TechnologyTopologyL2>(technologies["Topology.L2"]);
                Assert.Equal("/Orion/images/TopologyItems/icon_indirect.png", technologies["Topology.L3"].Icon);
                // Each names itself from 071's texts (each text its key).
                Assert.Equal(new[] { "LIBCODE_YK0_6", "LIBCODE_YK0_7", "LIBCODE_YK0_5" }, technologies.Keys.OrderBy(k => k).Select(k => technologies[k].DisplayName));
            }
        }

        [Fact]
        public void MergedL2AndL3ItemsMoveToTheNodeTheyAreMappedTo()
        {
            // Node 5 of the other scan is node 12 of this one.
            var other = new TopologyDiscoveryPluginResult();
            other.DiscoveredLayer2Objects[5] = new DiscoveredLayer2 { ParentNodeId = 5 };
            other.DiscoveredLayer3Objects[5] = new DiscoveredLayer3 { ParentNodeId = 5 };
            var mapping = new DiscoveryPluginResultObjectMapping();
            mapping.MappedObjects.Add(new MappedObjectInfo { ObjectType = "N", OriginalId = 5, Id = 12 });

            var result = new TopologyDiscoveryPluginResult();
            result.MergeResults(other, mapping, null);

            Assert.Equal(new[] { 12 }, result.DiscoveredLayer2Objects.Keys);
            Assert.Equal(12, result.DiscoveredLayer2Objects[12].ParentNodeId);
            Assert.Equal(new[] { 12 }, result.DiscoveredLayer3Objects.Keys);
            Assert.Equal(12, result.DiscoveredLayer3Objects[12].ParentNodeId);
            Assert.Equal(5, other.DiscoveredLayer2Objects[5].ParentNodeId);
        }
    }
}
