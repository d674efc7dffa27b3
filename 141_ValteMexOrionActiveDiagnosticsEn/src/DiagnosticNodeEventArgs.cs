using ValteMex.Orion.ActiveDiagnostics.Common;
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Contains progress information about a single instance of a diagnostic suite.
    /// </summary>
    public class DiagnosticNodeEventArgs : EventArgs
    {
        /// <summary>
        /// A node is required so that handlers can always read it.
        /// </summary>
        public DiagnosticNodeEventArgs(IDiagnosticNode diagnosticNode)
        {
            if (diagnosticNode == null) throw new ArgumentNullException("diagnosticNode");
            this.DiagnosticNode = diagnosticNode;
        }

        /// <summary>
        /// The node on which progress is being reported.
        /// </summary>
        public IDiagnosticNode DiagnosticNode { get; private set; }
    }
}
