using System.Collections.Generic;
using System.Linq;
using Castle.DynamicProxy;
using Newtonsoft.Json;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Installer.Hubs;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.InstallExecutor.Session;
using ValteMex.Administration.Utils.Logger;
using Xunit;

namespace AdminService.Tests
{
    public class ServiceInstallationReporterTests
    {
        // The central server: the main poller's name, the report service proxy, and the events it was sent.
        private class CentralServer : IInterceptor
        {
            public readonly List<InstallationProgressEventContent> Reported = new List<InstallationProgressEventContent>();

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case nameof(IMainPollerHostNameProvider.GetMainPollerHostName):
                        invocation.ReturnValue = "main";
                        break;
                    case nameof(ISwAdminInternalProxyFactoryWrapper.CreateInstallationStatusReportServiceProxy):
                        invocation.ReturnValue = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IInstallationStatusReportServiceProxy>(this);
                        break;
                    case "Report":
                        Reported.Add(JsonConvert.DeserializeObject<InstallationProgressEventContent>(((InstallationSessionEvent)invocation.Arguments[0]).Content));
                        break;
                }
            }
        }

        [Fact]
        public void RebootNoticeAfterProgressReachesTheServer()
        {
            var server = new CentralServer();
            var generator = new ProxyGenerator();
            var reporter = new ServiceInstallationReporter(new HostConfiguration { HostName = "poller" },
                generator.CreateInterfaceProxyWithoutTarget<ISwAdminInternalProxyFactoryWrapper>(server),
                generator.CreateInterfaceProxyWithoutTarget<IMainPollerHostNameProvider>(server), t => new ValteMexLogAdapter(t));

            reporter.PublishInstallationStarted();
            reporter.PublishInstallProgress(40, "installing");
            reporter.PublishInstallProgress(40, "installing");
            reporter.PublishRebootRequired();

            Assert.Equal(new[] { InstallExecutorEventType.Progress, InstallExecutorEventType.Progress, InstallExecutorEventType.RebootRequired },
                server.Reported.Select(e => e.EventType).ToArray());
            Assert.Equal(40, server.Reported.Last().Percent);
        }
    }
}
