using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    /// <summary>
    /// Formats product version for display
    /// </summary>
    /// <remarks>
    /// DisplayVersion - the version you see on the install screen
    /// Version - MinorVersion.MajorVersion.[] for Falcon.
    /// <example>
    ///    DisplayVersion - 3.1.1 HF2
    ///    Version - 3.1.1.0
    /// </example>
    /// Changes to the format and underlying DTO means we need to change this formatting as well
    /// </remarks>
    public class DisplayVersionFormatter : IDisplayVersionFormatter
    {
        private readonly IOptions options;

        public DisplayVersionFormatter(IOptions options)
        {
            Require.NotNull(options, nameof(options));

            this.options = options;
        }

        /// <summary>
        /// Examples: "3.1.1 HF2" at stage RC with stage number 2 gives "3.1.1 RC 2"; a beta gives
        /// "3.1.1 BETA".
        /// </summary>
        public string GetDisplayVersion(ProductModel package)
        {
            Require.NotNull(package, nameof(package));
            
            // Without build numbers only the text before the first space is kept, so "3.1.1 HF2"
            // becomes "3.1.1"; a null DisplayVersion gives null.
            var productVersion = this.options.ShowBuildNumbers
                ? package.Version.ToString()
                : package.DisplayVersion?.Split(' ').First();
            
            var productBuildNumber = string.Empty;
            // An override above zero takes the place of the package's own stage number; a zero or
            // negative value on both leaves the number empty.
            if (this.options.ProductStageNumberOverride > 0)
            {
                productBuildNumber = $"{this.options.ProductStageNumberOverride}";
            }
            else if (package.StageNumber > 0)
            {
                productBuildNumber = $"{package.StageNumber}";
            }

            if (package.Stage == ProductStage.Rc)
            {
                // With no stage number this ends in "RC " with a trailing space.
                return $"{productVersion} RC {productBuildNumber}";
            }

            if (package.Stage == ProductStage.Beta)
            {
                return $"{productVersion} BETA";
            }

            return productVersion;
        }
    }
}
