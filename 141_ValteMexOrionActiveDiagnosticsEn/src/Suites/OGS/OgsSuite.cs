/*
 * Fails when OGS is installed and succeeds when it is not. Presence is detected only from a
 * Version value under the OGS key in the 32-bit view of HKLM. A missing key, a missing value or an
 * empty version string all count as not installed.
 */
using Microsoft.Win32;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.OGS
{
	[DiagnosticSuite(typeof(Resources), "Ogs_SuiteName")]
	public class OgsSuite : DiagnosticSuite
	{
		[Diagnostic(typeof(Resources), "Ogs_VerifyOgsInstallation", KnowledgeBaseId = "MT36098",
			Priority = 1, ExecutionOptions = SuiteExecutionScenarioOptions.Windows,
			PreflightRole = PreflightSuiteRole.OrionCoreServer)]
		public IDiagnosticResult VerifyOgsInstallation()
		{
			if (IsOgsInstalled())
			{
				// A Failure here signals that OGS is present; it comes with its resolution and the
				// same knowledge base id as the attribute.
				var result = Failure(Resources.Ogs_Installed);
				result.Resolution = Resources.Ogs_Installed_Resolution;
				result.KnowledgeBaseId = "MT36098";
				return result;
			}

			return Success(Resources.Ogs_NotInstalled);
		}

		private static bool IsOgsInstalled()
		{
			return !string.IsNullOrEmpty(GetOgsVersion(Microsoft.Win32.RegistryView.Registry32));
		}

		private static string GetOgsVersion(RegistryView registryView)
		{
			using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
			using (var ogsKey = baseKey.OpenSubKey(@"SOFTWARE\ValteMex\Orion\OGS"))
			{
				if (ogsKey != null)
				{
					var version = ogsKey.GetValue("Version");
					if (version != null)
						return version.ToString();
				}
				return null;
			}
		}
	
	}
}
