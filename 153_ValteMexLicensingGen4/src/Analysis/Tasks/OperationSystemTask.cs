/*
 * Diagnostic task that logs the machine name and the runtime's OS version string. It then logs the
 * Windows product name, version, service pack text and processor architecture read from HKLM. A
 * failure while reading the registry is logged as an error and does not end the task.
 */
using System;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal class OperationSystemTask : TaskBase, IDiagnosticTask
    {
        public string Name => TaskName;
        public string Id => "OperationSystemTask";
        public override string TaskName => "Operating System Task";

        internal override void Run()
        {
            Print("Machine hostname", Environment.MachineName);
            Print("Operating System", Environment.OSVersion.ToString());
            LogWindowsVersion();
        }
        
        /// <summary>
        /// Every registry read sits inside one try block. A missing key surfaces as a
        /// NullReferenceException on the GetValue call, and a non-string value fails the cast. Both
        /// are caught and logged. A missing value is cast to null and prints as empty.
        /// </summary>
        public void LogWindowsVersion()
        {
            try
            {
                var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion", false);
                string productName = (string)regKey.GetValue("ProductName");
                string currentVersion = (string)regKey.GetValue("CurrentVersion");
                string csdVersion = (string)regKey.GetValue("CSDVersion");
                // The architecture key is opened inline and never assigned, so its handle is not
                // explicitly closed here.
                string architecture = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment", false).GetValue("PROCESSOR_ARCHITECTURE");
                PrintFormat("Windows Version: {0} {1}({2}) Architecture = {3}", productName, currentVersion, csdVersion, architecture);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Unable to log windows version. Exception: {0}", e);
            }
        }

        public TestRunResult Run(System.Collections.Generic.Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }

        /// <summary>
        /// Order is 1.
        /// </summary>
        public int Order { get; set; } = 1;
    }
}
