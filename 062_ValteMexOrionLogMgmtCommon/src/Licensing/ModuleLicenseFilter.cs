/*
 * Registers, through a MEF export, the license filter for the LM module, naming five other modules
 * as related to it.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Common.Interfaces;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    [Export(typeof (IModuleLicenseFilter))]
    public class ModuleLicenseFilter : IModuleLicenseFilter
    {
        public string Module { get; } = "LM";

        public IEnumerable<string> RelatedModules { get; } = (IEnumerable<string>) new string[5]
        {
            "SAM",
            "NPM",
            "VM",
            "NCM",
            "UDT"
        };
    }
}
