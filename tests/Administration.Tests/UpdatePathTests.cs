using System;
using System.Linq;
using System.Net;
using System.IO;
using System.Threading.Tasks;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.Administration.UpdatePathResolver.Conditions;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.UpdatePathResolver.WebPua;
using ValteMex.ReleaseManagement.Model;
using Xunit;

namespace Administration.Tests
{
    public class UpdatePathTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Uri catalogUri;

        public UpdatePathTests()
        {
            var port = global::Shared.FreePort.OnLoopback();

            var prefix = $"http://127.0.0.1:{port}/";
            catalogUri = new Uri(prefix + "catalog.json");
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
        }

        // The product catalog web service: serves the test catalog.
        private async Task Serve()
        {
            var catalog = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updatepath-catalog.json"));
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                context.Response.ContentLength64 = catalog.Length;
                context.Response.OutputStream.Write(catalog, 0, catalog.Length);
                context.Response.Close();
            }
        }

        private PackageReference[] Calculate(string installedVersion, string targetVersion, OsVersions os = OsVersions.WindowsServer2022) =>
            new WebPuaUpdatePathResolver(catalogUri).Calculate(new WebPuaUpdateOptions
            {
                OsVersion = os,
                InstalledProducts = new[] { new PackageReference("CORE", Version.Parse(installedVersion)) },
                TargetProducts = new[] { new PackageReference("CORE", Version.Parse(targetVersion)) },
                UseLogging = false
            }).ToArray();

        [Fact]
        public void PathFromInstalledReleaseLeadsToTargetRelease()
        {
            var path = Calculate("2023.1.0.0", "2023.2.0.0");

            var step = Assert.Single(path);
            Assert.Equal("CORE", step.Name);
            Assert.Equal(new Version(2023, 2, 0, 0), step.Version);
        }

        [Fact]
        public void TargetThatDropsTheInstalledOsIsRefused()
        {
            var ex = Assert.Throws<OsDowngradeErrorException>(() => Calculate("2023.1.0.0", "2024.1.0.0", OsVersions.WindowsServer2019));

            Assert.Equal(new Version(2024, 1, 0, 0), Assert.Single(ex.ProductsWithErrors).Version);
        }

        private class Catalog : ProductCatalogQueryProvider, IUnfilteredCatalogPackagesProvider
        {
            public Catalog(params ProductModel[] packages) : base(packages) { }
        }

        [Fact]
        public void UninstallChainOfAReleaseWithItsHotfixHoldsTheReleaseOnce()
        {
            var release = new ProductModel { Id = "CORE", Version = new Version(2023, 2, 0, 0) };
            var hotfix = new ProductModel { Id = "CORE", Version = new Version(2023, 2, 1, 0), Stage = ProductStage.Hf, Requirements = new[] { new PackageReference("CORE", release.Version) } };
            var resolver = new UninstallPathResolver(new Catalog(release, hotfix), new LoggerFactory());

            var chain = resolver.GetUninstallChain(new[] { new PackageReference("CORE", release.Version), new PackageReference("CORE", hotfix.Version) });

            Assert.Same(release, Assert.Single(chain));
        }

        private class Models : IProductModelProvider
        {
            private readonly ProductModel[] models;
            public Models(params ProductModel[] models) { this.models = models; }
            public ProductModel GetProductModel(string id, Version version) => models.FirstOrDefault(m => m.Id == id && m.Version == version);
            public ProductModel GetProductModel(PackageReference packageReference) => GetProductModel(packageReference.Name, packageReference.Version);
        }

        [Fact]
        public void EveryMissingRequirementOfAProductIsReported()
        {
            var first = new ProductModel { Id = "A", Version = new Version(1, 0), Type = PackageType.OrionPackage };
            var second = new ProductModel { Id = "B", Version = new Version(1, 0), Type = PackageType.OrionPackage };
            var product = new ProductModel { Id = "CORE", Version = new Version(2023, 2, 0, 0), Requirements = new[] { new PackageReference("A", first.Version), new PackageReference("B", second.Version) } };
            var condition = new SourceEnvironmentDependentProductMissingPathCalculationCondition(new Models(first, second, product));

            var ex = Assert.Throws<SourceEnvironmentDependentProductMissingException>(() => condition.Evaluate(new ConditionParameters { InstalledProducts = new[] { product }, ProductsSelectedByUser = new ProductModel[0] }));

            Assert.Equal(new[] { first, second }, ex.MissingProductModels);
            Assert.Same(product, Assert.Single(ex.ProductsWithErrors));
        }

        public void Dispose() => listener.Close();
    }
}
