/*
 * Wraps a diagnostic suite node and builds one task model for each node in the suite.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Engine;

namespace ValteMex.Orion.ActiveDiagnostics.Model
{
    internal class TaskSuiteModel
    {
        private readonly IDiagnosticSuiteNode _suite;
        private readonly List<TaskModel> _tasks;

        public TaskSuiteModel(IDiagnosticSuiteNode suite)
        {
            _suite = suite;

            // The list is built once here, so nodes added to the suite later get no task.
            _tasks = suite.DiagnosticNodes.Select(t => new TaskModel(t)).ToList();
        }

        public string Name => _suite.DisplayName;

        public IDiagnosticSuiteNode Node => _suite;

        public IList<TaskModel> Tasks => _tasks;
    }
}
