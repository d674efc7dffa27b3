namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Orion.Core.Common.Swis;
	using global::ValteMex.Common.Threading;
	using global::ValteMex.Logging;

	public class ModuleHelper : IModuleHelper
	{
        private static readonly Log Log = new Log();

        private readonly ISwisConnectionProxyCreator swisCreator;
		/// <summary>
		/// Holds the first successful module query so later callers skip the round trip to the
		/// information service.
		/// </summary>
		private readonly LazyWithoutExceptionCache<IEnumerable<string>> installedModules;

		public ModuleHelper(ISwisConnectionProxyCreator swisCreator)
        {
            this.swisCreator = swisCreator ?? throw new ArgumentNullException(nameof(swisCreator));
			// The list is logged once, when the cache is filled, not on every lazy read.
			this.installedModules = new LazyWithoutExceptionCache<IEnumerable<string>>(() =>
				{
					var modules = this.GetInstalledModules();
					Log.Debug($"Found installed modules: {string.Join(", ", modules)}");
					return modules;
				});
		}

		/// <summary>
		/// Runs the query on every call and bypasses the cache.
		/// </summary>
		public IEnumerable<string> GetInstalledModules()
		{
			using (var swis = this.swisCreator.CreateSwisConnection())
			{
				var dt = swis.Query("SELECT Name FROM Orion.InstalledModule WHERE IsExpired = false");
                // The query runs inside the using and the result is a DataTable, so reading rows
                // later does not need the closed connection.
                return dt.Rows.Cast<DataRow>().Select(r => r.Field<string>("Name"));
			}
		}

		/// <summary>
		/// Returns a collection of installed module names.
		/// Module names are loaded from the Orion database on the first call to this method and cached for later calls.
		/// </summary>
		public IEnumerable<string> GetInstalledModulesLazy()
		{
			return this.installedModules.Value;
		}
	}
}
