/*
 * Exposes one diagnostic node of a suite to remote callers, passing most properties straight
 * through to the node and adding the suite's display name. Run executes the node through a new
 * DiagnosticMethodInvoker each time, with environment criteria not tracked. Every instance shares
 * one execution context, which the static constructor builds from the factory's default context.
 * Cancel only sets a flag, and the next Run call consumes it by returning without running.
 */
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Contract
{
    public class DiagnosticNodeContract
        :
        DiagnosticResultContract
    {
        private IDiagnosticNode _node;
        private IDiagnosticSuiteNode _suite;
        private bool isCancelRequested;
        private static readonly ISuiteExecutionContext _context;
        private DiagnosticMethodContract _method;

        static DiagnosticNodeContract()
        {
            var factory = new ExecutionContextFactory();
            _context = factory.GetDefaultContext();
        }

        internal DiagnosticNodeContract(IDiagnosticNode node, IDiagnosticSuiteNode suite)
            :
            base(node)
        {
            _node = node;
            _suite = suite;
        }

        public int EstimatedDuration
        {
            get { return _node.EstimatedDuration; }
        }

        public DiagnosticMethodContract DiagnosticMethod
        {
            get
            {
                if (_node.DiagnosticMethod != null)
                {
                    // The wrapper is created on first access and then cached. If the node has no
                    // method, null is returned and nothing is cached, so a later read checks
                    // again.
                    return _method ?? (_method = new DiagnosticMethodContract(_node.DiagnosticMethod));
                }
                return null;
            }
        }

        public int Priority
        {
            get { return _node.Priority; }
        }

        public int Timeout
        {
            get { return _node.Timeout; }
        }

        public bool IsRunTime
        {
            get { return _node.IsRunTime; }
        }

        /// <summary>
        /// Progress is constant, 0 percent here and an empty description below, whatever the node's
        /// state.
        /// </summary>
        public int PercentComplete
        {
            get { return 0; }
        }

        public string ProgressDescription
        {
            get { return string.Empty; }
        }

        public string Severity
        {
            get { return _node.Severity; }
        }

        public string SuiteName => _suite.DisplayName;

        public void Run(object[] args)
        {
            // A Cancel issued before this call skips exactly this one run. The flag is cleared so
            // the following Run executes normally.
            if (isCancelRequested)
            {
                isCancelRequested = false;
                return;
            }
            var methodInvoker = new DiagnosticMethodInvoker(_context, new EnvironmentCriteriaNotTracked());
            // The cast gives null when the node is an IDiagnosticNode other than DiagnosticNode.
            // No second argument is supplied, and the caller's args are passed through unchanged.
            methodInvoker.RunDiagnostic(_node as DiagnosticNode, null, args);
            // Clearing here also discards a Cancel that arrived while the diagnostic was running,
            // so that Cancel neither stops this run nor skips the next one.
            isCancelRequested = false;
        }

        public void Cancel()
        {
            isCancelRequested = true;
        }

        public string GetFullNameInternal()
        {
            return _node.FullNameInternal;
        }

        /// <summary>
        /// Marks the node Unknown and records the given suite and node names as the failed parent
        /// on the node itself.
        /// </summary>
        public void SetUnknownStatus(string suiteName, string nodeName)
        {
            _node.CurrentStatus = Common.DiagnosticStatus.Unknown;
            _node.ParentFailedNodeMethod = nodeName;
            _node.ParentFailedNodeSuite = suiteName;
        }

        /// <summary>
        /// This can be null. DiagnosticSuiteContract.Run treats a null value as having no
        /// dependencies and runs such nodes first.
        /// </summary>
        public string[] GetDependsOn()
        {
            return _node.DependsOn;
        }
    }
}
