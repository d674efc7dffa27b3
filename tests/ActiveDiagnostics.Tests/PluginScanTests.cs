using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ValteMex.Orion.ActiveDiagnostics.Common;
using Xunit;

namespace ActiveDiagnostics.Tests
{
    // The engine (141) does not build yet; this does its plug-in scan (DiagnosticSuiteReflectionFactory)
    // over the suite parts in bin/ and no more.
    public class PluginScanTests
    {
        private static readonly string BinPath = Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(typeof(PluginScanTests).Assembly.Location), "..", "..", "..", "bin"));

        [Fact]
        public void SuitePartsInBinAreFoundUnderTheirModulesWithTheirTests()
        {
            var plugins = Directory.GetFiles(BinPath, "ValteMex.Orion.ActiveDiagnostics.*.dll")
                .Select(f => Assembly.Load(AssemblyName.GetAssemblyName(f)))
                .Select(a => new { Assembly = a, Plugin = (DiagnosticPluginAttribute)a.GetCustomAttributes(typeof(DiagnosticPluginAttribute), false).FirstOrDefault() })
                .Where(p => p.Plugin != null)
                .ToList();

            Assert.Equal(new[] { "Core", "Core", "DPA", "NCM", "NPM", "SRM", "ToolsetWeb", "VIM", "WPM" }, plugins.Select(p => p.Plugin.ModuleName).OrderBy(n => n, StringComparer.Ordinal));

            var vman = Assert.Single(plugins, p => p.Plugin.ModuleName == "VIM");
            var suiteType = Assert.Single(vman.Assembly.GetTypes(), t => t.IsPublic && t.IsClass && t.GetCustomAttributes(typeof(DiagnosticSuiteAttribute), true).Length > 0);
            Assert.IsAssignableFrom<DiagnosticSuite>(Activator.CreateInstance(suiteType));

            var suite = (DiagnosticSuiteAttribute)suiteType.GetCustomAttributes(typeof(DiagnosticSuiteAttribute), true)[0];
            Assert.Equal("VmanSuite_Name", suite.DisplayName);
            var tests = suiteType.GetMethods().Select(m => (DiagnosticAttribute)m.GetCustomAttribute(typeof(DiagnosticAttribute), true)).Where(a => a != null).Select(a => a.DisplayName).OrderBy(n => n);
            Assert.Equal(new[] { "CheckIfVMHostOverProvisioned", "Vman_vCenterOnVm_TestName" }, tests);
        }
    }
}
