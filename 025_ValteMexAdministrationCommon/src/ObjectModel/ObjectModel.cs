/*
 * Plain data holders with public get/set properties and no logic; they carry update and product
 * listings, selection-state requests, per-engine environment details and messages with a retry
 * count.
 */
using ValteMex.Administration.Contract.ObjectModel;
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.Common.ObjectModel
{
    public class ApplicableUpdatesAndEvaluations
  {
        /// <summary>
        /// None of these sequences is initialized here, so each stays null until a caller assigns
        /// it; check before enumerating.
        /// </summary>
        public IEnumerable<ProductListItem> ProductsAvailableToInstall { get; set; }

        public IEnumerable<SuggestedApplicableUpdate> ProductUpdates { get; set; }

        public IEnumerable<SuggestedApplicableUpdate> ProductHotfixUpdates { get; set; }
  }

	public class CuSelectionStateRequest
	{
		public ProductToSelectRequest Product { get; set; }

		public UpdateMode UpdateMode { get; set; }

		/// <summary>
		/// Defaults to null rather than an empty array when not set.
		/// </summary>
		public string[] ProductsToPreselect { get; set; }

		public string CuHostName { get; set; }
	}

	public class EnvironmentalOverviewInfo
	{
		public int EngineID { get; set; }

		public string HostName { get; set; }

		public OrionServerType ServerType { get; set; }

		public string IpAddress { get; set; }

		public string OsVersion { get; set; }

		public string CPUInfo { get; set; }

		public string RAMInfo { get; set; }

		/// <summary>
		/// Declaring this constructor removes the implicit parameterless one, so every instance
		/// must be built with all seven values.
		/// </summary>
		public EnvironmentalOverviewInfo(int engineId, string hostName, OrionServerType serverType, string ipAddress, string osVersion, string cpuInfo, string ramInfo)
		{
			this.EngineID = engineId;
			this.HostName = hostName;
			this.ServerType = serverType;
			this.IpAddress = ipAddress;
			this.OsVersion = osVersion;
			this.CPUInfo = cpuInfo;
			this.RAMInfo = ramInfo;
		}
	}

    public class EvaluationLeadInfoMessage
    {
        public int Id { get; set; }
        public string Message { get; set; }
        public DateTimeOffset CreatedOn { get; set; }

        /// <summary>
        /// Nothing here changes this count; any incrementing is left to the code using the object.
        /// </summary>
        public int RetriesCount { get; set; }
    }
}
