/*
 * Raised by DiagnosticEngine.SkipTest when the node to skip is already running; Node identifies
 * that node.
 */
using System;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public class SkipFailedException : Exception
    {
        internal SkipFailedException(IDiagnosticNode node)
        {
            Node = node;
        }

        public IDiagnosticNode Node { get; private set; }
    }
}
