/*
 * Reads and writes the CBQoS integer settings, using a fixed table of six known keys and their
 * defaults. Single-key reads and writes go through the settings DAL, and reads pass the table's
 * default along. The bulk read runs one SQL query over the Settings rows whose ID matches
 * 'CBQoS_%', then adds the default for any known key that is missing from the result. The
 * single-key methods reject keys outside the table, but the bulk read keeps every row the query
 * returns.
 */
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.FluentSqlClientProxy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Netflow.Common.CBQoS
{
    public class CBQoSGlobalSettingsDAL : ICBQoSGlobalSettingsDAL
    {
        /// <summary>
        /// GetSetting and SetSetting accept only these keys. For reads, each value is passed to
        /// GetCurrentInt as the fallback.
        /// </summary>
        internal static readonly Dictionary<string, int> DefaultSettingValues = new Dictionary<string, int>
        {
            { CBQoSSettingIds.CBQoSDataRetain, 30 },
            { CBQoSSettingIds.CBQoSEnabled, 1 },
            { CBQoSSettingIds.CBQoSPollingInterval, 300 },
            { CBQoSSettingIds.CBQoSMaxStatisticsIntervalDuration, 3600 },
            { CBQoSSettingIds.CBQoSClassUtilizationHideAutomaticRate, 1 },
            { CBQoSSettingIds.CBQoSPolicyDetailsRateLayout, 0 }
        };

        /// <summary>
        /// NOLOCK reads without shared locks. Column 0 is read as a string and column 1 as a float.
        /// </summary>
        private const string QuerySelectAll =
            "SELECT "
            + "[SettingID], "
            + "[CurrentValue] "
            + "FROM [dbo].[Settings] WITH(NOLOCK) "
            + "WHERE [SettingID] LIKE 'CBQoS_%'";

        private readonly ISettingsDAL settingsDAL;

        private readonly IFluentSqlClientProxyFactory sqlClientFactory;

        /// <summary>
        /// Wires in the concrete settings DAL and SQL client factory. The internal constructor
        /// below lets other implementations be supplied, and it rejects null for either one.
        /// </summary>
        public CBQoSGlobalSettingsDAL()
            : this(new SettingsDAL(), new FluentSqlClientProxyFactory())
        {
        }

        internal CBQoSGlobalSettingsDAL(ISettingsDAL settingsDAL, IFluentSqlClientProxyFactory sqlClientFactory)
        {
            this.settingsDAL = settingsDAL ?? throw new ArgumentNullException("settingsDAL");
            this.sqlClientFactory = sqlClientFactory ?? throw new ArgumentNullException("sqlClientFactory");
        }

        public int? GetSetting(string key)
        {
            // Null and empty keys are both reported as ArgumentNullException.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
            if (!DefaultSettingValues.ContainsKey(key))
            {
                throw new ArgumentException("Invalid key value (" + key + ")", "key");
            }

            // The result is always non-null here, even though the return type allows null.
            return new int?(settingsDAL.GetCurrentInt(key, DefaultSettingValues[key]));
        }

        public Dictionary<string, int?> GetSettings()
        {
            Dictionary<string, int?> dictionary;

            // The client is disposed only after ToDictionary has read every row.
            using (var sqlClient = sqlClientFactory.Create())
            {
                dictionary = sqlClient
                    .PrepareTextCommand(QuerySelectAll)
                    .ExecuteReader(
                        dataReader => new KeyValuePair<string, int?>(
                            dataReader.GetValue<string>(0),
                            (int)dataReader.GetValue<float>(1)))
                    .ToDictionary(m => m.Key, m => m.Value);
            }

            // Stored values win and defaults only fill gaps. For example, if only CBQoS_Enabled is
            // stored as 0, the result holds Enabled=0, the other five defaults and any other
            // matching rows.
            foreach (var kvPair in DefaultSettingValues)
            {
                if (!dictionary.ContainsKey(kvPair.Key))
                {
                    dictionary.Add(kvPair.Key, kvPair.Value);
                }
            }

            return dictionary;
        }

        public void SetSetting(string key, int? value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
            if (!DefaultSettingValues.ContainsKey(key))
            {
                throw new ArgumentException("Invalid key value (" + key + ")", "key");
            }
            // The type allows null because the interface's TValue is int?, but a null value is
            // rejected here.
            if (!value.HasValue)
            {
                throw new ArgumentNullException("value");
            }

            settingsDAL.Set(key, value.Value);
        }
    }
}
