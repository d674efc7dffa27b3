using ValteMex.Compatibility.Framework;
using Xunit;

namespace Compatibility.Tests
{
    public class CompatibilityTests
    {
        // NPM 2020.2 requires Core 2020.2 or later in the embedded NPM.json.
        [Fact]
        public void NpmVersionRuleFromJsonAcceptsNewerCoreAndRejectsOlder()
        {
            var center = new CompatibilityCenter();
            var npm = new ProductDescription("NPM", new ProductVersion("2020.2"));

            CompatibilityResult newer = center.AreProductsCompatible(npm, new ProductDescription("Core", new ProductVersion("2020.2.1")));
            CompatibilityResult older = center.AreProductsCompatible(npm, new ProductDescription("Core", new ProductVersion("2019.4")));

            Assert.True(newer.Compatible);
            Assert.False(older.Compatible);
            // The pair check leaves the text to the caller (the installer writes its own).
            Assert.Empty(older.Messages);
        }

        // OrionProductTypes.json keeps the Orion family and the UIM family apart.
        [Fact]
        public void ProductTypeRuleRejectsOrionModuleBesideUim()
        {
            var module = new OrionProductDescription("NPM", new ProductVersion("2020.2"), ProductFamily.OrionOrSam, ServerRole.Primary);
            var uim = new UIMProductDescription(new ProductVersion("2020.2"), ServerRole.Primary);

            CompatibilityResult result = new CompatibilityCenter().AreProductsCompatible(module, uim);

            Assert.False(result.Compatible);
            Assert.Equal(MessageCodes.ProductTypeIsNotCompatibleWithAnother, result.Message.Code);
        }
    }
}
