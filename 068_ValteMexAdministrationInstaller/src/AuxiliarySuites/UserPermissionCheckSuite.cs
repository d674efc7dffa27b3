/*
 * Checks the current user's account for every installation scenario, as a mandatory suite. The
 * permissions provider is queried in a fixed order: a user who is not a local administrator gets a
 * blocking known issue, and the domain-account question is never asked. A local administrator who
 * is on a domain account gets an informational warning instead. A local administrator on a local
 * account gets an empty result.
 */
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using System;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	public class UserPermissionCheckSuite : DiagnosticSuiteBase
	{
		private readonly ITranslator translator;

		private readonly IUserPermissionsProvider userPermissionsProvider;

		public override string DisplayName
		{
			get
			{
				return translator.Translate("Not a local administrator");
			}
		}

		public override bool IsMandatory
		{
			get
			{
				return true;
			}
		}

		public override ExecutionScenario ExecutionScenario
		{
			get
			{
				return ExecutionScenario.All;
			}
		}

		public UserPermissionCheckSuite(ITranslator translator, IUserPermissionsProvider userPermissionsProvider)
		{
			Require.NotNull(translator, "translator");
			Require.NotNull(userPermissionsProvider, "userPermissionsProvider");
			this.translator = translator;
			this.userPermissionsProvider = userPermissionsProvider;
		}

		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
		{
			return CreateIssue;
		}

		private ICustomerIssue[] CreateIssue(InstallChainModel installChain)
		{
			// This check comes first, so a user who is both a non-admin and on a domain account
			// sees only the blocker.
			if (!userPermissionsProvider.IsUserLocalAdmin())
			{
				return CreateNonAdminBlocker();
			}
			// This is reached only for local administrators.
			if (userPermissionsProvider.IsUserDomainAccount())
			{
				return CreateDomainAccountWarning();
			}
			return new ICustomerIssue[0];
		}

		private ICustomerIssue[] CreateDomainAccountWarning()
		{
            return new ICustomerIssue[1]
            {
                new CustomerIssue()
                {
                    // IsImportantInfo marks this as information rather than a known upgrade issue,
                    // so the install can go on.
                    Name = translator.Translate("Domain admin account"),
                    Description = translator.Translate("If a group policy is applied to your account, you may encounter permission issues during the installation process."),
                    FinishTime = DateTime.Now,
                    IsImportantInfo = true,
                    Resolution = translator.Translate("Run this installer using a local administrator account.")
                }
            };
        }

		private ICustomerIssue[] CreateNonAdminBlocker()
		{
            return new ICustomerIssue[1]
            {
                new CustomerIssue()
                {
                    Name = translator.Translate("Not a local administrator"),
                    Description = translator.Translate("You must have local administrator rights to install the software."),
                    ReportDescription = translator.Translate("You must have local administrator rights to install the software."),
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = true,
                    Resolution = translator.Translate("Install using a user account with local administrator rights or contact your system administrator.")
                }
            };
        }
	}
}
