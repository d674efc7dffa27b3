/*
 * Wraps one diagnostic node as a task, passing priority, status and display name through to the
 * node and adding a flag for whether the task should run.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Engine;

namespace ValteMex.Orion.ActiveDiagnostics.Model
{
    internal class TaskModel
    {
        public TaskModel(IDiagnosticNode diagnosticNode)
        {
            Node = diagnosticNode;

            // New tasks are selected to run by default.
            ShouldExecute = true;
        }

        public bool ShouldExecute { get; set; }

        public int Priority => Node.Priority;

        public DiagnosticStatus Status => Node.CurrentStatus;

        public string DisplayName => Node.DisplayName;

        public IDiagnosticNode Node { get; private set; }

        public void ResetStatus()
        {
            Node.Reset();
            // Only a node of the concrete DiagnosticNode type gets its status set to Unknown;
            // other node types are only reset.
            UpdateNodeStatus(Node as DiagnosticNode, DiagnosticStatus.Unknown);
        }

        private static void UpdateNodeStatus(DiagnosticNode node, DiagnosticStatus status)
        {
            node?.UpdateStatus(status);
        }
    }
}
