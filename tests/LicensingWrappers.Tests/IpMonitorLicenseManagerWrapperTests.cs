using System;
using ValteMex.Licensing.Framework;
using ValteMex.Licensing.ipMonitor.COMWrapper;
using Xunit;

namespace LicensingWrappers.Tests
{
    public class IpMonitorLicenseManagerWrapperTests
    {
        [Fact]
        public void GetLicense_EmptyStore_ThrowsLicenseNotFound()
        {
            var wrapper = new LicenseManagerWrapper();

            Assert.Throws<ProductLicenseNotFoundException>(() => wrapper.GetLicense("ipMonitor", "10", false, DateTime.Today));
        }
    }
}
