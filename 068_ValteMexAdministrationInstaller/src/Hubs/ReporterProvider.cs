/*
 * Chooses which of the injected reporters are active. It keeps only those whose PublishDestination
 * is in the current destination set. That set holds Console in silent mode or Ui otherwise, plus
 * CentralizedUpgrade while a centralized upgrade session is active. It is computed on first use,
 * logged once and cached for the provider's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.Installer.Hubs
{
    public class ReporterProvider<T> : IReporterProvider<T> where T : IReporter
    {
        private readonly IEnumerable<T> reporters;
        private readonly IOptions options;
        private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider;
        private readonly ILogger logger;
        /// <summary>
        /// Null until Destinations is first read; after that it never changes, even if silent mode
        /// or the session state does.
        /// </summary>
        private PublishDestination[] destinations;
        public ReporterProvider(IEnumerable<T> reporters, IOptions options, ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(options, "options");
            Require.NotNull(centralizedUpgradeInfoProvider, "centralizedUpgradeInfoProvider");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(reporters, "reporters");
            this.reporters = reporters;
            this.options = options;
            this.centralizedUpgradeInfoProvider = centralizedUpgradeInfoProvider;
            logger = loggerFactory(GetType());
        }
        /// <summary>
        /// The Where is deferred, so the filtering, and on first use the destination computation,
        /// runs when the caller enumerates the result.
        /// </summary>
        public IEnumerable<T> GetReporters()
        {
            return reporters.Where(r => Destinations.Contains(r.PublishDestination));
        }
        /// <summary>
        /// Gives exactly one of Console or Ui, plus an optional CentralizedUpgrade. For example,
        /// silent mode with an active session yields Console and CentralizedUpgrade.
        /// </summary>
        private IEnumerable<PublishDestination> GetCurrentPublishDestinations()
        {
            if (options.IsSilentMode)
                yield return PublishDestination.Console;
            else
               yield return PublishDestination.Ui;

            if (centralizedUpgradeInfoProvider.IsSessionActive)
                yield return PublishDestination.CentralizedUpgrade;
        }
        private PublishDestination[] Destinations
        {
            get
            {
                if (destinations == null)
                {
                    destinations = GetCurrentPublishDestinations().ToArray();
                    logger.Info($"Current publish destinations: {String.Join(" ,", destinations.Select(d => d.GetName()))}");
                }
                return destinations;
            }
        }        
    }
}
