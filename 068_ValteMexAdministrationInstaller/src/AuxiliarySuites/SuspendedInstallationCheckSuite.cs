/*
 * Before an install or update, reports an error-level known issue when an in-progress installer
 * marker file is present in the Windows Installer folder. The folder path is expanded from
 * %windir% when the suite is constructed, and the check joins it with the marker file name. When
 * the file is absent the result is empty. When it exists, the translated resolution inserts the
 * folder and file name so the user knows what to remove before running the check again.
 */
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using SystemInterface.IO;
using System;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	public class SuspendedInstallationCheckSuite : DiagnosticSuiteBase
	{
		public const string SuiteName = "Suspended installation check";

		private readonly ITranslator translator;

		private readonly IPath path;

		private readonly IFile file;

		/// <summary>
		/// The expansion happens once per instance, so the folder is fixed for that object's
		/// lifetime.
		/// </summary>
		private readonly string InstallerDir = Environment.ExpandEnvironmentVariables("%windir%\\Installer");

		private readonly string InstallerTempFile = "inprogressinstallinfo.ipi";

		public override string DisplayName
		{
			get
			{
				return translator.Translate("Suspended installation check");
			}
		}

		public override bool IsMandatory
		{
			get
			{
				return false;
			}
		}

		public override ExecutionScenario ExecutionScenario
		{
			get
			{
				return ExecutionScenario.All;
			}
		}

		public SuspendedInstallationCheckSuite(ITranslator translator, IPath path, IFile file)
		{
			Require.NotNull(translator, "translator");
			Require.NotNull(path, "path");
			Require.NotNull(file, "file");
			this.translator = translator;
			this.path = path;
			this.file = file;
		}

		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
		{
			return SuspendedInstallationCheck;
		}

		private ICustomerIssue[] SuspendedInstallationCheck(InstallChainModel installChain)
		{
			string text = path.Combine(InstallerDir, InstallerTempFile);
			// Only the existence of the file matters; its content is never read.
			if (!file.Exists(text))
			{
				return new ICustomerIssue[0];
			}
			string description = translator.Translate("Suspended installation detected. You must resolve the issue to proceed.");
			// The {0} and {1} placeholders receive the same folder and file that were checked, so
			// the instructions always name the exact path that was tested.
			string resolution = translator.Translate("Check for any incomplete installation wizards on the server. If you find an installer in progress, complete the installation. If there is no installation wizard running, open {0} folder, remove {1}, and restart the preflight check.", InstallerDir, InstallerTempFile);
            return new ICustomerIssue[1]
            {
                new CustomerIssue()
                {
                    Name = DisplayName,
                    Description = description,
                    Resolution = resolution,
                    IsKnownUpgradeIssue = true,
                    IsError = true,
                    FinishTime = DateTime.Now
                }
            };
        }
	}
}
