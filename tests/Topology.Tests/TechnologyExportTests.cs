using System.ComponentModel.Composition.Hosting;
using System.Linq;
using ValteMex.Orion.Core.Models.Interfaces;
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
    }
}
