/*
 * Runs one PowerShell command with optional named arguments and pipeline input, returning results
 * as T.
 */
using JetBrains.Annotations;

namespace ValteMex.ReleaseManagement.Model.Security
{
    using System.Collections;

    public interface IPowerShellService
    {
        T[] Invoke<T>(
            [NotNull] string command,
            [CanBeNull] IDictionary arguments,
            [CanBeNull] IEnumerable inputs = null);
    }
}
