/*
 * Supplies configuration progress reporters by passing the injected reporters, options, upgrade
 * info provider and logger factory straight to the generic ReporterProvider base, whose
 * GetReporters produces the list.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.DataProviders;

namespace ValteMex.Administration.Installer.Hubs
{
	public class ConfigurationReporterProvider: ReporterProvider<IConfigurationProgressReporter>, IConfigurationReporterProvider
	{
		public ConfigurationReporterProvider(IEnumerable<IConfigurationProgressReporter> reporters,
			IOptions options, ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider,
			Func<Type, ILogger> loggerFactory
		) : base(reporters, options, centralizedUpgradeInfoProvider, loggerFactory)
		{
		}

		/// <summary>
		/// Hides the inherited method with new and returns the base result unchanged through the
		/// IConfigurationReporterProvider member.
		/// </summary>
		public new IEnumerable<IConfigurationProgressReporter> GetReporters()
		{
			return base.GetReporters();
		}
	}
}
