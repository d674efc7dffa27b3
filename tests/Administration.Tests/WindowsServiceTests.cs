using System.Linq;
using Castle.DynamicProxy;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.Utils.System.Management;
using ValteMex.Administration.WindowsServices;
using Xunit;

namespace Administration.Tests
{
    public class WindowsServiceTests
    {
        private const string ServicesKey = @"SOFTWARE\ValteMex.Net\ConfigurationWizard\ServicesName";

        [Fact]
        public void ServicesListedInRegistryAreDroppedWhereNoServiceControllerAnswers()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(ServicesKey))
            {
                key.SetValue("ValteMexAdministrationService", @"\bin\AdministrationService.exe");
                key.SetValue(ServiceNames.RabbitMQServiceName, @"\RabbitMQ\erl.exe");
            }

            try
            {
                var windowsServiceController = new WindowsServiceController(
                    new ServiceControllerFactory(),
                    new ServiceRestartControllerFactory(),
                    new ManagementObjectFactory(),
                    new ProcessStatics(),
                    new LoggerFactory());
                // The installation path is not read on these calls.
                var configuration = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<ICurrentOrionConfiguration>();
                var provider = new WindowsServiceProvider(windowsServiceController, configuration, type => new ValteMexLogAdapter(type));

                // Dependencies such as RabbitMQ are kept out of the product's own services.
                Assert.Equal(new[] { "ValteMexAdministrationService" }, provider.EnumerateWindowsServicesNames().ToArray());
                // No service control manager here: each controller fails, is logged and dropped.
                Assert.Empty(provider.EnumerateWindowsServices());
                Assert.Empty(provider.EnumerateDependencies());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\ValteMex.Net", false);
            }
        }
    }
}
