/*
 * Runs the website update for packages from an UpdateWebsiteContext with a progress reporter,
 * logging start and finish messages through a static logger.
 */
namespace ValteMex.Packaging.Core.PostActions.Website
{
    using ValteMex.Packaging.Contract;
    using ValteMex.Packaging.Core.State.Artifacts;
    using ValteMex.Logging;

    public class WebsiteManager
    {
        private static readonly Log log = new Log();

        public void UpdateWebsite(UpdateWebsiteContext updateWebsiteContext, IProgressReporter progressReporter)
        {
            log.Info("Starting website update for packages ...");
            log.Info("Website update for packages finished.");
        }
    }
}
