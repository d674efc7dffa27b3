using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.Installer.Utils
{
    /// <summary>
    /// Sends the offline content file in full only for offline bundle installs; otherwise only an
    /// empty placeholder under the same name.
    /// </summary>
    public class OfflineContentStreamReportProvider : TextFileStreamReportProvider
    {
        private readonly string offlineContentFileName;
        private readonly IOfflineBundleDetector offlineBundleDetector;

        public OfflineContentStreamReportProvider(IFileStreamFactory fileStreamFactory,
                                                  IMemoryStreamFactory memoryStreamFactory,
                                                  Func<Type, ILogger> loggerFactory,
                                                  string offlineContentFileName,
                                                  IFile file,
                                                  IOfflineBundleDetector offlineBundleDetector) 
            : base(fileStreamFactory, memoryStreamFactory, loggerFactory, offlineContentFileName, file)
        {
            Require.NotNull(offlineBundleDetector, "offlineBundleDetector");
            // The name is checked after the base constructor has already received it, so a null
            // can reach the base first.
            Require.NotNull(offlineContentFileName, "offlineContentFileName");

            this.offlineContentFileName = offlineContentFileName;
            this.offlineBundleDetector = offlineBundleDetector;
        }

        public override ZipInfo GetZipInfo()
        {
            if (offlineBundleDetector.IsOfflineBundle())
            {
                // For offline installation send zip with running diags.
                // Contains file just with results from running diag as there is no connection to our server.
                return base.GetZipInfo();
            }

            // For normal installation return zip archive only with empty file to not send all diagnostics data.
            return new ZipInfo(offlineContentFileName, new byte[0]);
        }
    }
}
