/*
 * Decides whether a beta build is installed. It first looks for a beta marker file in the
 * installation directory, and if that is missing it looks for a beta flag in the database. It logs
 * each check and the final result.
 */
using System;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public class IsBetaInstalledDetector : IIsBetaInstalledDetector
	{
		private readonly IOrionDbDataProvider orionDbDataProvider;
		private readonly IDbAccessDetector dbAccessDetector;
		private readonly IOrionModuleFilesLister orionModuleFilesLister;
		private readonly ILogger logger;

		public IsBetaInstalledDetector(IOrionModuleFilesLister orionModuleFilesLister, IOrionDbDataProvider orionDbDataProvider, IDbAccessDetector dbAccessDetector, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(orionModuleFilesLister, "orionModuleFilesLister");
			Require.NotNull(orionDbDataProvider, "orionDbDataProvider");
			Require.NotNull(dbAccessDetector, "dbAccessDetector");
			this.orionModuleFilesLister = orionModuleFilesLister;
			this.orionDbDataProvider = orionDbDataProvider;
			this.dbAccessDetector = dbAccessDetector;
			logger = loggerFactory.Invoke(GetType());
		}

		public bool IsBetaInstalled()
		{
			logger.Info("Checking if beta is installed");
			// The || stops at the first true result, so the database is queried only when the beta
			// file is not present.
			bool isBetaInstalled = IsBetaFilePresent() || IsBetaFlagInDB();
			logger.Info($"Is beta installed: {isBetaInstalled}");

			return isBetaInstalled;
		}

		private bool IsBetaFilePresent()
		{
			logger.Info("Checking if beta.txt exists in installation directory");
			bool isBetaFilePresent = orionModuleFilesLister.ExistsBetaFile();
			logger.Info($"Is beta.txt present: {isBetaFilePresent}");

			return isBetaFilePresent;
		}

		private bool IsBetaFlagInDB()
		{
			// When no database is configured this returns false straight away, without a query and
			// without logging, so a system without a database counts as non-beta unless the file
			// is present.
			if (!dbAccessDetector.IsDbConfigured())
			{
				return false;
			}

			logger.Info("Checking if beta flag is in DB");
			bool isBetaFlagInDB = orionDbDataProvider.ExistsBetaFlag();
			logger.Info($"Is beta flag present in db: {isBetaFlagInDB}");

			return isBetaFlagInDB;
		}
	}
}
