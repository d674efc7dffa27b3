using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Contract;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using Xunit;
using Results = ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ActiveDiagnostics.Tests
{
    public class EngineTests
    {
        private static readonly string BinPath = Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(typeof(EngineTests).Assembly.Location), "..", "..", "..", "bin"));

        // Does the desktop tool's part (021 runs from bin/): the engine's default loader scans the
        // folder its domain starts from.
        public class ToolDomain : MarshalByRefObject
        {
            public string[] ListSuites()
            {
                return new DiagnosticLoader().LoadAllDiagnosticSuites()
                    .Select(s => s.RelatedModuleName + "/" + s.DiagnosticSuite.GetType().Name).ToArray();
            }

            public void RunAndExport(string[] suiteTypes, string jsonFile, string htmlFile)
            {
                var chosen = new DiagnosticLoader().LoadAllDiagnosticSuites()
                    .Where(s => suiteTypes.Contains(s.DiagnosticSuite.GetType().Name)).ToList();
                var context = new ExecutionContextFactory().CreateFreshInstallContext(new ValteMex.Orion.ActiveDiagnostics.Common.ModuleInfo[0]);
                DiagnosticEngine.RunDiagnostics(chosen, context);
                DiagnosticEngine.ExportResults(chosen, Tuple.Create(jsonFile, htmlFile));
            }
        }

        private static T InToolDomain<T>(Func<ToolDomain, T> call)
        {
            var domain = AppDomain.CreateDomain("tool", null, new AppDomainSetup { ApplicationBase = BinPath });
            try
            {
                var tool = (ToolDomain)domain.CreateInstanceFromAndUnwrap(typeof(ToolDomain).Assembly.Location, typeof(ToolDomain).FullName);
                return call(tool);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void EngineListsTheSuitesOfEverySuitePartInBin()
        {
            var suites = InToolDomain(t => t.ListSuites());

            Assert.Subset(new HashSet<string>(suites), new HashSet<string>
            {
                "Core/AlertsSuite", "DPA/DpaSuite", "NCM/NcmSuite", "NPM/UnDPSuite", "SRM/SrmSuite", "VIM/VmanSuite", "WPM/WpmSuite",
                "ToolsetWeb/ToolsetDiagnosticSuite", "Toolset/ToolsetDiagnosticSuite", "Core/PendingWindowsRebootCheckSuite",
            });
        }

        [Fact]
        public void ChosenSuitesRunAndTheirResultsAreExportedAndImportedIntoTheResultModel()
        {
            var json = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            var html = Path.ChangeExtension(json, "html");
            InToolDomain(t => { t.RunAndExport(new[] { "UnDPSuite", "SrmSuite", "PendingWindowsRebootCheckSuite", "TurnOffRootUpdates" }, json, html); return 0; });

            // The tool's import reads the exported file back; the results go into the result model (035).
            var imported = new DiagnosticSerializer().Deserialize(json).Select(s => new Results.DiagnosticSuite(s)).ToList();
            Assert.True(File.Exists(html));
            File.Delete(json);
            File.Delete(html);

            var nodes = imported.SelectMany(s => s.DiagnosticNodes).ToDictionary(n => n.DisplayName);
            // No information service here: the SWIS checks report their own failure, the SQL ones
            // throw (no connection string provider), which the engine reports as an error.
            Assert.Equal((int)DiagnosticStatus.Failure, nodes["LIBCODE_LH0_2"].CurrentStatus);
            Assert.StartsWith("SWISConnectionFailureMessage", nodes["SrmSuite_LastPollDateCheck"].Explanation);
            Assert.Equal((int)DiagnosticStatus.Error, nodes["SrmSuite_VerifyIsStmIntergrationDisabled"].CurrentStatus);
            Assert.Equal("DiagnosticExceptionErrorMessage No connectionstring provider specified.", nodes["UnDPSuite_CheckPollIntervalMismatches"].Explanation);
            // No pending-reboot registry values on this machine.
            Assert.Equal((int)DiagnosticStatus.Success, nodes["PendingWindowsReboot_TestName"].CurrentStatus);
        }

        private class Log : IDiagnosticLog
        {
            public void Debug(object message) { }
            public void DebugFormat(string format, params object[] args) { }
        }

        [Fact]
        public void ContractFactoryLoadsTheEngineFromBinAndItsContextDetectionRefusesAMachineWithoutAnOrionInstall()
        {
            // As 069's service manager starts it: the engine is loaded into its own domain from bin/,
            // and the health-page load first detects the install type, which this machine lacks.
            var e = Assert.Throws<System.Reflection.TargetInvocationException>(() => new ContractFactory().CreateForOrionHealthPage(BinPath, new Log()));
            Assert.IsType<InvalidOperationException>(e.InnerException);
            Assert.Equal("Unknown execution engine 'Unknown' detected!", e.InnerException.Message);
        }
    }
}
