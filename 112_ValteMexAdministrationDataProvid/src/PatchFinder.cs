/*
 * Checks whether a Windows hotfix is installed by running "wmic qfe get Hotfixid" through the
 * process provider and searching its standard output for the given id.
 */
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.DataProviders
{
    public class PatchFinder : IPatchFinder
    {
        private readonly IProcessProvider processProvider;

        public PatchFinder(IProcessProvider processProvider)
        {
            Require.NotNull(processProvider, nameof(processProvider));
            this.processProvider = processProvider;
        }

        public bool IsPatchInstalled(string patchId)
        {
            Require.NotEmpty(patchId);

            var startInfo = processProvider.GetProcessStartInfoForCmdCommand("wmic qfe get Hotfixid");
            var output = processProvider.GetProcessStdOutput(startInfo);

            // The match is a case-insensitive substring test over the whole output, so "kb501"
            // also matches output holding "KB5012345".
            return output.ToLowerInvariant().Contains(patchId.ToLowerInvariant());
        }
    }
}
