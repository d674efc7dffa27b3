/*
 * Runs three licensing checks. The first checks that lease.dat in the ValteMex folder under common
 * application data exists and is not empty. The second asks LicenseSaturationEvaluator whether any
 * element type is saturated and adds a resolution link only when that result is not Ok. The third
 * checks that the server stored as the licensing main server is the current primary engine,
 * reading both values through one SQL command, and it passes when the setting is absent.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using System;
using System.Data.SqlClient;
using System.IO;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Licensing
{
	[DiagnosticSuite(typeof(Resources), "LIBCODE_PS0_12")]
	public class LicensingDiagnosticSuite : DiagnosticSuite
	{
		[Diagnostic(typeof(Resources), "Licensing_LeaseFile",
		MinVersionString = "2017.3", KnowledgeBaseId = "1915", Priority = 1,
		ExecutionOptions = SuiteExecutionScenarioOptions.Windows |
		SuiteExecutionScenarioOptions.OnPolling |
		SuiteExecutionScenarioOptions.OnOrionServer |
		SuiteExecutionScenarioOptions.Preflight,
		PreflightRole = PreflightSuiteRole.AnyServer)]
		public IDiagnosticResult VerifyLeaseFileExistsAndNonEmpty()
		{
			string leaseFileFullPath = GetLeaseFilePath();
			FileInfo leaseFileInfo = new FileInfo(leaseFileFullPath);
			if (leaseFileInfo.Exists)
			{
				if (leaseFileInfo.Length != 0)
				{
					return Success(string.Format(Resources.Licensing_LeaseFile_NonEmpty, leaseFileInfo.Length));
				}
				else
				{
					// Both failure branches carry the knowledge base number 1915 from the
					// attribute, so the empty-file case and the missing-file case point to the
					// same article.
					var zeroSizeResult = base.Failure(Resources.Licensing_LeaseFile_ZeroSizeError);
					zeroSizeResult.Resolution = Resources.Licensing_LeaseFile_ZeroSizeResolution;
					zeroSizeResult.KnowledgeBaseArticleNumber = 1915;
					return zeroSizeResult;
				}
			}
			else
			{
				var notFoundResult = base.Failure(string.Format(Resources.Licensing_LeaseFile_NotFoundError, leaseFileFullPath));
				notFoundResult.Resolution = Resources.Licensing_LeaseFile_NotFoundResolution;
				notFoundResult.KnowledgeBaseArticleNumber = 1915;
				return notFoundResult;
			}
		}

		[Diagnostic(typeof(Resources), "LIBCODE_JV_1", MinVersionString = "2015.2", DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections")]
		public IDiagnosticResult VerifyLicenseUsage()
		{
			var result = new LicenseSaturationEvaluator().Evaluate();

			if (result.CurrentStatus != DiagnosticStatus.Ok)
			{
				// UriBuilder keeps the scheme, host and port of the website address and replaces
				// any path it had with the modules details page.
				var licensePageURI = new UriBuilder(WebSiteHelper.GetCurrentWebSite().WebSiteAddress) { Path = "/Orion/Admin/Details/ModulesDetailsHost.aspx" };
				result.Resolution = string.Format(Resources.LIBCODE_PS0_111, licensePageURI.Uri);
			}
			return result;
		}

		[Diagnostic(typeof(Resources), "LIBCODE_PS0_116",
			MinVersionString = "2017.3", KnowledgeBaseId = "MT69715", Priority = 1,
			ExecutionOptions = SuiteExecutionScenarioOptions.Windows,
			PreflightRole = PreflightSuiteRole.OrionCoreServer,
			EngineOptions = SuiteExecutionEngineOptions.Primary,
			DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
		public IDiagnosticResult VerifyLicensingServerIsCurrentlyPrimaryActive()
		{
			using (var conn = DatabaseFunctions.CreateConnection())
			using (var cmd = new SqlCommand("SELECT [SettingValue] FROM [dbo].[WebSettings] WHERE [SettingName]='LicensingMainServerName'", conn))
			{
				var obj = cmd.ExecuteScalar();

				// When the LicensingMainServerName setting is missing or NULL, there is nothing to
				// compare, and the method falls through to Success.
				if (null != obj && obj != DBNull.Value)
				{
					string mainLicenseServerName = Convert.ToString(obj);

					// The same command and connection run the second query with new text, and only
					// the first Primary engine row is read. If there is no such row, the name
					// becomes empty, and the comparison fails unless the setting is empty as well.
					cmd.CommandText = "SELECT TOP 1 [ServerName] FROM [dbo].[Engines] WHERE [ServerType]='Primary'";
					obj = cmd.ExecuteScalar();
					string primaryEngineServerName = obj != null && obj != DBNull.Value ? Convert.ToString(obj) : string.Empty;

					// The comparison is ordinal and ignores case, so a setting of SERVERA matches
					// an engine named servera.
					if (mainLicenseServerName.Equals(primaryEngineServerName, StringComparison.OrdinalIgnoreCase))
					{
						return Success();
					}

					return new DiagnosticResult
					{
						CurrentStatus = DiagnosticStatus.Error,
						Explanation = Resources.LIBCODE_PS0_117,
						Resolution = Resources.LIBCODE_PS0_118,
						KnowledgeBaseId = "MT69715"
					};
				}
			}

			return Success();
		}

		private static string GetLicenseFilePath()
		{
			return BuildLicensePath("license.dat");
		}

		private static string GetLeaseFilePath()
		{
			return BuildLicensePath("lease.dat");
		}

		private static string BuildLicensePath(string fileName)
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", fileName);
		}
	}
}
