using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.MacroParsing;
using Xunit;

namespace CoreModels.Tests
{
    public class CoreModelsTests
    {
        [Fact]
        public void MacroPluginsFindTheirContextDataByType()
        {
            var alert = new AlertingContext { AlertName = "CPU high" };
            var context = new MacroContext();
            context.Contexts.Add(new SwisEntityContext { EntityType = "Orion.Nodes" });
            context.Contexts.Add(alert);

            Assert.Same(alert, context.GetData<AlertingContext>());
            Assert.Equal("Orion.Nodes", context.GetData<SwisEntityContext>().EntityType);
            Assert.Null(context.GetData<ReportingContext>());
        }

        [Theory]
        [InlineData("10.1.2.3", "A", 0xFF000000u)]
        [InlineData("172.16.0.0", "B", 0xFFFF0000u)]
        [InlineData("192.168.1.0", "C", 0xFFFFFF00u)]
        [InlineData("127.0.0.0", null, 0u)]
        [InlineData("224.0.0.1", null, 0u)]
        [InlineData("not an address", null, 0u)]
        public void SubnetClassFollowsTheFirstOctet(string address, string expectedClass, uint expectedMask)
        {
            uint mask;

            Assert.Equal(expectedClass, Subnet.GetSubnetClass(address, out mask));
            Assert.Equal(expectedMask, mask);
        }
    }
}
