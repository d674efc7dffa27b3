/*
 * Groups four licensing diagnostics: whether the license file exists and has content, whether the
 * lease file does, how saturated each licensed element type is, and whether the licensing main
 * server named in the database settings is the primary engine. The two file checks share
 * BuildLicensePath and give separate failure texts and resolutions for a missing file and an empty
 * one. The usage check hands its work to LicenseSaturationEvaluator and only adds a resolution
 * link. The server check runs two scalar queries over one connection.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.ActiveDiagnostics.Core.HighAvailability;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Licensing
{
    [DiagnosticSuite(typeof(Resources), "LIBCODE_PS0_12")]
    public class LicensingDiagnosticSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), "LIBCODE_PS0_11", ExecutionOptions = SuiteExecutionScenarioOptions.Primary,
            EngineOptions = SuiteExecutionEngineOptions.SeverThreeOrNewer, MinVersionString = "2016.2", MaxVersionString = "2017.2",
            PreflightRole = PreflightSuiteRole.Primary, KnowledgeBaseId = "1915")]
        public IDiagnosticResult VerifyLicenseFileExistsAndNonEmpty()
        {
            // On a standby main poller the license file is not checked and the test passes with
            // its own message.
            if (HighAvailabilityHelper.IsMainPollerStandby())
            {
                return Success(Resources.LIBCODE_PS0_119);
            }

            string licenseFilePath = GetLicenseFilePath();
            var fileInfo = new FileInfo(licenseFilePath);

            if (fileInfo.Exists)
            {
                // An empty file is reported apart from a missing one, and each gets its own
                // resolution text, though both point to knowledge base article 1915.
                if (fileInfo.Length != 0)
                {
                    return Success(string.Format(Resources.LIBCODE_PS0_17, fileInfo.Length));
                }
                else
                {
                    var res = Failure(Resources.LIBCODE_PS0_16);
                    res.Resolution = Resources.LIBCODE_PS0_110;
                    res.KnowledgeBaseArticleNumber = 1915;
                    return res;
                }
            }
            else
            {
                var res = Failure(string.Format(Resources.LIBCODE_PS0_14, licenseFilePath));
                res.Resolution = Resources.LIBCODE_PS0_109;
                res.KnowledgeBaseArticleNumber = 1915;
                return res;
            }
        }

        [Diagnostic(typeof(Resources), "Licensing_LeaseFile",
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Primary | SuiteExecutionScenarioOptions.Secondary | SuiteExecutionScenarioOptions.Additional,
            PreflightRole = PreflightSuiteRole.Primary, KnowledgeBaseId = "1915", MinVersionString = "2017.3")]
        public IDiagnosticResult VerifyLeaseFileExistsAndNonEmpty()
        {
            // Unlike the license file check, this one has no standby skip, and it also runs in the
            // secondary and additional scenarios.
            string leaseFilePath = GetLeaseFilePath();
            var fileInfo = new FileInfo(leaseFilePath);

            if (fileInfo.Exists)
            {
                if (fileInfo.Length != 0)
                {
                    return Success(string.Format(Resources.Licensing_LeaseFile_NonEmpty, fileInfo.Length));
                }
                else
                {
                    var res = Failure(Resources.Licensing_LeaseFile_ZeroSizeError);
                    res.Resolution = Resources.Licensing_LeaseFile_ZeroSizeResolution;
                    res.KnowledgeBaseArticleNumber = 1915;
                    return res;
                }
            }
            else
            {
                var res = Failure(string.Format(Resources.Licensing_LeaseFile_NotFoundError, leaseFilePath));
                res.Resolution = Resources.Licensing_LeaseFile_NotFoundResolution;
                res.KnowledgeBaseArticleNumber = 1915;
                return res;
            }
        }

        [Diagnostic(typeof(Resources), "LIBCODE_JV_1", MinVersionString = "2015.2", DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections")]
        public IDiagnosticResult VerifyLicenseUsage()
        {
            var licenseSaturationEvaluator = new LicenseSaturationEvaluator();
            DiagnosticResult result = licenseSaturationEvaluator.Evaluate();
            // Both Warning and Failure get the resolution; a Success result is returned without
            // one.
            if (result.CurrentStatus != DiagnosticStatus.Success)
            {
                // provide a resolution text containing a link to the Modules Details page
                var uriBuilder = new UriBuilder(WebSiteHelper.GetCurrentWebSite().WebSiteAddress)
                {
                    Path = "/Orion/Admin/Details/ModulesDetailsHost.aspx"
                };

                result.Resolution = string.Format(Resources.LIBCODE_PS0_111, uriBuilder.Uri);
            }

            return result;
        }

        [Diagnostic(typeof(Resources), "LIBCODE_PS0_116", MinVersionString = "2017.3", Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Primary,
            PreflightRole = PreflightSuiteRole.Secondary,
            EngineOptions = SuiteExecutionEngineOptions.SeverThreeOrNewer,
            DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection")]
        public IDiagnosticResult VerifyLicensingServerIsCurrentlyPrimaryActive()
        {
            // Disposing happens in reverse order, command first and then connection, after both
            // queries.
            using (var con = DatabaseFunctions.CreateConnection())
            using (var sqc = new SqlCommand("SELECT [SettingValue] FROM [dbo].[WebSettings] WHERE [SettingName]='LicensingMainServerName'", con))
            {
                object result = sqc.ExecuteScalar();
                // If the setting row is missing or its value is NULL, nothing can be compared, and
                // the method falls through to the Success at the end.
                if (result != null && result != DBNull.Value)
                {
                    string licensingMainServerName = Convert.ToString(result);
                    // The same command object is reused for the second query by swapping its
                    // CommandText, so both run on the one open connection.
                    sqc.CommandText = @"SELECT TOP 1 [ServerName] FROM [dbo].[Engines] WHERE [ServerType]='Primary'";
                    result = sqc.ExecuteScalar();
                    // With no primary engine row this becomes an empty string, so the comparison
                    // below fails for any setting that is not empty.
                    string enginePrimaryServerName = result != null && result != DBNull.Value ? Convert.ToString(result) : string.Empty;
                    // The match ignores case, so a setting of ORION01 passes against an engine
                    // named orion01.
                    if (licensingMainServerName.Equals(enginePrimaryServerName, StringComparison.OrdinalIgnoreCase))
                    {
                        return Success();
                    }

                    // The result is built directly here so that it can carry a string knowledge
                    // base id instead of a numeric article number.
                    return new DiagnosticResult()
                    {
                        CurrentStatus = DiagnosticStatus.Failure,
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

        /// <summary>
        /// For lease.dat this gives a path of the form &lt;common application
        /// data&gt;\ValteMex\lease.dat.
        /// </summary>
        private static string BuildLicensePath(string fileName)
        {
            // Both files are looked for in the ValteMex folder under the common application data
            // folder.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", fileName
            );
        }
    }
}
