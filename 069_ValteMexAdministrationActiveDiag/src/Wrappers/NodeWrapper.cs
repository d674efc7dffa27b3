/*
 * Passes each INodeWrapper member straight to the wrapped node contract. Full name and results are
 * read on every access, not cached. The protected constructor leaves the node null.
 */
using ValteMex.Orion.ActiveDiagnostics.Contract;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.ActiveDiagnosticsService.Wrappers
{
    public class NodeWrapper : INodeWrapper
    {
        private readonly ActiveDiagnosticsNodeContract node;

        protected NodeWrapper() { }

        public NodeWrapper(ActiveDiagnosticsNodeContract node)
        {
            this.node = node;
        }

        public string FullName => node.GetFullNameInternal();

        public DiagnosticNode Result => node.GetResults();

        public DiagnosticNode Run(object[] args = null)
        {   
            return node.Run(args);
        }
    }
}
