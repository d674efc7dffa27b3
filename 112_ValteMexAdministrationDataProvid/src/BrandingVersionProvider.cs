using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// The branding of the running installer, as its options resolve it from the installer's file
    /// name; InstallationManager stores it as the installed branding.
    /// </summary>
    public class BrandingVersionProvider : IBrandingVersionProvider
    {
        private readonly IOptions options;

        public BrandingVersionProvider(IOptions options)
        {
            Require.NotNull(options, nameof(options));

            this.options = options;
        }

        public string GetBrandingVersion()
        {
            return options.BrandingVersion;
        }
    }
}
