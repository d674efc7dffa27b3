using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Indications;
using Xunit;

namespace OrionCore.Tests
{
    public class IndicationTests
    {
        [Fact]
        public void OutgoingIndicationsAreStampedOnceWithTheSystemAccount()
        {
            var first = IndicationHelper.GetIndicationProperties();
            var second = IndicationHelper.GetIndicationProperties();

            Assert.Equal("SYSTEM", first[IndicationConstants.AccountId]);
            Assert.True((long)second[IndicationConstants.SequenceNumber] > (long)first[IndicationConstants.SequenceNumber]);

            var stamped = new PropertyBag { { IndicationConstants.IndicationId, "given" }, { IndicationConstants.AccountId, "admin" } };
            IndicationHelper.FixIndicationProperties(stamped);
            Assert.Equal("given", stamped[IndicationConstants.IndicationId]);
            Assert.Equal("admin", stamped[IndicationConstants.AccountId]);
            Assert.False(stamped.ContainsKey(IndicationConstants.IndicationTime));

            Assert.Equal("System.InstanceModified", IndicationHelper.GetIndicationType(IndicationType.System_InstanceModified));
        }

        [Fact]
        public void NodeIndicationFromPropertiesWithoutOriginListsEveryPropertyAsChanged()
        {
            var current = new PropertyBag { { "NodeId", "5" }, { "IP_Address", "10.0.0.5" }, { "Caption", "core-sw" }, { "Status", "1" } };

            var properties = new NodeIndication(IndicationType.Modified, current, null).GetSourceInstanceProperties();

            Assert.Equal(5, properties["NodeId"]);
            Assert.Equal("core-sw", properties["Caption"]);
            var previous = (PropertyBag)properties["PreviousProperties"];
            Assert.Equal(4, previous.Count);
            Assert.Null(previous["NodeId"]);
        }
    }
}
