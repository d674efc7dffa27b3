/*
 * Reports an offline bundle whenever the options carry a non-blank sub-installers path; a null,
 * empty or whitespace path means no offline bundle.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class OfflineBundleDetector : IOfflineBundleDetector
    {
        readonly IOptions options;

        public OfflineBundleDetector(IOptions options)
        {
            Require.NotNull(options, nameof(options));

            this.options = options;
        }

        public bool IsOfflineBundle()
        {
            return !string.IsNullOrWhiteSpace(options.SubInstallersPath);
        }
    }
}
