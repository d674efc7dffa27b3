/*
 * Builds the ordered list of diagnostic suite nodes: a suite factory supplies suite descriptions,
 * and a node factory turns each description into a node. The public constructor uses a factory
 * built over the domain's base directory, while the internal one accepts other factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public class DiagnosticLoader:IDiagnosticLoader
    {
        private static readonly Log log = new Log();

        private readonly IDiagnosticSuiteFactory diagnosticSuiteFactory;

        private readonly IDiagnosticSuiteNodeFactory nodeFactory;

        public DiagnosticLoader()
            : this(new DiagnosticSuiteReflectionFactory(AppDomain.CurrentDomain.BaseDirectory), new DiagnosticSuiteNodeFactory())
        {
        }

        /// <summary>
        /// Both factories are checked for null here, so LoadAllDiagnosticSuites can use them
        /// without further checks.
        /// </summary>
        internal DiagnosticLoader(IDiagnosticSuiteFactory diagnosticSuiteFactory, IDiagnosticSuiteNodeFactory nodeFactory)
        {
            if (diagnosticSuiteFactory == null)
            {
                throw new ArgumentNullException("diagnosticSuiteFactory");
            }

            if (nodeFactory == null)
            {
                throw new ArgumentNullException("nodeFactory");
            }

            this.diagnosticSuiteFactory = diagnosticSuiteFactory;
            this.nodeFactory = nodeFactory;
        }

        public IList<IDiagnosticSuiteNode> LoadAllDiagnosticSuites()
        {
            log.InfoFormat("Loading diagnostic suites.");
            var diagnosticInfos = diagnosticSuiteFactory.GetDiagnosticSuites();
            log.InfoFormat("Loaded {0} diagnostic suites.", diagnosticInfos.Count);

            // Descriptions for which the node factory returns null are dropped, and the remaining
            // nodes are sorted by DisplayName.
            var nodes = diagnosticInfos.Select(o => nodeFactory.CreateDiagnosticSuiteNode(o)).Where(n => n != null).OrderBy(n => n.DisplayName).ToList();
            return nodes;
        }
    }
}
