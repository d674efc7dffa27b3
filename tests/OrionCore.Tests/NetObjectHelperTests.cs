using ValteMex.Orion.Core.Common;
using Xunit;

namespace OrionCore.Tests
{
    public class NetObjectHelperTests
    {
        [Fact]
        public void ChassisIdKeepsAllItsDigits()
        {
            Assert.Equal("12", NetObjectHelper.GetObjectID("NCH:12"));
            Assert.Equal("7", NetObjectHelper.GetObjectID("ABXA:7"));
        }

        [Fact]
        public void NexusDeviceMatchesAListedIdentifierAndItsChildrenOnly()
        {
            Assert.True(OIDHelper.IsNexusDevice("1.3.6.1.4.1.9.12.3.1.3.612"));
            Assert.True(OIDHelper.IsNexusDevice("1.3.6.1.4.1.9.12.3.1.3.612.1"));
            Assert.False(OIDHelper.IsNexusDevice("1.3.6.1.4.1.9.12.3.1.3.6120"));
            Assert.False(OIDHelper.IsNexusDevice("1.3.6.1.4.1.9.12.3.1.3.61"));
        }
    }
}
