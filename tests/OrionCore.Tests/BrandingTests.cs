using ValteMex.Orion.Branding.Common;
using Xunit;

namespace OrionCore.Tests
{
    public class BrandingTests
    {
        [Fact]
        public void DefaultBrandServesItsStrings()
        {
            var manager = BrandingResourceManager.Instance("ValteMex");

            Assert.Equal("ValteMex Platform", manager.GetString("BrandingName"));
            Assert.Equal("ValteMex Platform", Resources.PlatformString);
            Assert.Equal("ValteMex {0} Client", manager.GetAllResources()["ClientApp Title"]);
        }
    }
}
