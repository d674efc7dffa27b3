/*
 * Supplies a screenshot as one report entry: each GetZipInfo call takes a new screenshot as bytes
 * and pairs it with the configured name.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Installer.Services;
    using ValteMex.Administration.Utils;
    using ValteMex.Administration.Utils.Extensions;

    public class ScreenShotStreamReportProvider : IStreamReportProvider
    {
        private readonly IScreenShotHandler screenShotHandler;
        private readonly string screenShotName;

        public ScreenShotStreamReportProvider(IScreenShotHandler screenShotHandler, string screenShotName)
        {
            Require.NotNull(screenShotHandler, nameof(screenShotHandler));
            // The name must be non-empty because it labels the bytes in every returned ZipInfo.
            Require.NotEmpty(screenShotName, nameof(screenShotName));

            this.screenShotHandler = screenShotHandler;
            this.screenShotName = screenShotName;
        }

        public ZipInfo GetZipInfo()
        {
            // Captured when the report is built, not when the provider is constructed.
            var streamResult = this.screenShotHandler.ScreenShotToBytes();
            return new ZipInfo(this.screenShotName, streamResult);
        }
    }
}
