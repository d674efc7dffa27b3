/*
 * Runs PowerShell in a fresh instance per call: one method finds the disk image that backs a drive
 * letter, the other invokes a single command with optional named parameters and pipeline input and
 * returns the typed results as an array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Runtime.ExceptionServices;

namespace ValteMex.Administration.Utils.Wrappers.PowerShellHelpers
{
    public class PowerShellWrapper : IPowerShellWrapper
    {
        /// <summary>
        /// Braces are doubled because the script is a string.Format template whose only placeholder
        /// is the drive letter.
        /// </summary>
        private const string script = @"Get-Volume | Where-Object {{ $_.DriveLetter -eq '{0}' }} | ForEach-Object {{ Get-DiskImage -DevicePath $_.Path.TrimEnd('\')  }} | Select-Object ImagePath";

        public string GetDiskImagePath(char driveLetter)
        {
            using (PowerShell invoker = PowerShell.Create())
            {
                invoker.AddScript(string.Format(script, driveLetter));
                Collection<PSObject> result = invoker.Invoke();
                // Only the first result's first property is read, which Select-Object makes
                // ImagePath; an empty result gives null.
                return result?.FirstOrDefault()?.Properties.FirstOrDefault()?.Value.ToString();
            }
        }

        public T[] Invoke<T>(string command, IDictionary arguments, IEnumerable inputs)
        {
            using (PowerShell invoker = PowerShell.Create())
            {
                // The true argument makes the command run in local scope.
                PowerShell pipeline = invoker.AddCommand(command, true);

                if (arguments != null && arguments.Count > 0)
                {
                    pipeline = pipeline.AddParameters(arguments);
                }

                void InvokerStateChanged(object sender, PSInvocationStateChangedEventArgs args)
                {
                    // Rethrowing the failure reason this way keeps its original stack trace.
                    if (args.InvocationStateInfo.State == PSInvocationState.Failed)
                    {
                        // https://learn.microsoft.com/en-us/dotnet/standard/exceptions/how-to-change-exceptions-and-preserve-stack-trace-information
                        ExceptionDispatchInfo.Capture(args.InvocationStateInfo.Reason).Throw();
                    }
                }

                pipeline.InvocationStateChanged += InvokerStateChanged;

                return pipeline.Invoke<T>(inputs).ToArray();
            }
        }
    }
}
