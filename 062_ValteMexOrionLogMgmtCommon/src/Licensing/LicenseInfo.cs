/*
 * Holds the licensing constants that ModuleLicenseProvider passes to the feature manager when it
 * requests the module license: application name, build version and time, license version and node
 * element type.
 */
using System;
using ValteMex.Orion.LogMgmt.Contract.Model;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    public static class LicenseInfo
    {
        public static readonly string ApplicationName = "LM";
        public static readonly Version Version = BuildInfo.Version;
        public static readonly DateTime BuildTime = BuildInfo.BuildTime;
        public static readonly int LicenseVersion = 1;
        public static readonly string OlmNodesElementType = "Core.FeatureManager.MaxElementCount.OLM.OLMNodes";
        public static readonly string LicenseSpecification;
    }
}
