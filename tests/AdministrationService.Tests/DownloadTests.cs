using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using ValteMex.Administration.AdminService;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Download;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Logger;
using Xunit;

namespace AdministrationService.Tests
{
    public class DownloadTests
    {
        private sealed class Reporter : IServiceDownloadReporter
        {
            public readonly List<Tuple<Guid, ProgressStatus, float, int>> Published = new List<Tuple<Guid, ProgressStatus, float, int>>();

            public void ResetDownloadProgress() => Published.Clear();

            public void PublishDownloadProgress(Progress progress, Guid guid, int executorsCount, ErrorReport errorReport = null) =>
                Published.Add(Tuple.Create(guid, progress.Status, progress.Percent, executorsCount));
        }

        /// <summary>An executor that sends the given messages once connected.</summary>
        private sealed class Executor : IExecutor
        {
            private readonly Guid id = Guid.NewGuid();
            private readonly InstallExecutorMessage[] messages;

            public Executor(params InstallExecutorMessage[] messages) => this.messages = messages;

            public Guid GetId() => id;

            public InstallChainItem Item => null;

            public IConnectableObservable<InstallExecutorMessage> Execute() => messages.ToObservable().Publish();

            public void Abort() { }
        }

        private static InstallExecutorMessage Progress(int percent) => new InstallExecutorMessage
        {
            EventType = InstallExecutorEventType.Progress,
            Arguments = new Dictionary<string, object> { { "progress", percent } }
        };

        [Fact]
        public void DownloadRunsTheExecutorsInTurnAndReportsEachUnderItsOwnId()
        {
            var reporter = new Reporter();
            var loggerFactory = new LoggerFactory();
            var first = new Executor(Progress(40));
            var second = new Executor(Progress(70), new InstallExecutorMessage { EventType = InstallExecutorEventType.Error, Message = "checksum" });

            new DownloadExecutorsRunner(reporter, loggerFactory)
                .ExecuteAsync(new IExecutor[] { first, second }, new DownloadObserverFactory(reporter, loggerFactory), CancellationToken.None)
                .Wait();

            Assert.Equal(new[]
            {
                Tuple.Create(first.GetId(), ProgressStatus.Running, 40f, 2),
                Tuple.Create(first.GetId(), ProgressStatus.Succeeded, 100f, 2),
                Tuple.Create(second.GetId(), ProgressStatus.Running, 70f, 2),
                Tuple.Create(second.GetId(), ProgressStatus.Failed, 0f, 2),
                Tuple.Create(second.GetId(), ProgressStatus.Succeeded, 100f, 2),
            }, reporter.Published);
        }

        [Fact]
        public void CancelledDownloadRunsNoExecutorAndReportsAnAbort()
        {
            var reporter = new Reporter();
            var loggerFactory = new LoggerFactory();
            var executor = new Executor(Progress(40));

            var run = new DownloadExecutorsRunner(reporter, loggerFactory)
                .ExecuteAsync(new IExecutor[] { executor }, new DownloadObserverFactory(reporter, loggerFactory), new CancellationToken(true));

            Assert.IsAssignableFrom<OperationCanceledException>(Assert.Throws<AggregateException>(() => run.Wait()).InnerException);
            var aborted = Assert.Single(reporter.Published);
            Assert.NotEqual(executor.GetId(), aborted.Item1);
            Assert.Equal(ProgressStatus.Aborted, aborted.Item2);
        }
    }
}
