using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Valtemex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.Utils.Logger;
using SystemWrapper.IO;
using Xunit;

namespace Administration.Tests
{
    public class InstallChainActiveDiagnosticsTests
    {
        // The downloader's task factory; a request it refuses builds no task.
        private class NoTaskFactory : IDownloadTaskFactory
        {
            public IDownloadTask CreateTask(DownloadResource downloadResource, DownloadOptions downloadOptions) => null;
        }

        // A client whose checks report one progress and complete while they are subscribed to.
        private class ImmediateClient : IDiagnosticsClient
        {
            public int Runs;

            public IObservable<DiagnosticsProgress> GetPreflightCheckResults(InstallChainModel installChain, PreflightCheckScope scope)
            {
                Runs++;
                return Observable.Return(new DiagnosticsProgress { Message = "Disk space checked" });
            }

            public void Cancel()
            {
            }
        }

        private class RecordingReporter : IDiagnosticsReporter
        {
            public readonly List<string> Messages = new List<string>();

            public void PublishPreflightProgress(DiagnosticsProgress progress) => Messages.Add(progress.Message);

            public int Clears;

            public void ClearPreflightCheckResults() => Clears++;
        }

        // A client whose check keeps running until it is cancelled.
        private class RunningClient : IDiagnosticsClient
        {
            public IObservable<DiagnosticsProgress> GetPreflightCheckResults(InstallChainModel installChain, PreflightCheckScope scope) => Observable.Never<DiagnosticsProgress>();

            public void Cancel()
            {
            }
        }

        private class SameTextTranslator : ITranslator
        {
            public string Translate(string input, params object[] args) => input;

            public IDictionary<string, string> GetAllTranslations() => new Dictionary<string, string>();
        }

        // A chain item whose installer has no checksum: the downloader refuses the request and
        // returns no installer locations, so the downloader falls back to the embedded file.
        [Fact]
        public void RefusedDownloadFromInstallChainEndsAsFailedResult()
        {
            Func<Type, ValteMex.Administration.Contract.Logger.ILogger> loggerFactory = type => new ValteMexLogAdapter(type);
            var downloads = new DownloadRequestFactory(tasks => null, new NoTaskFactory(), new FileWrap(), loggerFactory);
            var chain = new InstallChainModel
            {
                InstallChain = new[]
                {
                    new InstallChainItem
                    {
                        InstallerUpgradeCode = "AF0FAFB4-42DE-4E58-B256-DD75CA14B870",
                        ProductVersion = new Version(2024, 1),
                        InstallerRepository = new Uri("http://127.0.0.1/ActiveDiagnostics.msi")
                    }
                }
            };

            var result = new InstallChainActiveDiagnosticsFileProvider(downloads, loggerFactory).GetFile(new Version(2023, 2), chain);

            Assert.Equal(ActiveDiagnosticsGetFileStatus.Failed, result.Status);
            Assert.Null(result.FilePath);
        }

        [Fact]
        public void CheckThatReportsDuringSubscribeIsPublishedAndTheNextCheckStarts()
        {
            var client = new ImmediateClient();
            var reporter = new RecordingReporter();
            var manager = new DiagnosticsManager(client, reporter, new SameTextTranslator());

            manager.StartPreflightCheck(new InstallChainModel());
            manager.StartPreflightCheck(new InstallChainModel());

            Assert.Equal(2, client.Runs);
            Assert.Equal(new[] { "Disk space checked", "Preflight check completed", "Disk space checked", "Preflight check completed" }, reporter.Messages);
        }

        [Fact]
        public void StartRejectedWhileACheckRunsKeepsTheRunningChecksResults()
        {
            var reporter = new RecordingReporter();
            var manager = new DiagnosticsManager(new RunningClient(), reporter, new SameTextTranslator());

            manager.StartPreflightCheck(new InstallChainModel());
            manager.StartPreflightCheck(new InstallChainModel());

            Assert.Equal(1, reporter.Clears);
            Assert.Equal(new[] { "Preflight check already running" }, reporter.Messages);
        }

        // Progress stored for a server goes to JSON and back through the converter; the server
        // groups carry the global and main poller flags.
        [Fact]
        public void ProgressReadBackFromJsonKeepsGlobalAndMainPollerIssueFlags()
        {
            string json = JsonConvert.SerializeObject(new DiagnosticsProgress { IsGlobalIssue = true, IsMainPollerIssue = true });

            var progress = JsonConvert.DeserializeObject<DiagnosticsProgress>(json, new DiagnosticsProgressJsonConverter());

            Assert.True(progress.IsGlobalIssue);
            Assert.True(progress.IsMainPollerIssue);
        }
    }
}
