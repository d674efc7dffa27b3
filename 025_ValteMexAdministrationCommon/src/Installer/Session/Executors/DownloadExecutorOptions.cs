/*
 * Adapts general options into download executor settings. It passes the force-download flag
 * straight through and supplies a progress reporting interval with a fallback.
 */
using System;

namespace ValteMex.Administration.Common.Installer.Session.Executors
{
    public class DownloadExecutorOptions : IDownloadExecutorOptions
    {
        private readonly Options.IOptions options;

        private readonly int defaultFrequency = (int)TimeSpan.FromSeconds(2).TotalMilliseconds;

        public DownloadExecutorOptions(Options.IOptions options)
        {
            this.options = options;
        }

        public bool ForceDownload => options.ForceDownloadInstallers;

        /// <summary>
        /// Zero or negative configured values fall back to 2000 ms. For example, 500 stays 500 and
        /// 0 becomes 2000.
        /// </summary>
        public int DownloadingReportFrequencyInMilliseconds => options.DownloadProgressReportingFrequencyInMilliseconds <= 0
            ? defaultFrequency
            : options.DownloadProgressReportingFrequencyInMilliseconds;
    }
}
