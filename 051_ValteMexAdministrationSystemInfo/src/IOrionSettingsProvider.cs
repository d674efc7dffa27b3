/*
 * Declares readers for schedule times, the auto-update and temp-clean switches, and the
 * simultaneous download limit.
 */
using System;

namespace ValteMex.Administration.SystemInfoCollector
{
	public interface IOrionSettingsProvider
	{
		TimeSpan GetProductCatalogCheckTimeUtc();

		TimeSpan GetSwaAutoUpdateCheckTime();

		bool GetAllowSwaAutoUpdate();

		bool GetAllowTempClean();

		TimeSpan GetTempCleanTimeUtc();

		int GetSimultaneousDownloadsLimit();
	}
}
