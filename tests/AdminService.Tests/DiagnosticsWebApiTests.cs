using System;
using System.IO;
using System.Net;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Resolvers.SpecializedResolvers;
using Castle.Windsor;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Orion.Diagnostics.WebApi;
using Xunit;

namespace AdminService.Tests
{
    public class DiagnosticsWebApiTests
    {
        private static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "adminservice-dow-" + Guid.NewGuid().ToString("N"));

        static DiagnosticsWebApiTests()
        {
            // This test run's own registry store (TestRegistry) holds the folder the diagnostics
            // archives are saved to.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ValteMex\Orion\SWA\Diagnostics"))
            {
                key.SetValue("SaveFolder", SaveFolder);
            }
        }

        [Fact]
        public void DiagnosticsRoutesAnswerOnTheWebHost()
        {
            // As the administration service installs it (DiContainer).
            var container = new WindsorContainer();
            container.AddFacility<TypedFactoryFacility>();
            container.Kernel.Resolver.AddSubResolver(new CollectionResolver(container.Kernel));
            container.RegisterTransient<ILogger, ValteMexLogAdapter>();
            container.Install(new DiagnosticsApiInstaller());

            Directory.CreateDirectory(SaveFolder);
            File.WriteAllBytes(Path.Combine(SaveFolder, "SWDiagnostics main.zip"), new byte[] { 80, 75, 5, 6 });

            using (var host = new WebHost(container))
            {
                var notArchive = host.Client.GetAsync("api/dow/download/report.txt").Result;
                Assert.Equal(HttpStatusCode.Forbidden, notArchive.StatusCode);
                Assert.Contains("report.txt is not allowed or valid name of an archive.", notArchive.Content.ReadAsStringAsync().Result);

                var archive = host.Client.GetAsync("api/dow/download/SWDiagnostics%20main.zip").Result;
                Assert.Equal(HttpStatusCode.OK, archive.StatusCode);
                Assert.Equal(new byte[] { 80, 75, 5, 6 }, archive.Content.ReadAsByteArrayAsync().Result);

                var missing = host.Client.GetAsync("api/dow/download/other.zip").Result;
                Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);

                // Nothing runs yet: no object is tracked, and cancelling an unknown one is no error.
                Assert.Equal("[]", host.Client.GetAsync("api/dow/getCurrentState").Result.Content.ReadAsStringAsync().Result);
                Assert.Equal(HttpStatusCode.OK, host.Client.PostAsync("api/dow/cancel/Node/12", null).Result.StatusCode);
            }
        }
    }
}
