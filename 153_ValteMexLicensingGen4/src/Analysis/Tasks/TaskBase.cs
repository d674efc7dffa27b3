/*
 * Base class for diagnostic tasks. A subclass supplies TaskName and Run. The Print helpers write
 * info lines to a log named after the task. The labelled form writes "label: value".
 */
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal abstract class TaskBase
    {
        private readonly Log _log;

        public abstract string TaskName { get; }

        internal abstract void Run();

        protected Log Log => _log;

        public TaskBase()
        {
            // TaskName is read from the base constructor before the derived constructor body runs.
            // An override that depended on state set in a subclass constructor would see that
            // state uninitialized.
            _log = new Log(TaskName);
        }

        /// <summary>
        /// The value is formatted with its own ToString. For example, the label "License store
        /// exists" with true gives "License store exists: True".
        /// </summary>
        protected void Print(string subTaskName, object value)
        {
            _log.InfoFormat("{0}: {1}", subTaskName, value);
        }
        
        protected void Print(string message)
        {
            _log.Info(message);
        }
        
        protected void PrintFormat(string format, params object[] args)
        {
            _log.InfoFormat(format, args);
        }
    }
}
