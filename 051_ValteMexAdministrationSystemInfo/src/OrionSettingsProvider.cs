/*
 * Reads administration settings from the Orion.Setting table over a SWIS connection and converts
 * each one to a typed value, falling back to a hard-coded default. Each public getter passes one
 * fixed query, a converter and a default to GetSettingsValue. GetSettingsValue opens a new
 * connection for every call through GetSwisFactory and takes the Value column of the first row. It
 * returns the default when no row comes back or when the query or the conversion throws. Nothing
 * is cached, so every getter call queries again.
 */
using System;
using System.Linq;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class OrionSettingsProvider : IOrionSettingsProvider
    {
        private readonly ILogger logger;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        
        /// <summary>
        /// Each query selects the Value column of one named setting; GetSettingsValue uses only the
        /// first row returned.
        /// </summary>
        private const string PcCheckTimeUtcQuery = "SELECT Value FROM Orion.Setting where name = 'ValteMex.Orion.Core.Common.Settings.ValteMexAdministrationSettings.ProductCatalogCheckTimeUtc'";
        private const string AllowSwaAutoUpdateQuery = "SELECT Value FROM Orion.Setting where name = 'ValteMex.Orion.Core.Common.Settings.ValteMexAdministrationSettings.AllowSwaAutoUpdate'";
        private const string SwaAutoUpdateCheckTimeQuery = "SELECT Value FROM Orion.Setting where name = 'ValteMex.Orion.Core.Common.Settings.ValteMexAdministrationSettings.SwaAutoUpdateCheckTime'";
        private const string AllowTempCleanQuery = "SELECT Value FROM Orion.Setting where name = 'ValteMex.Orion.Core.Common.Settings.ValteMexAdministrationSettings.AllowTempClean'";
        private const string TempCleanTimeUtcQuery = "SELECT Value FROM Orion.Setting where name = 'ValteMex.Orion.Core.Common.Settings.ValteMexAdministrationSettings.TempCleanTimeUtc'";
        private const string SimultaneousDownloadsLimitQuery = "SELECT Value FROM Orion.Setting where name = 'ValteMex.Orion.Core.Common.Settings.ValteMexAdministrationSettings.SimultaneousDownloadsLimit'";

        public OrionSettingsProvider(Func<Type, ILogger> loggerFactory, IMainPollerHostNameProvider mainPollerHostNameProvider)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));

            // The logger is created for the runtime type, so a subclass logs under its own type.
            this.logger = loggerFactory(GetType());
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
        }

        /// <summary>
        /// The stored value is parsed as a date-time and only its time of day is kept, so a value
        /// that parses to 03:30 on any date gives 03:30:00. The 03:00:00 default applies when there
        /// is no row or parsing fails.
        /// </summary>
        public TimeSpan GetProductCatalogCheckTimeUtc() => GetSettingsValue(PcCheckTimeUtcQuery, x => Convert.ToDateTime(x).TimeOfDay,
            TimeSpan.Parse("03:00:00"));

        public TimeSpan GetSwaAutoUpdateCheckTime() => GetSettingsValue(SwaAutoUpdateCheckTimeQuery, x => Convert.ToDateTime(x).TimeOfDay,
            TimeSpan.Parse("02:45:00"));
        
        public bool GetAllowSwaAutoUpdate() => GetSettingsValue(AllowSwaAutoUpdateQuery, Convert.ToBoolean, false);

        /// <summary>
        /// The defaults differ: temp cleanup is on (true) when unset or unreadable, while SWA auto
        /// update above is off (false).
        /// </summary>
        public bool GetAllowTempClean() => GetSettingsValue(AllowTempCleanQuery, Convert.ToBoolean, true);

        public TimeSpan GetTempCleanTimeUtc() => GetSettingsValue(TempCleanTimeUtcQuery, x => Convert.ToDateTime(x).TimeOfDay,
            TimeSpan.Parse("03:15:00"));

        /// <summary>
        /// A non-numeric value makes Convert.ToInt32 throw, and GetSettingsValue turns that into
        /// the default of 5.
        /// </summary>
        public int GetSimultaneousDownloadsLimit() => GetSettingsValue(SimultaneousDownloadsLimitQuery, Convert.ToInt32, 5);
        
        /// <summary>
        /// The catch also covers exceptions thrown by convertValue, so callers never get an
        /// exception from a getter. Failures are logged as warnings together with the default that
        /// was used.
        /// </summary>
        private T GetSettingsValue<T>(string query, Func<object, T> convertValue, T defaultValue)
        {
            try
            {
                using (var swisFactory = GetSwisFactory())
                using (var swis = swisFactory.CreateSwisConnection())
                {
                    // FirstOrDefault gives null when the query returns no rows, and only a
                    // non-null value reaches the converter. A DBNull cell is not null, so it is
                    // passed to the converter, and if that throws the catch returns the default.
                    object objValue = swis.Query(query).Rows.Cast<System.Data.DataRow>()
                    .Select(row =>
                    {
                        return row["Value"];

                    }).FirstOrDefault();
                    logger.Debug($"Orion.Setting value for query [{query}] is:'{objValue}'");
                    return objValue == null ? defaultValue : convertValue(objValue);
                }
            }
            catch (Exception ex)
            {
                logger.Warn($"Unable to get Orion.Setting value for query {query}. Using default value: {defaultValue}.", ex);
                return defaultValue;
            }
        }

        /// <summary>
        /// The connection targets the main poller host when the provider reports a non-empty name;
        /// otherwise the factory's parameterless constructor is used.
        /// </summary>
        private SwisConnectionProxyFactory GetSwisFactory()
        {
            var hostname = mainPollerHostNameProvider.GetMainPollerHostName();
            if (string.IsNullOrEmpty(hostname))
            {
                return new SwisConnectionProxyFactory();
            }
            return new SwisConnectionProxyFactory(hostname);
        }
    }
}
