/*
 * Adds a mandatory confirmation step to updates, asking the user to state that the platform
 * database has been backed up. The base class runs DbBackupCheck through GetAction. That method
 * returns nothing for fresh installations and scalability engine roles. Otherwise it returns one
 * confirmation issue whose prompt, answers and link labels are all translated through the injected
 * translator.
 */
using System;
using System.Collections.Generic;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	public class DbBackupConfirmationCheckSuite : DiagnosticSuiteBase
	{
		/// <summary>
		/// Supplies the fresh-install flag and the installation role that decide whether the
		/// confirmation is shown.
		/// </summary>
		private readonly IInstallationSession installationSession;
		private readonly ITranslator translator;

		public DbBackupConfirmationCheckSuite(IInstallationSession installationSession, ITranslator translator)
		{
			Require.NotNull(installationSession, nameof(installationSession));
			Require.NotNull(translator, nameof(translator));

			this.installationSession = installationSession;
			this.translator = translator;
		}

		public override string DisplayName => translator.Translate("I have a backup of my database");

		/// <summary>
		/// Mandatory and limited to the Update scenario, unlike the two Install-only checks.
		/// </summary>
		public override bool IsMandatory => true;

		public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction() => DbBackupCheck;

		/// <summary>
		/// The chain argument is not used, so the outcome depends only on the installation session.
		/// </summary>
		private ICustomerIssue[] DbBackupCheck(InstallChainModel installChain)
		{
			// Either condition returns an empty array. The confirmation therefore appears only for
			// an existing installation whose role is not a scalability engine.
			if (installationSession.IsFreshInstallation() ||
				installationSession.InstallationRole.IsScalabilityEngine)
			{
				return Array.Empty<ICustomerIssue>();
			}

			// Severity Confirmation together with the fixed ConfirmationId marks this as a
			// question to answer rather than a failure. IsAlternateAnswerBlockingNext flags the
			// "No" answer as blocking.
			return new ICustomerIssue[]
			{
				new CustomerIssue
				{
					// DisplayName is reused for both Name and SwitchLabel, so the issue title and
					// the switch text stay identical.
					Name = DisplayName,
					ConfirmationPreface = translator.Translate("Confirm you have backed up your database."),
					ConfirmationDescription = translator.Translate("ValteMex recommends that you create a backup of your ValteMex Platform database before continuing your installation."),
					LinkLabel = translator.Translate("Need more information?"),
					Description = translator.Translate("ValteMex recommends that you create a backup of your ValteMex Platform database before continuing your installation."),
					SwitchLabel = DisplayName,
					DefaultBehavior = translator.Translate("Yes, I have backed up my database. My data is secure and I'm ready to continue."),
					AlternateBehavior = translator.Translate("No, I have not backed up my database. The installation process could irrevocably corrupt my customizations and collected data if it fails."),
					IsPossibleUpgradeIssue = true,
					Severity = IssueSeverity.Confirmation,
					FinishTime = DateTime.Now,
					IsImportantInfo = true,
					ConfirmationId = "DbBackupConfirmation",
					IsAlternateAnswerBlockingNext = true,
					AdditionalLinks = new Dictionary<string, string>()
					{
						{ translator.Translate("Why should I create a backup of my ValteMex Platform database?"), "https://docs.vendor.example/help/why-create-a-database-backup.htm" },
						{ translator.Translate("How do I create a backup of my ValteMex Platform database?"), "https://docs.vendor.example/help/how-to-create-a-database-backup.htm" },
						{ translator.Translate("What is the difference between an ValteMex Platform database and a Flow Storage or Logs database?"), "https://docs.vendor.example/kbloader.aspx?kb=MT109143" }
					}
				}
			};
		}
	}
}
