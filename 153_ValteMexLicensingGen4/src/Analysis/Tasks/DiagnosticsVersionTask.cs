using System.Collections.Generic;
using System.Reflection;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    /// <summary>
    /// An informative task that reports the assembly version. Its order does not matter, since it
    /// depends on no other result.
    /// </summary>
    internal  class DiagnosticsVersionTask : TaskBase, IDiagnosticTask
    {
        public string Name => TaskName;
        public string Id => "DiagnosticsVersionTask";

        /// <summary>
        /// Order is not important, as task implements Informative report
        /// </summary>
        public int Order { get; set; } = 0;

        public override string TaskName => "Diagnostics Version Task";

        internal override void Run()
        {
            var asmName = Assembly.GetExecutingAssembly().GetName();
            Print("Licensing Diagnostics version", asmName.Version);
        }
        
        /// <summary>
        /// Run test, implementing IDiagnosticTask
        /// </summary>
        /// <param name="previousResults">Results of previous task test; if empty, no previous test run yet</param>
        /// <returns></returns>
        public TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            // This calls the internal parameterless Run; the overload with results exists only for
            // the task interface.
            Run();

            return TestRunResult.Informative;
        }
    }
}
