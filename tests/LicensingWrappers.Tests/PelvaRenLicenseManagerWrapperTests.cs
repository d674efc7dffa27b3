using System;
using ValteMex.Licensing.PelvaRen.COMWrapper;
using Xunit;

namespace LicensingWrappers.Tests
{
    public class PelvaRenLicenseManagerWrapperTests
    {
        [Fact]
        public void GetLicense_EmptyStoreAndNoLicenceFile_HasNoValidLicense()
        {
            ProductLicenseWrapper license = new LicenseManagerWrapper().GetLicense("PelvaRen", "9", false, DateTime.Today);

            Assert.False(license.HasValidLicense);
        }
    }
}
