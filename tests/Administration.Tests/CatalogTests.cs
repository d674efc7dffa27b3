using System;
using System.IO;
using System.Linq;
using Castle.Facilities.TypedFactory;
using Castle.Windsor;
using ValteMex.Administration.Parser;
using ValteMex.Administration.Parser.Exceptions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Logger;
using ValteMex.ReleaseManagement.Model;
using Xunit;

namespace Administration.Tests
{
    public class CatalogTests
    {
        private static readonly string CatalogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.json");

        private static Parser<ProductCatalogModel> CreateParser() =>
            new Parser<ProductCatalogModel>(new JsonSerializerWrapper(type => new ValteMexLogAdapter(type)));

        [Fact]
        public void HostContainerResolvesParserThatReadsCatalogFile()
        {
            // The admin host's part: a container with typed factories and the parts' installers.
            using (var container = new WindsorContainer())
            {
                container.AddFacility<TypedFactoryFacility>();
                container.Install(new UtilsInstaller(), new ParserInstaller());

                var parser = container.Resolve<IParser<ProductCatalogModel>>();
                ProductCatalogModel catalog;
                using (var stream = File.OpenRead(CatalogPath))
                {
                    catalog = parser.Parse(stream);
                }

                Assert.Equal(7, catalog.Version);
                Assert.Equal(3, catalog.Catalog.Count());
                var core = catalog.Catalog.ElementAt(1);
                Assert.Equal(new Version(2023, 2, 0), core.Version);
                Assert.Equal(ResourceType.Msp, core.Installers.ElementAt(1).InstallType);
                var condition = Assert.IsType<RegistryCondition>(core.Installers.First().Conditions.Single());
                Assert.Equal("InstallPath", condition.ValueName);
            }
        }

        [Fact]
        public void UpgradeRangeFromCatalogAcceptsListedVersionsOnly()
        {
            var core = CreateParser().Parse(File.ReadAllText(CatalogPath)).Catalog.ElementAt(1);

            Assert.True(core.UpgradeFrom.IsInRange(new Version(2021, 3)));
            Assert.True(core.UpgradeFrom.IsInRange(new Version(2023, 1, 5)));
            Assert.False(core.UpgradeFrom.IsInRange(new Version(2023, 1, 6)));
            Assert.False(core.UpgradeFrom.IsInRange(new Version(2019, 4)));
            Assert.Equal("2020.2-2023.1,2023.1.5", core.UpgradeFrom.ToString());
        }

        [Fact]
        public void BrokenJsonIsReportedAsParserException()
        {
            var ex = Assert.Throws<ParserException>(() => CreateParser().Parse("{ \"Version\": 7, \"Catalog\": [ { \"Id\": "));
            Assert.NotNull(ex.InnerException);
        }

        [Fact]
        public void DayMonthYearReleaseDateReadsItsMonth()
        {
            var json = "{ \"Catalog\": [ { \"Id\": \"A\", \"ReleaseDate\": \"15-03-2021\" } ] }";

            var product = CreateParser().Parse(json).Catalog.Single();

            Assert.Equal(new DateTime(2021, 3, 15), product.ReleaseDate);
        }

        [Fact]
        public void UnknownConditionTypeReadsAsNoCondition()
        {
            var json = "{ \"Catalog\": [ { \"Id\": \"X\", \"Installers\": [ { \"Conditions\": [ { \"Type\": \"Telepathy\" } ] } ] } ] }";

            var installer = CreateParser().Parse(json).Catalog.Single().Installers.Single();

            Assert.Null(installer.Conditions.Single());
        }

        [Fact]
        public void LatestMsiAndMspOfProductArePickedFromDefaultBranch()
        {
            var json = File.ReadAllText(CatalogPath);
            var accessor = new MetadataAccessor();
            var metadata = accessor.TryGetProductCatalogVersion(json);

            var msi = accessor.GetLatestMsi(metadata, json, "CORE");
            var msp = accessor.GetLatestMsp(metadata, json, "CORE");

            Assert.Equal(7, metadata.DataVersion);
            Assert.Equal(new Version(2023, 2, 0), msi.Version);
            Assert.Equal(new Uri("http://127.0.0.1/core/2023.2/Core.msi"), msi.Uri);
            Assert.Equal("bb22", msi.Checksum);
            Assert.Equal(new Uri("http://127.0.0.1/core/2023.2/Core-HF1.msp"), msp.Uri);
            Assert.Equal("cc33", msp.Checksum);
            Assert.Null(accessor.GetLatestMsi(metadata, json, "NOSUCHPRODUCT"));
        }

        [Fact]
        public void ProductWithoutExecutableInstallersIsVirtual()
        {
            var json = "{ \"Catalog\": [ { \"Id\": \"A\", \"Type\": \"Product\", \"Installers\": [ { \"InstallType\": \"ReleaseNotes\" } ] }, { \"Id\": \"B\", \"Type\": \"Product\", \"Installers\": [ { \"InstallType\": \"Msp\" } ] } ] }";

            var products = CreateParser().Parse(json).Catalog.ToList();

            Assert.True(products[0].IsVirtual);
            Assert.False(products[1].IsVirtual);
        }
    }
}
