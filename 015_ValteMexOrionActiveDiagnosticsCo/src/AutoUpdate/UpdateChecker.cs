/*
 * Asks an Updater whether an update exists and, if so, stores its URL and returns a positive
 * UpdateCheckResult with no release notes; otherwise returns a negative one.
 */
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Update;

namespace ValteMex.Orion.ActiveDiagnostics.Core.AutoUpdate
{
    public class UpdateChecker
    {
        private static readonly Log Log = new Log();

        public string UpdateFeedUrl { get; private set; }

        public UpdateCheckResult Execute()
        {
            using (Log.Block("Check AD updates"))
            {
                var updater = new Updater();
                if (!updater.IsUpdateAvailable())
                {
                    return UpdateCheckResult.NoUpdate();
                }

                // Only set on the positive path; a null URL makes UpdateAvailable throw.
                UpdateFeedUrl = updater.GetUpdateUri();

                Log.InfoFormat("Active Diagnostics update is available by URL: {0}.", UpdateFeedUrl);

                return UpdateCheckResult.UpdateAvailable(UpdateFeedUrl, null);
            }
        }
    }
}
