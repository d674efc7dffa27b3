using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using ValteMex.Diagnostics.Contract;
using Xunit;

namespace Diagnostics.Tests
{
    public class CollectorTests
    {
        private class Log : IDiagnosticLog
        {
            public readonly List<string> Lines = new List<string>();
            public void Debug(object message) { lock (Lines) Lines.Add(message.ToString()); }
            public void DebugFormat(string format, params object[] args) { Debug(string.Format(format, args)); }
            public void Error(Exception e) { Debug(e); }
        }

        private static readonly string EnginePath = Path.GetDirectoryName(typeof(CollectorTests).Assembly.Location);

        private static ProgressInfo WaitForEnd(DiagnosticsContract contract)
        {
            var progress = contract.GetProgress();
            for (int i = 0; i < 600 && progress.State == DiagnosticsState.Running; i++)
            {
                Thread.Sleep(100);
                progress = contract.GetProgress();
            }
            return progress;
        }

        [Fact]
        public void TheEngineRunsTheSelectedTasksIntoOneZip()
        {
            var log = new Log();
            using (var contract = ContractFactory.Create(EnginePath, log))
            {
                var options = contract.GetDataCollectionOptions();
                var machine = Assert.Single(options, o => o.Name == "Machine");
                Assert.Contains(machine.Tasks, t => t.Name == "Host name" && t.IsChecked && t.Categories.SequenceEqual(new[] { "Machine" }));

                string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
                contract.RunDiagnostics(new ExecutionParameters
                {
                    ZipFilePath = zip,
                    IncludedGroups = new List<string> { "Machine" },
                    IncludedTasks = new List<string> { "Host name", "Diagnostics definitions" }
                });
                var progress = WaitForEnd(contract);

                Assert.True(DiagnosticsState.Finished == progress.State, string.Join("\n", log.Lines));
                Assert.Equal(2, progress.TotalTaskCount);
                Assert.Equal(2, progress.CompletedTaskCount);
                Assert.Equal(zip, contract.GetDiagnosticsResult());
                using (var archive = ZipFile.OpenRead(zip))
                {
                    var files = archive.Entries.Where(e => e.Length > 0).Select(e => e.FullName).OrderBy(n => n);
                    Assert.Equal(new[] { "Diagnostics/Machine.diagnostics", "Diagnostics/NTM.diagnostics", "Machine/hostname.txt" }, files);
                    using (var reader = new StreamReader(archive.GetEntry("Machine/hostname.txt").Open()))
                        Assert.Equal(Environment.MachineName, reader.ReadLine());
                }
                contract.Cleanup();
                Assert.False(File.Exists(zip));
            }
        }

        [Fact]
        public void NtmsOlderTasksRunFromTheirDiagnosticsFileIntoTheZip()
        {
            var log = new Log();
            using (var contract = ContractFactory.Create(EnginePath, log))
            {
                var ntm = Assert.Single(contract.GetDataCollectionOptions(), o => o.Name == "NTM");
                Assert.Equal(new[] { "NTM assembly versions", "NTM certificates" }, ntm.Tasks.Select(t => t.Name));

                string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
                contract.RunDiagnostics(new ExecutionParameters { ZipFilePath = zip, IncludedGroups = new List<string> { "NTM" } });
                var progress = WaitForEnd(contract);

                Assert.True(DiagnosticsState.Finished == progress.State, string.Join("\n", log.Lines));
                Assert.Equal(2, progress.CompletedTaskCount);
                using (var archive = ZipFile.OpenRead(zip))
                {
                    var files = archive.Entries.Where(e => e.Length > 0).Select(e => e.FullName).OrderBy(n => n);
                    Assert.Equal(new[] { "NTM/AssemblyInfo.csv", "NTM/Certificates.csv" }, files);
                    using (var reader = new StreamReader(archive.GetEntry("NTM/AssemblyInfo.csv").Open()))
                    {
                        Assert.Equal("File, FileVersion, Created, LinkerTimestamp, AssemblyVersion", reader.ReadLine());
                        // The folder that the task's assembly runs from (the engine's domain shadow-copies it).
                        Assert.StartsWith("\"Root Folder\",", reader.ReadLine());
                        Assert.Contains(reader.ReadToEnd().Split('\n'), line => line.StartsWith("ValteMex.NTM.Diagnostics.dll,"));
                    }
                    using (var reader = new StreamReader(archive.GetEntry("NTM/Certificates.csv").Open()))
                        Assert.Equal("Certificate,Status,Value", reader.ReadLine());
                }
                contract.Cleanup();
            }
        }

        /// <summary>
        /// A copy of the engine's folder with one more diagnostics file.
        /// </summary>
        private static string EngineFolder(string diagnostics)
        {
            string engine = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid());
            Directory.CreateDirectory(engine);
            foreach (var file in Directory.GetFiles(EnginePath))
                File.Copy(file, Path.Combine(engine, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(engine, "Test.diagnostics"), diagnostics);
            return engine;
        }

        [Fact]
        public void AGroupKeepsItsKnownWellFormedTasksAndTheirSelection()
        {
            string engine = EngineFolder("<Diagnostics Description='Test'>" +
                "<exec Description='Unselected' Command='true' IsUnselected='true' Categories='One,Two' />" +
                "<exec Description='No command' />" +
                "<nosuchtask Description='Unknown' />" +
                "<exec Description='Off' Command='true' ShouldExecute='false' />" +
                "<exec Command='true' />" +
                "</Diagnostics>");
            using (var contract = ContractFactory.Create(engine, new Log()))
            {
                var test = Assert.Single(contract.GetDataCollectionOptions(), o => o.Name == "Test");

                Assert.Equal(new[] { "Unselected", "Off" }, test.Tasks.Select(t => t.Name));
                Assert.All(test.Tasks, t => Assert.False(t.IsChecked));
                Assert.Equal(new[] { "One", "Two" }, test.Tasks[0].Categories);
            }
            Directory.Delete(engine, true);
        }

        [Fact]
        public void ARunReportsItsProgressAndCancelDeletesThePartialZip()
        {
            // A task that runs for a minute after a quick one.
            string engine = EngineFolder("<Diagnostics Description='Slow'><exec Description='Wait' Command='sleep' Arguments='60' /></Diagnostics>");
            var log = new Log();
            using (var contract = ContractFactory.Create(engine, log))
            {
                string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
                contract.RunDiagnostics(new ExecutionParameters { ZipFilePath = zip, IncludedTasks = new List<string> { "Host name", "Wait" } });
                var progress = contract.GetProgress();
                for (int i = 0; i < 300 && progress.CompletedTaskCount < 1; i++)
                {
                    Thread.Sleep(100);
                }

                Assert.Equal(DiagnosticsState.Running, progress.State);
                Assert.Equal(2, progress.TotalTaskCount);
                Assert.Equal(1, progress.CompletedTaskCount);
                Assert.True(File.Exists(zip));

                var cancel = new Thread(() => contract.CancelDiagnostics(DiagnosticsState.Cancelled));
                cancel.Start();
                Assert.True(cancel.Join(TimeSpan.FromSeconds(30)), "cancel did not return");
                Assert.Equal(DiagnosticsState.Cancelled, contract.GetProgress().State);
                Assert.True(contract.GetProgress().IsFailedOrAborted);
                Assert.False(File.Exists(zip));
            }
            Directory.Delete(engine, true);
        }

        [Fact]
        public void ASecondStartWhileRunningLeavesTheRunRunningAndCancellable()
        {
            string engine = EngineFolder("<Diagnostics Description='Slow'><exec Description='Wait' Command='sleep' Arguments='60' /></Diagnostics>");
            var log = new Log();
            using (var contract = ContractFactory.Create(engine, log))
            {
                string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
                contract.RunDiagnostics(new ExecutionParameters { ZipFilePath = zip, IncludedTasks = new List<string> { "Wait" } });
                Assert.Equal(DiagnosticsState.Running, contract.GetProgress().State);

                contract.RunDiagnostics(new ExecutionParameters { ZipFilePath = zip, IncludedTasks = new List<string> { "Wait" } });
                Assert.Equal(DiagnosticsState.Running, contract.GetProgress().State);

                var cancel = new Thread(() => contract.CancelDiagnostics(DiagnosticsState.Cancelled));
                cancel.Start();
                Assert.True(cancel.Join(TimeSpan.FromSeconds(30)), "cancel did not return");
                Assert.Equal(DiagnosticsState.Cancelled, contract.GetProgress().State);
            }
            Directory.Delete(engine, true);
        }
    }
}
