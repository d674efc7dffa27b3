/*
 * Reports whether a database is already configured by asking a freshly created installation
 * session for its workflow type.
 */
using System;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common
{
	public class DbAccessDetector : IDbAccessDetector
	{
		private readonly Func<IInstallationSession> installationSessionFactory;

		public DbAccessDetector(Func<IInstallationSession> installationSessionFactory)
		{
			Require.NotNull(installationSessionFactory, "installationSessionFactory");

			this.installationSessionFactory = installationSessionFactory;
		}

		/// <summary>
		/// Any workflow other than a fresh installation counts as configured; the factory is
		/// invoked on every call, so the answer follows the current session.
		/// </summary>
		public bool IsDbConfigured()
		{
			return !installationSessionFactory().InstallationWorkflowType.IsFreshInstallation();
		}
	}
}
