/*
 * Diagnostic task that logs whether the OS major version reaches the UAC threshold. When it does,
 * it also logs whether the process is elevated and a text describing its token elevation type. Any
 * failure while querying UAC is logged as an error and does not end the task. The task always
 * reports an informative result.
 */
using System;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal class UacTask : TaskBase, IDiagnosticTask
    {
        /// <summary>
        /// UAC is reported as supported when Environment.OSVersion.Version.Major is greater than or
        /// equal to this value.
        /// </summary>
        private const int MinOsVersion = 6;

        public string Name => TaskName;
        public string Id => "UacTask";
        public override string TaskName => "UAC Task";

        internal override void Run()
        {
            var isUacSupported = Environment.OSVersion.Version.Major >= MinOsVersion;
            Print("Operating System UAC support", isUacSupported);

            // On systems below the threshold, no elevation queries are made.
            if (isUacSupported)
            {
                try
                {
                    var onAmIElevated = WinWrapper.IsUacElevated();

                    Print("UAC - I'm elevated", onAmIElevated);

                    // This starting value is overwritten on the next line. Only the value returned
                    // by GetUacElevationType is used.
                    var iAmControlled = WinNative.TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;

                    iAmControlled = WinWrapper.GetUacElevationType();

                    // The text stays empty if the returned type matches none of the three cases,
                    // and an empty text is then logged.
                    string resultUacElevationType = string.Empty;
                    if (iAmControlled == WinNative.TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault)
                    {
                        resultUacElevationType = "Running under standard user and/or UAC is disabled";
                    }
                    else if (iAmControlled == WinNative.TOKEN_ELEVATION_TYPE.TokenElevationTypeFull)
                    {
                        resultUacElevationType = "UAC is enabled and current process is elevated";
                    }
                    else if (iAmControlled == WinNative.TOKEN_ELEVATION_TYPE.TokenElevationTypeLimited)
                    {
                        resultUacElevationType = "UAC is enabled and current process is not elevated";
                    }

                    Print("UAC test", resultUacElevationType);
                }
                catch (Exception e)
                {
                    Log.Error("Exception occurred when trying to get UAC details", e);
                }
            }
        }

        public TestRunResult Run(System.Collections.Generic.Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }

        public int Order { get; set; } = 2;
    }
}
