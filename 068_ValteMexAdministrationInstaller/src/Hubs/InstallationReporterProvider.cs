/*
 * Supplies installation reporters by passing the injected reporters, options, upgrade info
 * provider and logger factory unchanged to the generic ReporterProvider base, which builds the
 * list.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.DataProviders;

namespace ValteMex.Administration.Installer.Hubs
{
	public class InstallationReporterProvider : ReporterProvider<IInstallationReporter>, IInstallationReporterProvider
	{
		public InstallationReporterProvider(IEnumerable<IInstallationReporter> reporters, IOptions options,
			ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider, Func<Type, ILogger> loggerFactory
		) : base(reporters, options, centralizedUpgradeInfoProvider, loggerFactory)
		{
		}

		/// <summary>
		/// Hides the inherited method with new and returns the base result unchanged for
		/// IInstallationReporterProvider.
		/// </summary>
		public new IEnumerable<IInstallationReporter> GetReporters()
		{
			return base.GetReporters();
		}
	}
}
