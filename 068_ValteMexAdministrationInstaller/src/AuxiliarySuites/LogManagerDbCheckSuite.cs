/*
 * Produces, during install, a mandatory confirmation issue warning that the log analyzer product
 * needs a newer SQL Server database. GetAction hands OlmDbCheck to the diagnostics base class.
 * OlmDbCheck inspects the install chain and the session and returns zero or one issue, built by
 * CreateConfirmation. Whether the fresh or the upgrade wording is used depends on three things:
 * the session's workflow, the installed database version from the system info collector, and
 * whether the settings provider finds legacy syslog and trap data. The description texts are built
 * once in the constructor and translated only when an issue is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
   public class LogManagerDbCheckSuite : DiagnosticSuiteBase
   {
      /// <summary>
      /// Format strings whose {0} placeholder receives the two-part version computed in OlmDbCheck;
      /// they are passed to the translator together with that argument.
      /// </summary>
      internal static readonly string ConfirmationName = "Log Analyzer {0} requires MS SQL Server 2016 SP1 or newer";
      internal static readonly string ConfirmationPreface = "Confirm the installation of Log Analyzer {0}";
      private readonly string cancelDescription;
      private readonly ValteMex.Administration.Contract.Installer.Session.IInstallationSession installationSession;
      private readonly string freshConfirmDescription;
      private readonly string freshDescription;
      private readonly ValteMex.Administration.Common.Installer.Session.IServerRoleProvider serverRoleProvider;
      private readonly ILogManagerSettingsProvider logManagerSettingsProvider;
      private readonly ValteMex.Administration.Common.Installer.ISystemInfoCollector systemInfoCollector;
      private readonly ValteMex.Administration.Contract.Installer.i18n.ITranslator translator;
      private readonly string upgradeConfirmDescription;
      private readonly string upgradeDescription;

      public override string DisplayName
      {
         get
         {
            return translator.Translate("Log Analyzer Confirmation");
         }
      }

      public override ExecutionScenario ExecutionScenario
      {
         get
         {
            return ExecutionScenario.Install;
         }
      }

      public override bool IsMandatory
      {
         get
         {
            return true;
         }
      }

      public LogManagerDbCheckSuite(
            ValteMex.Administration.Contract.Installer.i18n.ITranslator translator,
            ValteMex.Administration.Contract.Installer.Session.IInstallationSession installationSession,
            ValteMex.Administration.Common.Installer.ISystemInfoCollector systemInfoCollector,
            ILogManagerSettingsProvider logManagerSettingsProvider,
            ValteMex.Administration.Common.Installer.Session.IServerRoleProvider serverRoleProvider
         )
      {
         Require.NotNull(translator, "translator");
         Require.NotNull(installationSession, "installationSession");
         Require.NotNull(logManagerSettingsProvider, "logManagerSettingsProvider");
         Require.NotNull(serverRoleProvider, "serverRoleProvider");
         this.translator = translator;
         this.installationSession = installationSession;
         this.systemInfoCollector = systemInfoCollector;
         this.logManagerSettingsProvider = logManagerSettingsProvider;
         this.serverRoleProvider = serverRoleProvider;
         // The upgrade texts are built by extending the fresh ones, so editing the fresh
         // description or fresh confirmation also changes the upgrade wording.
         this.freshDescription =
            "Log Analyzer requires a new SQL Server 2016 SP1 database or newer. You will need at least an installation of MS SQL Server 2016 SP1 Standard or Enterprise edition. Enabling SQL full text search is strongly recommended.";
         this.upgradeDescription =
            "Log Analyzer replaces parts of legacy syslog and trap handling. Your existing syslog and trap entries and rules will not be migrated. Also, " +
            this.freshDescription;
         this.freshConfirmDescription = "I am ready to move to Log Analyzer. I have an available installation of SQL Server 2016 SP1 or newer.";
         this.upgradeConfirmDescription = this.freshConfirmDescription + " I understand that my existing log rules and log entries will not be migrated.";
         this.cancelDescription = "Abort this installation.";
      }

      protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
      {
         return new Func<InstallChainModel, ICustomerIssue[]>(this.OlmDbCheck);
      }

      private CustomerIssue CreateConfirmation(string version, string description, string confirmDescription)
      {
         // Every field except the three text arguments is fixed, so both wordings share the same
         // confirmation id, severity, blocking cancel answer and knowledge base link; the version
         // fills the placeholder of both the name and the preface.
         return new CustomerIssue
         {
            Name = this.translator.Translate(LogManagerDbCheckSuite.ConfirmationName, version),
            Description = this.translator.Translate(description),
            ConfirmationPreface = this.translator.Translate(LogManagerDbCheckSuite.ConfirmationPreface, version),
            DefaultBehavior = this.translator.Translate(confirmDescription),
            AlternateBehavior = this.translator.Translate(this.cancelDescription),
            Severity = IssueSeverity.Confirmation,
            FinishTime = DateTime.Now,
            IsPossibleUpgradeIssue = true,
            ConfirmationId = "OlmSyslogTrapConfirmation",
            IsAlternateAnswerBlockingNext = true,
            HasKnowledgeBaseLink = true,
            KnowledgeBaseLink = "https://kb.example/documentation/kbloader.aspx?kb=MT109143"
         };
      }

      private ICustomerIssue[] OlmDbCheck(InstallChainModel chain)
      {
         // Every chain entry for the log analyzer product is collected; more than one entry can
         // exist, which is why the version below takes the highest.
         InstallChainItem[] logManagerChainItems =
            chain.InstallChain.Where<InstallChainItem>(
                     p => p.ProductId.EqualsIgnoreCase("OrionLogManager"))
                 .ToArrayIfNeeded<InstallChainItem>();
         bool isLogManagerInstalled =
            installationSession.InstalledProducts.Any<ProductModel>(
               x => x.Id.EqualsIgnoreCase("OrionLogManager"));
         // No confirmation is needed when the product is not in the chain, is already installed,
         // or the machine is a scalability engine.
         if (!logManagerChainItems.Any<InstallChainItem>() | isLogManagerInstalled ||
             serverRoleProvider.InstallationRole.IsScalabilityEngine)
            return new ICustomerIssue[0];
         InstallationWorkflow installationWorkflowType = this.installationSession.InstallationWorkflowType;
         // Any workflow other than Upgrade counts as a new install, so the two flags are always
         // opposite.
         bool isNewInstall = installationWorkflowType != InstallationWorkflow.Upgrade;
         bool isUpgrade = installationWorkflowType == InstallationWorkflow.Upgrade;
         // Read only to decide whether an upgrade still runs on a database older than SQL2016 in
         // the DbVersions ordering.
         DbVersions installedOrionDatabase = this.systemInfoCollector.GetInstalledOrionDatabase();
         // Picks the chain item with the highest version and keeps only major and minor, e.g.
         // items 2.1.0 and 2.3.1 yield "2.3"; a null version gives a null string.
         string version =
            logManagerChainItems
            .MaxBy<InstallChainItem, Version>(x => x.ProductVersion)
            ?.ProductVersion?.ToString(2);
         List<ICustomerIssue> customerIssueList = new List<ICustomerIssue>();
         // New installs always get the fresh confirmation; upgrades get it only when the existing
         // database is older than SQL2016.
         if (isNewInstall || (isUpgrade && installedOrionDatabase < DbVersions.SQL2016))
            customerIssueList.Add(CreateConfirmation(version, freshDescription, freshConfirmDescription));
         // Upgrades with legacy syslog or trap data replace any fresh confirmation with the
         // upgrade one, so at most one issue is returned; for example an upgrade on an older
         // database with enabled trap rules ends with only the upgrade wording.
         if (isUpgrade && logManagerSettingsProvider.AnySyslogTraps())
         {
            customerIssueList.Clear();
            customerIssueList.Add(CreateConfirmation(version, upgradeDescription, upgradeConfirmDescription));
         }

         // An upgrade on a SQL2016-or-newer database without legacy data leaves the list empty and
         // falls through to the empty array.
         if (customerIssueList.Any<ICustomerIssue>())
            return customerIssueList.ToArrayIfNeeded<ICustomerIssue>();
         return new ICustomerIssue[0];
      }
   }
}
