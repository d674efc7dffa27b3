/*
 * Exposes a diagnostic suite to remote callers. At construction it wraps each of the suite's nodes
 * in a DiagnosticNodeContract, and Run executes the whole suite in one call. Run walks the suite's
 * own node list, placing nodes without dependencies first, and executes each one with no arguments
 * through a new DiagnosticMethodInvoker that uses the context given at construction. Cancel sets a
 * flag that is checked before each node, so the node in progress finishes and the remaining nodes
 * are skipped.
 */
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Contract
{
    public class DiagnosticSuiteContract
        : 
        DiagnosticsBaseContract
    {
        private bool isCancelRequested;
        private readonly IDiagnosticSuiteNode _suite;
        private readonly ISuiteExecutionContext _context;

        internal DiagnosticSuiteContract(IDiagnosticSuiteNode suite, ISuiteExecutionContext context)
            :
            base(suite)
        {
            _suite = suite;
            // This wrapper list is built once. Run does not use it and reads the suite's node list
            // again instead.
            DiagnosticNodes = suite.DiagnosticNodes.Select(n => new DiagnosticNodeContract(n, suite)).ToList(); 
            _context = context;
        }

        public IList<DiagnosticNodeContract> DiagnosticNodes { get; private set; }

        internal IDiagnosticSuiteNode Content
        {
            get
            {
                return _suite;
            }
        }

        internal ISuiteExecutionContext Context
        {
            get
            {
                return _context;
            }
        }

        public void Run()
        {
            // OrderBy on a bool puts false first, so nodes without dependencies run before nodes
            // with; the sort is stable.
            IEnumerable<IDiagnosticNode> sorted = _suite.DiagnosticNodes.OrderBy(n => n.DependsOn != null);
            foreach (IDiagnosticNode diagnosticNode in sorted)
            {
                // Looking at the isCancelRequested here saves us from wasting time for executing all the methods
                if (isCancelRequested)
                    break;
                var methodInvoker = new DiagnosticMethodInvoker(_context, new EnvironmentCriteriaNotTracked());
                methodInvoker.RunDiagnostic(diagnosticNode as DiagnosticNode, null, null);
            }
            // Cleared after the loop so a later Run starts uncancelled. A Cancel sent while no run
            // is active still stops the next Run before its first node, and then the flag is
            // cleared.
            isCancelRequested = false;
        }

        public void Cancel()
        {
           isCancelRequested = true;
        }
    }
}
