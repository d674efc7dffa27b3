using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Resolvers.SpecializedResolvers;
using Castle.Windsor;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DiagnosticsService;
using ValteMex.Administration.DiagnosticsService.Contract;
using ValteMex.Administration.Utils.Logger;
using Xunit;

namespace AdminService.Tests
{
    public class DiagnosticsServiceTests
    {
        private static readonly string InstallPath = Path.GetDirectoryName(typeof(DiagnosticsServiceTests).Assembly.Location);

        static DiagnosticsServiceTests()
        {
            // The product's install path, in this test run's own registry store (TestRegistry); the
            // engine ValteMex.Diags.exe and its plug-ins are built here.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ValteMex\Orion\Core"))
            {
                key.SetValue("InstallPath", InstallPath);
            }
        }

        /// <summary>
        /// The service as the administration service registers it (DiContainer, AdministrationInstaller).
        /// </summary>
        private static IDiagnosticsService CreateService()
        {
            var container = new WindsorContainer();
            container.AddFacility<TypedFactoryFacility>();
            container.Kernel.Resolver.AddSubResolver(new CollectionResolver(container.Kernel));
            container.RegisterTransient<ILogger, ValteMexLogAdapter>();
            container.RegisterSingleton<IDiagnosticsService, DiagnosticsService>();
            container.RegisterSingleton<IContractProvider, ContractProvider>();
            container.RegisterSingleton<IContractStorage, ContractStorage>();
            container.RegisterSingleton<IDiagnosticsProxy, DiagnosticsProxy>();
            return container.Resolve<IDiagnosticsService>();
        }

        private static DiagnosticsProgress WaitWhileRunning(IDiagnosticsService service, ExecutionToken token, Func<DiagnosticsProgress, bool> running)
        {
            var progress = service.GetDiagnosticsProgress(token);
            for (int i = 0; i < 600 && running(progress); i++)
            {
                Thread.Sleep(100);
                progress = service.GetDiagnosticsProgress(token);
            }
            return progress;
        }

        [Fact]
        public void TheServiceListsOptionsRunsTheSelectedTasksAndHandsOutTheZip()
        {
            var service = CreateService();

            // Asked first on another thread that stays alive: the installation check made there must
            // leave the installer mutex free for this thread's request.
            var asked = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            new Thread(() => { service.GetDataCollectionOptions(); asked.Set(); release.WaitOne(); }) { IsBackground = true }.Start();
            asked.WaitOne();
            var options = service.GetDataCollectionOptions();
            release.Set();
            var machine = Assert.Single(options, o => o.Name == "Machine");
            Assert.Contains(machine.Tasks, t => t.Name == "Host name" && t.IsChecked);

            string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            var token = service.RunDiagnostics(new ExecutionParameters
            {
                ZipFilePath = zip,
                IncludedGroups = new List<string> { "Machine" },
                IncludedTasks = new List<string> { "Host name", "Diagnostics definitions" }
            });
            Assert.Equal(DiagnosticsState.Running, token.StartState);
            Assert.NotEqual(Guid.Empty, token.Key);

            var progress = WaitWhileRunning(service, token, p => p.State == DiagnosticsState.Running);
            Assert.Equal(DiagnosticsState.Finished, progress.State);
            Assert.Equal(2, progress.CompletedTaskCount);
            Assert.Equal(2, progress.TotalTaskCount);

            var info = service.GetFileInfo(token);
            Assert.Equal(Path.GetFileName(zip), info.FileName);
            Assert.Equal(new FileInfo(zip).Length, info.Length);
            using (var archive = new ZipArchive(service.DownloadFile(token)))
            using (var reader = new StreamReader(archive.GetEntry("Machine/hostname.txt").Open()))
            {
                Assert.Equal(Environment.MachineName, reader.ReadLine());
            }

            service.Cleanup(token);
            Assert.False(File.Exists(zip));
        }

        [Fact]
        public void ACancelledRunReportsCancelledAndHasNoFile()
        {
            var service = CreateService();
            string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            // "Wait" (Slow.diagnostics) runs for a minute after the quick one.
            var token = service.RunDiagnostics(new ExecutionParameters { ZipFilePath = zip, IncludedTasks = new List<string> { "Host name", "Wait" } });
            var progress = WaitWhileRunning(service, token, p => p.State == DiagnosticsState.Running && p.CompletedTaskCount < 1);
            Assert.Equal(DiagnosticsState.Running, progress.State);
            Assert.Equal(2, progress.TotalTaskCount);

            service.CancelDiagnostics(token);

            Assert.Equal(DiagnosticsState.Cancelled, service.GetDiagnosticsProgress(token).State);
            Assert.Null(service.GetFileInfo(token));
            Assert.Null(service.DownloadFile(token));
            Assert.False(File.Exists(zip));
        }

        [Fact]
        public void ATokenTheServiceDidNotIssueReportsAnError()
        {
            var service = CreateService();
            var token = new ExecutionToken(Guid.NewGuid(), DiagnosticsState.Running);

            Assert.Equal(DiagnosticsState.Error, service.GetDiagnosticsProgress(token).State);
            Assert.Null(service.GetFileInfo(token));
        }
    }
}
