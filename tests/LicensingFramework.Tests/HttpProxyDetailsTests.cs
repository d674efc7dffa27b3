using ValteMex.Licensing.Framework;
using Xunit;

namespace LicensingFramework.Tests
{
    public class HttpProxyDetailsTests
    {
        [Fact]
        public void Address_WithoutColon_IsTheHostname()
        {
            // A number entered alone has no colon before it, so it is no port.
            var proxy = new HttpProxyDetails { Address = "8080" };

            Assert.Equal("8080", proxy.Hostname);
            Assert.Equal(0, proxy.Port);
        }
    }
}
