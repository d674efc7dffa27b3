/*
 * Diagnostic task that logs the FIPS algorithm policy from two HKLM locations. One is the
 * FIPSAlgorithmPolicy value under Lsa, and the other is the Enabled value under the
 * FIPSAlgorithmPolicy subkey. Each location is checked on its own. A location whose key or value
 * is missing adds nothing to the log. The task always reports an informative result.
 */
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal class FipsTask : TaskBase, IDiagnosticTask
    {
        private const string Win2008RegKey = @"System\CurrentControlSet\Control\Lsa\FIPSAlgorithmPolicy";
        private const string Win2008RegValueName = "Enabled";

        private const string Win2003RegKey = @"System\CurrentControlSet\Control\Lsa";
        private const string Win2003RegValueName = "FIPSAlgorithmPolicy";

        public string Name => TaskName;
        public string Id => "FipsTask";
        public override string TaskName => "FIPS Task";
        
        #pragma warning disable SA1508
        internal override void Run()
        {
            // OpenSubKey returns null when the key is absent, and that is why the null check
            // follows.
            RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Win2003RegKey);
            
            if (regKey != null)
            {
                // Value names are enumerated and compared without regard to case. A matching value
                // is logged as it is, whatever its registry type.
                foreach (string valueName in regKey.GetValueNames())
                {
                    if (string.Compare(valueName, Win2003RegValueName, ignoreCase: true) == 0)
                    {
                        object valueData = regKey.GetValue(valueName);

                        Print("FIPS Policy Enabled (HKLM\\System\\CurrentControlSet\\Control\\Lsa\\FIPSAlgorithmPolicy)", valueData);
                    }
                }
            }

            // The same variable is reused for the second location. The key opened for the first
            // location is not used again.
            regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Win2008RegKey);
            
            if (regKey != null)
            {
                foreach (string valueName in regKey.GetValueNames())
                {
                    if (string.Compare(valueName, Win2008RegValueName, ignoreCase: true) == 0)
                    {
                        object valueData = regKey.GetValue(valueName);

                        Print("FIPS Policy Enabled (HKLM\\System\\CurrentControlSet\\Control\\Lsa\\FIPSAlgorithmPolicy\\Enabled)", valueData);
                    }
                }
            }
        }
        #pragma warning restore SA1508

        /// <summary>
        /// previousResults is ignored. The task only logs, so it returns Informative whatever it
        /// found.
        /// </summary>
        public TestRunResult Run(System.Collections.Generic.Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }

        /// <summary>
        /// Order is 3. It is a settable property, so a caller can change when this task runs.
        /// </summary>
        public int Order { get; set; } = 3;
    }
}
