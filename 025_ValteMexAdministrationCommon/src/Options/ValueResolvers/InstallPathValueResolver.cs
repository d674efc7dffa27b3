/*
 * Resolves the installation folder, returning the supplied value unless it is missing or
 * whitespace; in that case it builds a ValteMex\Orion folder under Program Files.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class InstallPathValueResolver : ValueResolverBase<string>
    {
        protected override string GetValue(string optionName, IDictionary<string, string> options)
        {
            options.TryGetValue(optionName, out var result);
            if (!String.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return GetDefaultInstallPath();
        }

        private static string GetDefaultInstallPath()
        {
            var programFilesPath = Environment.GetEnvironmentVariable("ProgramW6432");
            // On a 64-bit system, ProgramW6432 names the native Program Files folder, so
            // C:\Program Files gives C:\Program Files\ValteMex\Orion. Otherwise the x86 Program
            // Files folder is used.
            var searchPath = Environment.Is64BitOperatingSystem && !string.IsNullOrEmpty(programFilesPath)
                ? programFilesPath
                : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

            return Path.Combine(searchPath, "ValteMex\\Orion");
        }
    }
}
