using System;

namespace ValteMex.Orion.ActiveDiagnostics.Core.AutoUpdate
{
    /// <summary>
    /// Contains information about available AD updates.
    /// </summary>
    public class UpdateCheckResult
    {
        /// <summary>
        /// Indicates whether any update is available.
        /// </summary>
        public bool IsUpdateAvailable { get; private set; }

        /// <summary>
        /// Gets download URL for new update installation file.
        /// </summary>
        public string DownloadUrl { get; private set; }

        /// <summary>
        /// Gets release notes related to new update.
        /// </summary>
        public string ReleaseNotes { get; private set; }

        /// <summary>
        /// Creates negative check result.
        /// </summary>
        internal static UpdateCheckResult NoUpdate()
        {
            // DownloadUrl and ReleaseNotes stay null in a negative result.
            return new UpdateCheckResult { IsUpdateAvailable = false};
        }

        /// <summary>
        /// Creates positive check result.
        /// </summary>
        /// <param name="downloadUrl">URL for new update installation file download.</param>
        /// <param name="releaseNotes">Release notes for new update.</param>
        internal static UpdateCheckResult UpdateAvailable(string downloadUrl, string releaseNotes)
        {
            // A positive result always carries a download URL; release notes may still be null.
            if (downloadUrl == null)
            {
                throw new ArgumentNullException("downloadUrl");
            }

            return new UpdateCheckResult
            {
                IsUpdateAvailable = true,
                DownloadUrl = downloadUrl,
                ReleaseNotes = releaseNotes,
            };
        }
    }
}
