/*
 * Collects diagnostic suites from a separately installed assembly. A Windsor container runs that
 * assembly's installers, every registered DiagnosticSuite is resolved, and only suites whose
 * assembly carries a DiagnosticPluginAttribute are returned, each paired with that attribute's
 * module name.
 */
using System.Collections.Generic;
using System.Linq;
using Castle.Windsor;
using Castle.Windsor.Installer;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    internal sealed class TopologyDiagnosticSuiteFactory : IDiagnosticSuiteFactory
    {
        public IList<DiagnosticSuiteInfo> GetDiagnosticSuites()
        {
            var result = new List<DiagnosticSuiteInfo>();

            using (var container = new WindsorContainer())
            {
                // 127's TopologyDiagnosticsInstaller, from the assembly beside the engine: 127 builds
                // over 015, which builds over this engine, so the engine does not reference it.
                container.Install(FromAssembly.Named("ValteMex.Orion.TopologyDiagnostics"));

                var suites = container.ResolveAll<DiagnosticSuite>();

                foreach (var suite in suites)
                {
                    // Only the first DiagnosticPluginAttribute on the suite's assembly is read.
                    // Suites from assemblies that have no such attribute are left out of the
                    // result.
                    var att = suite.GetType().Assembly.GetCustomAttributes(typeof (DiagnosticPluginAttribute), false)
                        .FirstOrDefault() as DiagnosticPluginAttribute;

                    if (att != null)
                    {
                        result.Add(new DiagnosticSuiteInfo(suite, att.ModuleName));
                    }
                }
            }

            return result;
        }
    }
}
