/*
 * Runs a single PowerShell command in a new PowerShell instance, disposed after each call, and
 * returns its output as an array.
 */
namespace ValteMex.ReleaseManagement.Model.Security
{
    using System.Collections;
    using System.Linq;
    using System.Management.Automation;
    using System.Runtime.ExceptionServices;

    using JetBrains.Annotations;

    public class PowerShellService : IPowerShellService
    {
        public virtual T[] Invoke<T>(
            string command,
            [CanBeNull] IDictionary arguments,
            IEnumerable inputs = null)
        {
            using (var shell = PowerShell.Create())
            {
                var pipe = shell.AddCommand(command, true);
                // Null or empty arguments run the command without parameters.
                if (arguments != null && arguments.Count > 0)
                {
                    pipe = pipe.AddParameters(arguments);
                }

                // The handler rethrows the reason of a Failed invocation with its original stack
                // trace; it is detached in finally whether Invoke returns or throws.
                pipe.InvocationStateChanged += InvokerStateChanged;
                try
                {
                    // ToArray copies the results before the shell is disposed.
                    return pipe.Invoke<T>(inputs).ToArray();
                }
                finally
                {
                    pipe.InvocationStateChanged -= InvokerStateChanged;
                }
            }
        }

        private static void InvokerStateChanged(object sender, PSInvocationStateChangedEventArgs args)
        {
            if (args.InvocationStateInfo.State == PSInvocationState.Failed)
            {
                ExceptionDispatchInfo.Capture(args.InvocationStateInfo.Reason).Throw();
            }
        }
    }
}
