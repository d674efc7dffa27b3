/*
 * Pairs a suite object with the name of the module it belongs to. Both values are validated once
 * in the constructor, and outside code can read them but not change them.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Container for diagnostic suite.
    /// </summary>
    class DiagnosticSuiteInfo
    {
        public DiagnosticSuiteInfo(object diagnosticSuite, string relatedModuleName)
        {
            if (diagnosticSuite == null)
            {
                throw new ArgumentNullException("diagnosticSuite");
            }

            // An empty module name is rejected along with null, and both cases throw
            // ArgumentNullException.
            if (String.IsNullOrEmpty(relatedModuleName))
            {
                throw new ArgumentNullException("relatedModuleName");
            }

            DiagnosticSuite = diagnosticSuite;
            RelatedModuleName = relatedModuleName;
        }

        public object DiagnosticSuite { get; private set; }

        public string RelatedModuleName { get; private set; }

        public override string ToString()
        {
            // The suite part uses the suite object's own ToString.
            return String.Format("DiagnosticSuite: {0}, RelatedModuleName: {1}", DiagnosticSuite, RelatedModuleName);
        }
    }
}
