using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Security.Cryptography;
using Castle.Core;
using Castle.DynamicProxy;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.Resolvers;
using Castle.Windsor;
using Microsoft.Win32;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Internationalization;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.InstallExecutor;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Parser;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.Administration.Utils;
using ValteMex.Orion.Web.I18n;
using ValteMex.ReleaseManagement.Model;
using Xunit;

namespace Administration.Tests
{
    // Shares the improvement program's registry value with OipTests.
    [Collection("OIP registry")]
    public class InstallExecutorTests : IDisposable
    {
        private string patchPath;

        // The admin host's services that an MSP step does not call: interface proxies without behaviour.
        internal class HostServicesLoader : ILazyComponentLoader
        {
            private readonly ProxyGenerator generator = new ProxyGenerator();

            public IRegistration Load(string name, Type service, Arguments arguments) =>
                service.IsInterface && service.Namespace.StartsWith("ValteMex")
                    ? Component.For(service).Instance(generator.CreateInterfaceProxyWithoutTarget(service))
                    : null;
        }

        // The admin host's part: options, host configuration, translator, scheduler, the downloader's
        // paths and checksums, then the utilities', 025's and 009's installers.
        private static IWindsorContainer CreateContainer()
        {
            var options = new Options();
            var hostConfiguration = new HostConfiguration { CurrentCultureInfo = System.Globalization.CultureInfo.CurrentCulture };
            var container = new WindsorContainer();
            container.AddFacility<TypedFactoryFacility>();
            container.Register(
                Component.For<IOptions>().Instance(options),
                Component.For<IHostConfiguration>().Instance(hostConfiguration),
                Component.For<ITranslator>().ImplementedBy<Translator>()
                    .DependsOn(Dependency.OnValue<ITranslationProvider>(new ResourceLoader(System.Globalization.CultureInfo.CurrentCulture, new[] { System.Globalization.CultureInfo.CurrentCulture })),
                        Dependency.OnValue<string[]>(new string[0])),
                Component.For<IScheduler>().Instance(Scheduler.Immediate),
                Component.For<IInstallerPathsProvider>().ImplementedBy<InstallerPathsProvider>(),
                Component.For<IChecksumVerifier>().ImplementedBy<ChecksumVerifier>(),
                Component.For<ILazyComponentLoader>().ImplementedBy<HostServicesLoader>());
            // The improvement program's source where it is read, as OipTests stores it.
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\ValteMex\Orion\Improvement"))
            {
                key.SetValue("IsExternal", "False");
            }
            container.Install(new UtilsInstaller(), new CommonInstaller(options, hostConfiguration, "example.local", false), new InstallExecutorInstaller());
            container.Register(Component.For<ILogFilePathProvider>().ImplementedBy<LogFilePathProvider>());
            return container;
        }

        [Fact]
        public void PatchThatWindowsInstallerCannotReadIsSkippedAndTheStepReportsSuccess()
        {
            var patch = new byte[4096];
            new Random(3).NextBytes(patch);
            string checksum;
            using (var sha = SHA256.Create())
            {
                checksum = BitConverter.ToString(sha.ComputeHash(patch)).Replace("-", string.Empty).ToLowerInvariant();
            }

            var item = new InstallChainItem
            {
                ProductId = "CORE",
                ProductName = "Core",
                ProductVersion = new Version(2024, 1, 1),
                InstallerName = "Core-HF1.msp",
                InstallerRepository = new Uri("http://127.0.0.1/core/Core-HF1.msp"),
                InstallerChecksum = checksum,
                ResourceType = ResourceType.Msp,
                InstallerSource = InstallerSource.Cached
            };

            using (var container = CreateContainer())
            {
                patchPath = container.Resolve<IInstallerPathsProvider>().TransformToLocalInstallersPath(item.ToDownloadResource());
                File.WriteAllBytes(patchPath, patch);

                var messages = new List<InstallExecutorMessage>();
                var step = container.Resolve<IExecutorFactory>().CreateMspExecutor(item).Execute();
                using (step.Subscribe(messages.Add))
                {
                    step.Connect();
                    step.LastOrDefaultAsync().Wait();
                }

                // Checksum verified; msi.dll cannot read the patch here, so its install condition fails
                // and the step skips the patch as already installed, reported as success.
                Assert.Equal(new[] { InstallExecutorEventType.Progress, InstallExecutorEventType.Success }, messages.Select(m => m.EventType).ToArray());
                Assert.All(messages, m => Assert.Equal(InstallExecutorType.MspExecutor, m.ExecutorType));
                Assert.Equal("Installation finished", messages[1].Message);
            }
        }

        // The installer session's variables: none stored, so a command line stays as written.
        private class NoInstallerVariables : IInstallerVariablesStore
        {
            public void SetVariable(string name, string value) => throw new NotSupportedException();
            public string GetVariable(string name) => null;
            public string GetVariableOrNull(string name) => null;
            public string ReplaceVariables(string template) => template;
            public bool Contains(string key) => false;
            public IReadOnlyDictionary<string, string> GetAllVariables() => new Dictionary<string, string>();
        }

        [Fact]
        public void ExecutableInstallerThatExitsWithAnErrorCodeReportsTheFailure()
        {
            var installer = System.Text.Encoding.ASCII.GetBytes("#!/bin/sh\nexit 3\n");
            string checksum;
            using (var sha = SHA256.Create())
            {
                checksum = BitConverter.ToString(sha.ComputeHash(installer)).Replace("-", string.Empty).ToLowerInvariant();
            }

            var item = new InstallChainItem
            {
                ProductId = "CORE",
                ProductName = "Core",
                ProductVersion = new Version(2024, 1, 1),
                InstallerName = "Core-Tool.exe",
                InstallerRepository = new Uri("http://127.0.0.1/core/Core-Tool.exe"),
                InstallerChecksum = checksum,
                CommandLine = string.Empty,
                ResourceType = ResourceType.Exe,
                InstallerSource = InstallerSource.Cached
            };

            using (var container = CreateContainer())
            {
                container.Register(Component.For<IInstallerVariablesStore>().Instance(new NoInstallerVariables()));
                patchPath = container.Resolve<IInstallerPathsProvider>().TransformToLocalInstallersPath(item.ToDownloadResource());
                File.WriteAllBytes(patchPath, installer);
                System.Diagnostics.Process.Start("chmod", "+x \"" + patchPath + "\"").WaitForExit();

                var messages = new List<InstallExecutorMessage>();
                var step = container.Resolve<IExecutorFactory>().CreateExecutableInstallerExecutor(item).Execute();
                using (step.Subscribe(messages.Add))
                {
                    step.Connect();
                    step.LastOrDefaultAsync().Wait();
                }

                // The installer ran and exited with 3: the step reports the failure with that code.
                Assert.Equal(new[] { InstallExecutorEventType.Progress, InstallExecutorEventType.Error }, messages.Select(m => m.EventType).ToArray());
                Assert.Equal("Failed to execute installer: " + Path.GetFileName(patchPath) + ", Exit Code: 3", messages[1].Message);
            }
        }

        [Fact]
        public void ChainFromCatalogDropsTheInstallerWhoseRegistryConditionFailsOnThisMachine()
        {
            // The admin host's part: typed factories, options, the parser's, the update path's and 009's installers.
            using (var container = new WindsorContainer())
            {
                container.AddFacility<TypedFactoryFacility>();
                container.Register(Component.For<IOptions>().Instance(new Options()), Component.For<ILazyComponentLoader>().ImplementedBy<HostServicesLoader>());
                container.Install(new UtilsInstaller(), new ParserInstaller(), new UpdatePathResolverInstaller(), new InstallExecutorInstaller());

                ProductCatalogModel catalog;
                using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "conditions-catalog.json")))
                {
                    catalog = container.Resolve<IParser<ProductCatalogModel>>().Parse(stream);
                }
                var chain = container.Resolve<IInstallChainItemProvider>().GetInstallChainItem(catalog.Catalog.Single(), false).ToArray();
                var evaluator = container.Resolve<IInstallerConditionEvaluator>();

                // No version recorded: the registry condition passes and both installers stay.
                Assert.Equal(new[] { "Core.msi", "Core-HF1.msp" }, evaluator.Filter(chain).Select(i => i.InstallerName).ToArray());

                // A version at or above the condition's minimum is already there: the MSI is left out.
                using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ValteMex\InstallChainTests"))
                {
                    key.SetValue("CoreVersion", "2024.2.0");
                }
                Assert.Equal(new[] { "Core-HF1.msp" }, evaluator.Filter(chain).Select(i => i.InstallerName).ToArray());
            }
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\ValteMex\InstallChainTests", false);
            if (patchPath != null)
            {
                File.Delete(patchPath);
            }
        }
    }
}
