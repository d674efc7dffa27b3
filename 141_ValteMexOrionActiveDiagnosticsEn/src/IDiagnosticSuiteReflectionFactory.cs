using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Reflection factory for diagnostic suites
    /// </summary>
    internal interface IDiagnosticSuiteReflectionFactory
    {
        /// <summary>
        /// Get all diagnostics suites
        /// </summary>
        /// <param name="path">Base path to diagnostic suite DLLs</param>
        /// <returns>A list of diagnostic suites</returns>
        IList<DiagnosticSuiteInfo> GetDiagnosticSuites(string path);
    }
}
