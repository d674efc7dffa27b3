/*
 * Base for diagnostic test runs: a logger named after TestName plus Info-level print helpers,
 * while subclasses supply the name and the Run logic.
 */
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal abstract class TestRunBase
    {
       
        private readonly Log _log; 
        public abstract string TestName { get; }

        public abstract TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults);

        protected Log Log => _log;

        public TestRunBase()
        {
            // TestName is read while the base constructor runs, so overrides must return a value
            // without relying on derived constructor code.
            _log = new Log(TestName);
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
