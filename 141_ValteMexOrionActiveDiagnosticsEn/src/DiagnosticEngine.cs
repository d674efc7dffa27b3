/*
 * Runs diagnostic nodes suite by suite and honours each node's DependsOn prerequisite through an
 * environment criteria object. The static RunDiagnostics registers all suites with one
 * EnvironmentCriteria, orders them, and runs each suite on its own engine instance in parallel
 * with that shared criteria. It then exports JSON and HTML results. Within an engine, nodes wait
 * in nodeList under nodeLock: AddNodes appends them, and ProcessNodeList drains them via
 * GetNextNodeToRun, which picks the first runnable node and drops those whose prerequisite failed.
 * SkipTest and SkipAllWaitingTests remove queued nodes, and skipEvent signals the node already
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    public class DiagnosticEngine:IDiagnosticEngine
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Holds the node currently executing and is set and cleared under nodeLock; AddNodes uses
        /// it to tell whether a processing loop is active.
        /// </summary>
        private IDiagnosticNode runingNode;
        private List<IDiagnosticNode> nodeList = new List<IDiagnosticNode>();
        /// <summary>
        /// Once true it stays true for this engine, so nodes dequeued later are recorded as skipped
        /// instead of being run.
        /// </summary>
        private bool isSkip;
        /// <summary>
        /// Handed to every diagnostic this engine runs; SkipAllWaitingTests sets it, and nothing
        /// here resets it.
        /// </summary>
        private ManualResetEvent skipEvent = new ManualResetEvent(false);
        private readonly ISuiteExecutionContext _context;
        private IEnvironmentCriteria _environmentCriteria;
        private readonly object nodeLock = new object();

        public DiagnosticEngine(ISuiteExecutionContext context, IEnvironmentCriteria environmentCriteria)
        {
            _context = context;
            _environmentCriteria = environmentCriteria;
        }

        public DiagnosticEngine(IEnumerable<IDiagnosticNode> diagnosticNodes, ISuiteExecutionContext context, IEnvironmentCriteria environmentCriteria):this(context, environmentCriteria)
        {
            AddNodes(diagnosticNodes);
        }

        
        public void RunDiagnostics(IEnumerable<IDiagnosticSuiteNode> diagnosticSuites)
        {
            RunDiagnostics(diagnosticSuites, _context);
        }

        public static void RunDiagnostics(IEnumerable<IDiagnosticSuiteNode> diagnosticSuites, ISuiteExecutionContext context)
        {
            if (diagnosticSuites == null)
            {
                throw new ArgumentNullException("diagnosticSuites");
            }

            var suitesList = diagnosticSuites.ToList();
            var suiteNames = string.Join(", ", suitesList.Select(s => s.DisplayNameInDefaultLocale));

            log.DebugFormat("Running {0} diagnostic suites. Suite names: {1}", suitesList.Count, suiteNames);

            var environmentCriteria = new EnvironmentCriteria();
            environmentCriteria.RegisterAll(suitesList);
            // Suites with a higher order value come first in the list handed to Parallel.ForEach;
            // the lookup key is the full name of the suite's type.
            suitesList = suitesList.OrderByDescending(s => environmentCriteria.GetOrderFor(s.DiagnosticSuite.GetType().ToString())).ToList();

            // Each suite gets its own engine and node queue, but all of them share the same
            // context and environmentCriteria instance.
            Parallel.ForEach(suitesList, s =>
            {
                var engine = new DiagnosticEngine(context, environmentCriteria);
                engine.RunDiagnostics(s);
            });
            
            log.InfoFormat("Finished running {0} diagnostic suites.", suitesList.Count);

            // Export runs only after Parallel.ForEach returns, which is after every suite has
            // finished.
            ExportResults(suitesList, GetExportFilePath());
        }

        public void RunDiagnostics(IDiagnosticSuiteNode diagnosticSuite)
        {
            if (diagnosticSuite == null)
            {
                throw new ArgumentNullException("diagnosticSuite");
            }

            log.InfoFormat("Running diagnostics for diagnostic suite '{0}'.", diagnosticSuite.DisplayNameInDefaultLocale);
            this.RunDiagnostics(diagnosticSuite.DiagnosticNodes);
            log.InfoFormat("Finished running diagnostics for diagnostic suite '{0}'.", diagnosticSuite.DisplayNameInDefaultLocale);
        }

        public void RunDiagnostics(IEnumerable<IDiagnosticNode> diagnosticNodes)
        {
            if (diagnosticNodes == null)
            {
                throw new ArgumentNullException("diagnosticNodes");
            }

            // Only a caller that finds the engine idle processes the queue. A call made while
            // another thread is looping just enqueues its nodes, and that loop picks them up.
            if (AddNodes(diagnosticNodes))
            {
                ProcessNodeList();
            }
        }

        public void RunDiagnostics()
        {
            this.ProcessNodeList();
        }

        private void SkipDiagnostics()
        {
            skipEvent.Set();
        }

        public void SkipAllWaitingTests()
        {
            // The isSkip guard makes repeated calls do nothing.
            if (!isSkip)
            {
                isSkip = true;
                // Each node is removed under the lock but skipped outside it. If another thread
                // empties the list between the check and the lock, node stays null, and
                // SkipDiagnosticNode ignores null.
                while (nodeList.Count > 0)
                {
                    IDiagnosticNode node = null;
                    lock (this.nodeLock)
                    {
                        if (nodeList.Count > 0)
                        {
                            node = nodeList[0];
                            nodeList.RemoveAt(0);
                        }
                    }
                    SkipDiagnosticNode(node);
                }
                // Signals skipEvent, the handle given to the diagnostic currently running, after
                // the waiting queue has been drained.
                SkipDiagnostics();
            }
        }

        public void SkipTest(IDiagnosticNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            lock (this.nodeLock)
            {
                // A queued node is removed and marked skipped, and the running node cannot be
                // skipped and raises SkipFailedException. Any other node, such as one already
                // finished, is ignored.
                int index = nodeList.IndexOf(node);
                if (index >= 0)
                {
                    nodeList.RemoveAt(index);
                    SkipDiagnosticNode(node);
                }
                else if (node == this.runingNode)
                {
                    throw new SkipFailedException(node);
                }
            }
        }

        public static void ExportResults(IList<IDiagnosticSuiteNode> diagnosticSuites, Tuple<string, string> fileNames)
        {
            log.DebugFormat("Storing results into {0} / {1}", fileNames.Item1, fileNames.Item2);

            var writer = new DiagnosticSerializer();
            writer.Serialize(diagnosticSuites, fileNames.Item1);

            var htmlWriter = new HtmlWriter();
            htmlWriter.Write(diagnosticSuites, fileNames.Item2);
        }

        internal static Tuple<string, string> GetExportFilePath()
        {
            var resultsFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The name encodes local time with a 12-hour clock plus AM/PM and ends in a dot, so
            // appending the extensions yields name.json and name.html. Two calls within the same
            // second return the same pair.
            var format = string.Format("{0:yyyy-MM-dd_hh-mm-ss-tt}.", DateTime.Now);
            resultsFolderPath = System.IO.Path.Combine(resultsFolderPath, "ValteMex\\ADResults\\");
            // The ValteMex\ADResults folder under the common application data folder is created on
            // first use.
            if (!System.IO.Directory.Exists(resultsFolderPath))
            {
                System.IO.Directory.CreateDirectory(resultsFolderPath);
            }
            
            var fileNameWithoutExtension = System.IO.Path.Combine(resultsFolderPath, format);
            return new Tuple<string, string>(fileNameWithoutExtension + "json",
                                             fileNameWithoutExtension + "html");
        }

        private void SkipDiagnosticNode(IDiagnosticNode node)
        {
            if (node != null)
            {
                // The cast assumes the concrete DiagnosticNode type; any other IDiagnosticNode
                // implementation throws InvalidCastException here.
                var diagnosticNode = (DiagnosticNode) node;
                log.DebugFormat("Skiping diagnostic for '{0}'.", diagnosticNode.DisplayNameInDefaultLocale);
                DiagnosticMethodInvoker invoker = new DiagnosticMethodInvoker(_context, _environmentCriteria);
                invoker.SkipDiagnostic(diagnosticNode, DiagnosticStatus.Skipped);

                // After the skip result is stored, the node's full name is recorded as not run in
                // the shared criteria.
                _environmentCriteria.AddNotRun(node.FullNameInternal);
            }
        }

        private void ProcessNodeList()
        {
            // Count is read outside the lock only to decide whether to loop again; it is rechecked
            // inside the lock before a node is picked.
            while (nodeList.Count > 0)
            {
                IDiagnosticNode nodeToRun = null;
                lock (this.nodeLock)
                {
                    if (nodeList.Count > 0)
                    {
                        // Returns null when every remaining node waits on a prerequisite that is
                        // neither runnable nor failed. The loop then repeats without running
                        // anything until that changes or the list empties.
                        nodeToRun = GetNextNodeToRun();
                        if (nodeToRun != null)
                        {
                            this.runingNode = nodeToRun;
                            // runingNode is set in the same locked step as the removal, so
                            // SkipTest always finds the node either in nodeList or as runingNode.
                            nodeList.Remove(nodeToRun);
                        }
                    }
                }

                if (nodeToRun != null)
                {
                    var diagnosticNode = (DiagnosticNode)nodeToRun;
                    log.DebugFormat("Running diagnostic for '{0}'.", diagnosticNode.DisplayNameInDefaultLocale);
                    var invoker = new DiagnosticMethodInvoker(_context, _environmentCriteria);

                    // isSkip may have been set after this node was dequeued; in that case the node
                    // is recorded as skipped rather than run.
                    if (isSkip)
                    {
                        invoker.SkipDiagnostic(diagnosticNode, DiagnosticStatus.Skipped);

                        _environmentCriteria.AddNotRun(diagnosticNode.FullNameInternal);
                    }
                    else
                    {
                        // Runs outside the lock, so other threads can add, skip or inspect queued
                        // nodes while the diagnostic executes.
                        invoker.RunDiagnostic(diagnosticNode, skipEvent);
                    }

                }
            }
            lock (this.nodeLock)
            {
                // Clearing runingNode under the lock lets the next AddNodes see the engine as idle
                // and start its own loop.
                runingNode = null;
            }
        }

        /// <summary>
        /// Called only under nodeLock from ProcessNodeList, so nodeList cannot change during the
        /// scan.
        /// </summary>
        private IDiagnosticNode GetNextNodeToRun()
        {
            List<IDiagnosticNode> nodesToSkip = null;
            IDiagnosticNode nodeToRun = null;

            // Scans in queue order and stops at the first runnable node, so only nodes ahead of it
            // are checked for a failed prerequisite. Nodes whose prerequisite is still pending
            // stay queued.
            foreach (IDiagnosticNode node in nodeList)
            {
                if (node.DependsOn == null || _environmentCriteria.CanRun(node.DependsOn))
                {
                    nodeToRun = node;
                    break;
                }
                else if (_environmentCriteria.IsFailed(node.DependsOn))
                {
                    if (nodesToSkip == null)
                    {
                        nodesToSkip = new List<IDiagnosticNode>();
                    }

                    IDiagnosticNode failedNode = _environmentCriteria.GetFailedNode(node.DependsOn);
                    if (failedNode != null)
                    {
                        node.ParentFailedNodeMethod = failedNode.DisplayName;
                        // Single throws unless the failed node's suite type carries exactly one
                        // DiagnosticSuiteAttribute, inherited ones included.
                        node.ParentFailedNodeSuite = ((DiagnosticSuiteAttribute)failedNode.DiagnosticSuite.GetType().GetCustomAttributes(typeof(DiagnosticSuiteAttribute), true).Single()).DisplayName;
                    }
                    
                    nodesToSkip.Add(node);
                    log.InfoFormat("Skipping node {0} because its ascendant {1} is failed.", node.DisplayName, node.DependsOn);
                }
            }

            if (nodesToSkip!=null && nodesToSkip.Count>0)
            {
                // Removal waits until after the scan, because changing nodeList inside its own
                // foreach would throw.
                foreach (var node in nodesToSkip)
                {
                    nodeList.Remove(node);
                    DiagnosticMethodInvoker invoker = new DiagnosticMethodInvoker(_context, _environmentCriteria);
                    invoker.SkipDiagnostic(node as DiagnosticNode, DiagnosticStatus.ParentFailed);
                }
            }
            return nodeToRun;
        }

        private bool AddNodes(IEnumerable<IDiagnosticNode> diagnosticNodes)
        {
            bool isQueueEmpty = false;

            lock (this.nodeLock)
            {
                isQueueEmpty = nodeList.Count == 0 && this.runingNode == null;
                // OrderBy on a bool sorts false first, so nodes with a prerequisite go ahead of
                // nodes without one, and each group keeps its input order. For example, [A without
                // prerequisite, B depending on X] is queued as [B, A].
                nodeList.AddRange(diagnosticNodes.OrderBy(n => n.DependsOn == null));
            }
            return isQueueEmpty;
        }
    }
}
