/*
 * Plain data holder pairing a module name with its System.Version.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public class ModuleInfo
    {
        public string ModuleName { get; set; }
        public Version Version { get; set; }
    }
}
