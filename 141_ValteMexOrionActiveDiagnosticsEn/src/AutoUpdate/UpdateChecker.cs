/*
 * Asks the update library's Updater whether a newer Active Diagnostics build exists and turns the
 * answer into an UpdateCheckResult. The check is logged as a block, and the download URL is logged
 * when an update is found.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.AutoUpdate
{
	using ValteMex.Logging;

	using Common = ValteMex.Orion.ActiveDiagnostics.Common;
	using Update = ValteMex.Orion.ActiveDiagnostics.Update;

	public class UpdateChecker
	{
		private static readonly Log Log = new Log();

		public string UpdateFeedUrl
		{
			get;
			private set;
		}

		public UpdateCheckResult Execute()
		{
			using (Log.Block("Check AD updates"))
			{
                var updater = new Update.Updater();

                if (!updater.IsUpdateAvailable())
                {
                    return UpdateCheckResult.NoUpdate();
                }

                // UpdateFeedUrl is set only when an update exists, so after a run that finds no
                // update it keeps any earlier value.
                UpdateFeedUrl = updater.GetUpdateUri();

				Log.InfoFormat("Active Diagnostics update is available by URL: {0}.", UpdateFeedUrl);

				return UpdateCheckResult.UpdateAvailable(UpdateFeedUrl, null);
			}
		}
	}

}
