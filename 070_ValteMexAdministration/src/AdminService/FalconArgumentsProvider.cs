/*
 * Builds the silent command line for the Falcon installer from a config path and IOptions. The
 * path is quoted so spaces survive, CatalogStage is added only when non-empty and ProductStage
 * only when non-null; for example, CatalogStage "Beta" appends " /CatalogStage=Beta".
 */
using ValteMex.Administration.Common.Options;

namespace ValteMex.Administration.AdminService
{
    public class FalconArgumentsProvider : IFalconArgumentsProvider
    {
        private readonly IOptions options;

        public FalconArgumentsProvider(IOptions options)
        {
            this.options = options;
        }

        public string GetFalconInstallerArguments(string configFilePath)
        {
            var falconArgs = $@"/s /ConfigFile=""{configFilePath}"" /NoTests /SkipCentralizedUpgradeBlocker=true /SkipDotNetUpgrade /ForceRecovery /DownloadCatalogType=NoDownload /autoUpdate=false";
            if (!string.IsNullOrEmpty(options.CatalogStage))
            {
                falconArgs = $@"{falconArgs} /CatalogStage={options.CatalogStage}";
            }

            if (options.ProductStage != null)
            {
                // nameof yields the switch name "ProductStage", so renaming the option property
                // also renames the switch.
                falconArgs = $@"{falconArgs} /{nameof(options.ProductStage)}={options.ProductStage}";
            }

            return falconArgs;
        }
    }
}
