using System;
using System.Linq;
using ValteMex.Administration.Utils;
using Castle.MicroKernel;
using Castle.MicroKernel.ComponentActivator;
using Castle.MicroKernel.Handlers;
using Castle.MicroKernel.Lifestyle;
using Castle.MicroKernel.Resolvers;
using Castle.Windsor;
using Xunit;

namespace AdministrationService.Tests
{
    [Collection(nameof(ServiceOptions))]
    public class ContainerTests
    {
        [Fact]
        public void ServiceContainerResolvesTheComponentsOfTheAdministrationLibraries()
        {
            // The options and the container as Program.Main builds them for "-noservice".
            var options = ServiceOptions.FromCommandLine("-noservice");
            ServiceContainer.CreateContainer();
            ServiceContainer.Initialize(() => { }, options, true);

            // The parts whose Windsor installers Main's container runs (025 directly, 053's
            // bootstrapper with 115, 022, 051, 112, 060, 009 through 068, 084 through 068).
            var parts = new[] { typeof(ValteMex.Administration.Common.CommonInstaller), typeof(ValteMex.Administration.UpdateEngine.UpdateEngineInstaller),
                    typeof(UtilsInstaller), typeof(ValteMex.Administration.Parser.ParserInstaller), typeof(ValteMex.Administration.SystemInfoCollector.SystemInfoCollectorInstaller),
                    typeof(ValteMex.Administration.DataProviders.DataProvidersInstallers), typeof(ValteMex.Administration.UpdatePathResolver.UpdatePathResolverInstaller),
                    typeof(ValteMex.Administration.InstallExecutor.InstallExecutorInstaller), typeof(ValteMex.Administration.Downloader.DownloaderInstaller) }
                .Select(t => t.Assembly).ToArray();
            // Built by their factories with call-time arguments (the logger's type, the executor type, the file path,
            // the source address, the downloader control). FileCatalog takes such a logger and nothing
            // resolves it (its callers use FileCatalog.Instance).
            var notResolvedAlone = new[] { "ValteMexLogAdapter", "InstallMessageNotifier", "InstallMessageProcessor", "StreamWriterWrapper", "DownloadTask", "DownloadRequest", "UniversalDownloader", "FileCatalog" };
            string[] unresolved = null;
            ServiceContainer.RegisterDependencyContainer(container =>
            {
                using (container.BeginScope())
                {
                    unresolved = container.Kernel.GetAssignableHandlers(typeof(object))
                        .Where(h => parts.Contains(h.ComponentModel.Implementation.Assembly) && !notResolvedAlone.Contains(h.ComponentModel.Implementation.Name))
                        .SelectMany(h => h.ComponentModel.Services.Where(s => !s.ContainsGenericParameters).Select(service => new { h.ComponentModel.Name, service }))
                        .Where(c => !CanResolve(container, c.Name, c.service))
                        .Select(c => $"{c.Name} as {c.service.Name}")
                        .ToArray();
                }
            });

            Assert.Empty(unresolved);
        }

        private static bool CanResolve(IWindsorContainer container, string name, Type service)
        {
            try
            {
                container.Resolve(name, service);
                return true;
            }
            catch (Exception e) when (e is ComponentResolutionException || e is HandlerException || e is DependencyResolverException || e is ComponentActivatorException)
            {
                Console.WriteLine($"{name}: {e.Message} {e.InnerException?.InnerException}");
                return false;
            }
        }
    }
}
