/*
 * Builds the endpoint address strings under which subscriptions are stored, in the form
 * "{id}@{scope part}/{process part}", with the subscription type's template wrapped around it. The
 * scope part comes from a SWIS query that matches the current machine name against engine, website
 * or server rows. The process part comes from the process name and the current AppDomain. The
 * inner template is built once per scope on first use and cached on the instance, then filled with
 * the subscription id on every call. GetEndpointAddresses returns the address for each
 * subscription type in the template table, so callers can see every form one id can take.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;

using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.PubSub.Implementation
{
    public class EndpointAddressGenerator : IEndpointAddressGenerator
    {
        private readonly ISwisConnectionProxyCreator swisProxyCreator;
        /// <summary>
        /// Each cache holds a format template with a "{0}" slot for the id, and empty means not
        /// built yet. A lookup that throws leaves the cache empty, so the next call tries again.
        /// </summary>
        private string addressEngineScopeCache;
        private string addressServerScopeCache;

        private static readonly Dictionary<Type, string> ExtensionsDictionary = new Dictionary<Type, string>
        {
            { typeof(WcfSubscription), "active://{0}" },
            { typeof(MessageBusSubscription), "{0}" }
        };

        public EndpointAddressGenerator(ISwisConnectionProxyCreator swisProxyCreator)
        {
            if (swisProxyCreator == null)
            {
                throw new ArgumentNullException("swisProxyCreator");
            }
            this.swisProxyCreator = swisProxyCreator;
        }

        public string GetEndpointAddress(SubscriptionId subscriptionId, Type subscriptionType)
        {
            string resultAddress;
            // Any scope other than Engine or Server throws InvalidOperationException with no
            // message.
            switch (subscriptionId.Scope)
            {
                case Scope.Engine:
                    if (string.IsNullOrEmpty(addressEngineScopeCache))
                    {
                        var advancedEndpointAddressPart = GetAdvancedEndpointAddressPart();
                        var scopeEndpointAddressPart = GetScopeEndpointAddressPart(Scope.Engine);
                        // Example: scope part "Engine_3" and process part "Host_Host.exe" give the
                        // cached template "{0}@Engine_3/Host_Host.exe".
                        addressEngineScopeCache = "{0}@" + scopeEndpointAddressPart + "/" + advancedEndpointAddressPart;
                    }
                    resultAddress = string.Format(addressEngineScopeCache, subscriptionId);
                    break;

                case Scope.Server:
                    if (string.IsNullOrEmpty(addressServerScopeCache))
                    {
                        var advancedEndpointAddressPart = GetAdvancedEndpointAddressPart();
                        var scopeEndpointAddressPart = GetScopeEndpointAddressPart(Scope.Server);
                        addressServerScopeCache = "{0}@" + scopeEndpointAddressPart + "/" + advancedEndpointAddressPart;
                    }
                    resultAddress = string.Format(addressServerScopeCache, subscriptionId);
                    break;

                default:
                    throw new InvalidOperationException();
            }

            // A type that has no entry in the table gets the bare scoped address.
            if (!ExtensionsDictionary.ContainsKey(subscriptionType))
            {
                return resultAddress;
            }

            return string.Format(ExtensionsDictionary[subscriptionType], resultAddress);
        }

        public List<string> GetEndpointAddresses(SubscriptionId subscriptionId)
        {
            // Yields one address per table entry, two at present. Each one goes through the same
            // scope cache, so the SWIS lookup runs at most once per scope.
            return ExtensionsDictionary.Select(f => GetEndpointAddress(subscriptionId, f.Key)).ToList();
        }

        /// <summary>
        /// Virtual; both the SWIS host-name lookup and the "doesn't host" error message use this
        /// value.
        /// </summary>
        protected virtual string GetCurrentMachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// For Engine scope an engine row is tried first and a website row second. For Server scope
        /// only the server row counts. An ID of 0 means no match, and when nothing matches the
        /// method throws.
        /// </summary>
        private string GetScopeEndpointAddressPart(Scope scope)
        {
            switch (scope)
            {
                case Scope.Engine:

                    int engineID = GetScopeID("Orion.Engines", "EngineID", "ServerName");
                    if (engineID != 0)
                    {
                        return string.Format("Engine_{0}", engineID);
                    }

                    int websiteID = GetScopeID("Orion.Websites", "WebsiteID", "ServerName");
                    if (websiteID != 0)
                    {
                        return string.Format("Website_{0}", websiteID);
                    }
                    break;

                case Scope.Server:
                    int orionServerID = GetScopeID("Orion.OrionServers", "OrionServerID", "HostName");
                    if (orionServerID != 0)
                    {
                        return string.Format("Server_{0}", orionServerID);
                    }
                    break;
            }
            // Reached only when every lookup for the scope returned 0.
            throw new InvalidOperationException(string.Format("Machine '{0}' doesn't host any {1}.", GetCurrentMachineName(), scope));
        }

        /// <summary>
        /// Result is the process name plus "_", followed by either the trimmed ".appId" text or the
        /// AppDomain's friendly name.
        /// </summary>
        private string GetAdvancedEndpointAddressPart()
        {
            StringBuilder addressBuilder = new StringBuilder();

            using (Process currentProcess = Process.GetCurrentProcess())
            {
                addressBuilder.Append(currentProcess.ProcessName + "_");
            }

            AppDomain appDomain = AppDomain.CurrentDomain;

            string aspnetId = null;
            // This is the same AppDomain data that OrionEndpointEnvironmentConfig checks to decide
            // whether the host is IIS.
            object dotAppDomain = appDomain.GetData(".appDomain");
            if (dotAppDomain != null)
            {
                object dotAppId = appDomain.GetData(".appId");
                // The trailing "_" keeps this string from being blank even when ".appId" is null.
                // Trim strips only leading and trailing slashes, so "/app/1_" becomes "app/1_".
                aspnetId = string.Format("{0}_", dotAppId);
            }

            addressBuilder.Append(
                !string.IsNullOrWhiteSpace(aspnetId)
                ? aspnetId.Trim('/', '\\')
                : appDomain.FriendlyName);

            return addressBuilder.ToString();
        }

        /// <summary>
        /// Opens a connection for each call and reads the named int column of the first row whose
        /// condition column equals the machine name. The machine name is bound as a parameter,
        /// while the entity and column names are concatenated into the query. It returns 0 when no
        /// row matches, which is why callers treat 0 as "not hosted".
        /// </summary>
        private int GetScopeID(string swisEntity, string column, string condition)
        {
            int scopeId = 0;

            using (var swisConnection = swisProxyCreator.CreateSwisConnection())
            {
                string query = "SELECT " + column + " FROM " + swisEntity + " WHERE " + condition + " = @hostName";
                var parameters = new Dictionary<string, object> { { "hostName", GetCurrentMachineName() } };
                DataTable resultTable = swisConnection.Query(query, parameters);

                if (resultTable.Rows.Count > 0)
                    scopeId = resultTable.Rows[0].Field<int>(column);
            }

            return scopeId;
        }
    }
}
