/*
 * Names of WCF binding configurations held as string constants; being const, their values are
 * compiled into calling assemblies, so changing one needs those callers rebuilt.
 */
namespace ValteMex.Orion.Core.Common.Enums
{
    public static class WCFBindings
    {
        public const string Core_NetTcp = "Core.NetTcpBinding";

        /// <summary>
        /// binding to orion business layer
        /// </summary>
        public const string Core_WindowsClientOverTcp = "Core.WindowsClientOverTcp.ToOrionBusinessLayer.Cert";

        public const string Core_NetTcpStreamed = "Core.NetTcpStreamedBinding.Cert";
    }
}
