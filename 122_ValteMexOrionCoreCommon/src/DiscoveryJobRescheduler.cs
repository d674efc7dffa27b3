/*
 * Sends the given discovery profile IDs to the engines that own them, with one business-layer call
 * per engine. When an engine's call fails, the error is logged instead of thrown, so the remaining
 * engines are still updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Proxy.BusinessLayer;

namespace ValteMex.Orion.Core.Common
{
	public class DiscoveryJobRescheduler
	{
		private static readonly Log Log = new Log();

		static private void BusinessLayerExceptionHandler(Exception ex)
		{
			Log.Error(ex);
		}

		public void RescheduleJobsForProfiles(List<int> profiles)
		{
			if ((profiles == null) || (profiles.Count == 0))
			{
				Log.Info("Nothing to reschedule.");
				return;
			}

			var dal = new DiscoveryProfilesDAL();

			// Profiles [1,2,3] mapped to engines 5, 5 and 7 give the groups 5→[1,2] and 7→[3].
			// Requested IDs that have no engine row are dropped without any message.
			var profilesPerEngine = dal.GetEngineForProfiles()
				.Where(item => profiles.Contains(item.ProfileID))
				.ToList()
				.GroupBy(item => item.EngineID);

			foreach (var engineProfiles in profilesPerEngine)
			{
				try
				{
					var engineId = engineProfiles.Key;
					var discoveryIds = engineProfiles.Select(item => item.ProfileID).ToList();

					using (var bl = CoreBusinessLayerProxyCreatorFactory.GetCreator().Create(BusinessLayerExceptionHandler, engineId))
					{
						bl.UpdateSelectedDiscoveryJobs(discoveryIds);
					}
				}
				catch (Exception ex)
				{
					Log.Error("Error during updating profiles for EngineID = " + engineProfiles.Key, ex);
				}
			}
		}
	}
}
