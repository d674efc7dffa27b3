/*
 * Saves and deletes installation recovery data: CreateData asks the collector for a snapshot and
 * hands it to the persistence provider, and RemoveData removes the stored InstallerRecoveryData.
 * Both methods catch every exception and only log it, so a failure in collecting, saving or
 * removing never reaches the caller, who cannot tell from the call whether it succeeded.
 */
using System;

using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.Recovery
{
    public class InstallationRecoveryDataWriter: IInstallationRecoveryDataWriter
	{
		private readonly IPersistenceProvider persistenceProvider;
		private readonly IInstallationRecoveryDataCollector dataCollector;
		private readonly ILogger log;

		public InstallationRecoveryDataWriter(
			IPersistenceProvider persistenceProvider,
			IInstallationRecoveryDataCollector dataCollector,
			Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(persistenceProvider, nameof(persistenceProvider));
			Require.NotNull(dataCollector, nameof(dataCollector));
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			this.persistenceProvider = persistenceProvider;
			this.dataCollector = dataCollector;
			// The logger is created for the runtime type, so a subclass logs under its own name.
			log = loggerFactory(GetType());
		}

		public void CreateData(InstallChainItem[] installationProgress, InstallChainItem[] unInstallationProgress = null)
		{
			try
			{
				InstallerRecoveryData recoveryData = dataCollector.GetData(installationProgress, unInstallationProgress);
				persistenceProvider.Persist(recoveryData);
				log.Info("Saved installation progress.");
			}
			catch (Exception e)
			{
				log.Error("Unable to save installation progress.", e);
			}
		}

		public void RemoveData()
		{
			try
			{
				log.Info("Removing recovery file.");
				// Removal is by type rather than by key, the same type RecoveryDataProvider reads
				// back with Retrieve.
				persistenceProvider.Remove<InstallerRecoveryData>();
			}
			catch (Exception e)
			{
				log.Error(
					"Failed to remove recovery file. User won't be able to proceeed with subsequent installation until file is removed.",
					e);
			}
		}
	}
}
