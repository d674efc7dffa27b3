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
    }
}
