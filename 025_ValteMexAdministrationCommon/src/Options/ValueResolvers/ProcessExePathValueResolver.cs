/*
 * Returns the installer executable path regardless of the option name, preferring a non-empty
 * OFFLINEEXE, then INSTALLEREXE, then an empty string. For example, an empty OFFLINEEXE with
 * INSTALLEREXE set to a.exe gives a.exe.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class ProcessExePathValueResolver : ValueResolverBase<string>
    {
        protected override string GetValue(string optionName, IDictionary<string, string> options)
        {
            options.TryGetValue("OFFLINEEXE", out var offlineExe);
            options.TryGetValue("INSTALLEREXE", out var installerExe);

            return !string.IsNullOrEmpty(offlineExe) ? offlineExe : installerExe ?? string.Empty;
        }
    }
}
