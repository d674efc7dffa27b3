/*
 * Decides whether a module is usable by querying the installed-module entity through a SWIS proxy.
 * GetModuleInfo opens a proxy for each call, runs a parameterized query on the module name and
 * maps the first returned row into an OrionModuleInfo, or returns the not-installed placeholder
 * when there are no rows. IsModuleAvailable reduces that result to installed and not expired, and
 * IsIPAMAvailable applies it to one fixed name.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Netflow.Utils;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Netflow.Common
{
    public class OrionModulesInfoSwisProvider : IOrionModulesInfoProvider
    {
        private static readonly Log Log = new Log();

        private readonly ISWISProxyProvider swisProxyProvider;

        public OrionModulesInfoSwisProvider(ISWISProxyProvider swisProxyProvider)
        {
            // A missing proxy provider fails at construction rather than on the first query.
            this.swisProxyProvider = swisProxyProvider ?? throw new ArgumentNullException(nameof(swisProxyProvider));
        }

        public bool IsModuleAvailable(string shortModuleName)
        {
            var moduleInfo = GetModuleInfo(shortModuleName);
            // An installed but expired module counts as unavailable; an absent module yields false
            // through the placeholder, whose IsInstalled is false.
            return moduleInfo.IsInstalled && !moduleInfo.IsExpired;
        }

        public bool IsIPAMAvailable()
        {
            return IsModuleAvailable("IPAM");
        }

        private OrionModuleInfo GetModuleInfo(string shortModuleName)
        {
            if (shortModuleName == null)
            {
                // A null name throws before any proxy is opened.
                throw new ArgumentNullException("shortModuleName", "Short module name must be given.");
            }

            // The proxy is disposed after every lookup, so repeated availability checks each open
            // a new one.
            using (var proxy = this.swisProxyProvider.GetProxy())
            {
                var queryParams = new Dictionary<string, object>
                {
                    {"shortModuleName", shortModuleName}
                };
                // The name is bound as the @shortModuleName parameter from the dictionary rather
                // than concatenated into the query text.
                const string query = @"
SELECT Name, Version, IsEval, DaysRemaining, IsExpired, Expiration
FROM Orion.InstalledModule
WHERE Name = @shortModuleName
";

                var data = proxy.Query(query, queryParams);
                if (!data.HasData())
                {
                    return OrionModuleInfo.CreateNotInstalledInfo(shortModuleName);
                }

                // Only the first row is read; any further rows with the same name are ignored.
                var row = data.Rows[0];
                var orionModuleInfo = new OrionModuleInfo();

                orionModuleInfo.ShortName = Convert.ToString(row["Name"]);
                var version = Convert.ToString(row["Version"]);
                // System.Version throws when the text cannot be parsed, for example an empty
                // string from a null column or "abc", while "2023.2.1" parses.
                orionModuleInfo.Version = new System.Version(version);
                orionModuleInfo.IsEval = Convert.ToBoolean(row["IsEval"]);
                orionModuleInfo.DaysRemaining = Convert.ToInt32(row["DaysRemaining"]);
                orionModuleInfo.IsExpired = Convert.ToBoolean(row["IsExpired"]);
                orionModuleInfo.Expiration = Convert.ToDateTime(row["Expiration"]);
                // Set explicitly because a new OrionModuleInfo starts with IsInstalled false.
                orionModuleInfo.IsInstalled = true;

                Log.Debug($"Loaded Orion module information for module {shortModuleName}: {orionModuleInfo}");

                return orionModuleInfo;
            }
        }
    }
}
