using ValteMex.Administration.Common.Options;
using Xunit;

namespace Administration.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void OptionSuppliedOnlyUnderItsAliasIsKept()
        {
            var overrides = new Options();
            overrides.Values["cs"] = "Release";
            var options = new Options();

            options.AddOptionsOverride(overrides);

            Assert.Equal("Release", options.CatalogStage);
        }

        [Fact]
        public void NamelessOptionIsStillResolvedFromOtherKeys()
        {
            var overrides = new Options();
            overrides.Values["INSTALLEREXE"] = "Acme_ooe_2024.1.exe";
            var options = new Options();

            options.AddOptionsOverride(overrides);

            Assert.Equal("Acme", options.BrandingVersion);
        }
    }
}
