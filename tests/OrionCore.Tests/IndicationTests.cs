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
    }
}
