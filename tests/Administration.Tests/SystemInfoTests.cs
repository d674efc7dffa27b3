using System;
using System.IO;
using System.Xml;
using Castle.DynamicProxy;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.SystemInfoCollector.Detectors;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.ReleaseManagement.Model;
using SystemWrapper;
using Xunit;

namespace Administration.Tests
{
    public class SystemInfoTests
    {
        [Fact]
        public void CpuOfThisMachineIsReportedByOsBitness()
        {
            var detector = new CpuDetector(new EnvironmentWrap());

            Assert.Equal(Environment.Is64BitOperatingSystem ? Platform.x64 : Platform.x86, detector.DetectCpuModel());
            Assert.Equal(Environment.ProcessorCount, detector.DetectCpuCount());
        }

        [Fact]
        public void ModuleXmlWrittenWithoutWhitespaceKeepsEveryElement()
        {
            var xml = "<Module><DisplayName>Network Performance Monitor</DisplayName><ModuleName>NPM</ModuleName><ModuleVersion>2023.2</ModuleVersion></Module>";

            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                var module = new ModuleXmlContentParser().Parse(reader);

                Assert.Equal("Network Performance Monitor", module.DisplayName);
                Assert.Equal("NPM", module.ModuleName);
                Assert.Equal(new Version(2023, 2, 0, 0), module.Version);
            }
        }

        // The main poller (its host name and its product service), and the setup this side: no
        // refresh, a CU session running (so the main poller's cache is not reset first).
        private class MainPoller : IInterceptor
        {
            public string Host { get; set; }

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case nameof(IMainPollerHostNameProvider.GetMainPollerHostName):
                        invocation.ReturnValue = Host;
                        break;
                    case nameof(ICuSessionChecker.IsCuSessionActive):
                        invocation.ReturnValue = true;
                        break;
                    case nameof(ISwAdminInternalProxyFactoryWrapper.CreateInstalledProductsProviderServiceProxy):
                        invocation.ReturnValue = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IInstalledProductsProviderServiceProxy>(this);
                        break;
                    case nameof(IInstalledProductsProviderServiceProxy.GetInstalledPackages):
                        invocation.ReturnValue = new[] { new PackageReference("All-" + Host, new Version(1, 0)) };
                        break;
                    case nameof(IInstalledProductsProviderServiceProxy.GetCurrentlyInstalledPackages):
                        invocation.ReturnValue = new[] { new PackageReference("Installed-" + Host, new Version(1, 0)) };
                        break;
                }
            }
        }

        [Fact]
        public void MainPollerPackagesReadFirstAfterAHostChangeLeaveNoInstalledPackagesOfTheOldHost()
        {
            var mainPoller = new MainPoller { Host = "main-a" };
            var generator = new ProxyGenerator();
            var detector = new MainPollerPackagesDetector(generator.CreateInterfaceProxyWithoutTarget<IRefreshService>(mainPoller),
                generator.CreateInterfaceProxyWithoutTarget<IInstallationSession>(mainPoller),
                generator.CreateInterfaceProxyWithoutTarget<ISwAdminInternalProxyFactoryWrapper>(mainPoller),
                generator.CreateInterfaceProxyWithoutTarget<IMainPollerHostNameProvider>(mainPoller),
                t => new ValteMexLogAdapter(t), generator.CreateInterfaceProxyWithoutTarget<ITranslator>(mainPoller),
                new HostConfiguration { AppVersion = new Version(2024, 1) },
                generator.CreateInterfaceProxyWithoutTarget<ICuSessionChecker>(mainPoller));
            Assert.Equal("Installed-main-a", detector.InstalledPackages[0].Name);

            mainPoller.Host = "main-b";

            Assert.Equal("All-main-b", detector.Packages[0].Name);
            Assert.Equal("Installed-main-b", detector.InstalledPackages[0].Name);
        }
    }
}
