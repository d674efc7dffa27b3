/*
 * Checks the SWIS v3 information service with three diagnostics: a one-row metadata probe for
 * responsiveness, a query check over six fixed entities, and a read of the schema-load error JSON
 * file under common application data. For each entity, the query check builds a select statement
 * from that entity's non-navigable properties listed in Metadata.Property, then runs it through a
 * data adapter. Error text for all entities accumulates in one shared StringBuilder. A connection
 * factory delegate is passed down so a new connection can be created after a
 * CommunicationException. GetEntitiesDiagnosticResult decides Success or Failure from a single
 * error flag and wraps the collected text with an intro and a resolution.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System.Text;
using System.Data;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using System.ServiceModel;
using System.Linq;
using Newtonsoft.Json;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    [DiagnosticSuite(typeof(Resources), "LIBCODE_PS0_27")]
    public class SWISDiagnosticSuite : DiagnosticSuite
    {
        internal static readonly Log Log = new Log();

        /// <summary>
        /// A failure to create the connection gives Failure, a connection that cannot answer the
        /// probe gives a Warning with a resolution, and otherwise the result is Success.
        /// </summary>
        [Diagnostic(typeof(Resources), "LIBCODE_PS0_28",
            ExecutionOptions = SuiteExecutionScenarioOptions.AllServerTypes | SuiteExecutionScenarioOptions.AllNodesOrion,
            PreflightRole = PreflightSuiteRole.StatusGathering,
            Priority = 1)]
        public IDiagnosticResult VerifySwisV3Connections()
        {
            try
            {
                var swisConnection = ValteMex.Orion.Core.Common.InformationServiceConnectionProvider.CreateSystemConnectionV3();

                // IsSwisResponsive swallows every exception, so probe errors surface as a Warning,
                // while connection creation errors reach the catch below as a Failure.
                if (!IsSwisResponsive(swisConnection))
                {
                    var swisNonResonsive = Warning(Resources.SWISNonResonsive, Resources.SWIS_ServiceNameV3);
                    swisNonResonsive.Resolution = String.Format(Resources.SWISResponseIssueResolution, Resources.SWIS_ServiceNameV3);
                    return swisNonResonsive;
                }

                return Success(Resources.SWISResponsive);
            }
            catch (Exception ex)
            {
                return Failure(String.Format(Resources.SWISConnectionFailureMessage, ex.Message));
            }
        }

        [Diagnostic(typeof(Resources), "LIBCODE_PS0_30",
            ExecutionOptions =
                SuiteExecutionScenarioOptions.AllServerTypes |
                SuiteExecutionScenarioOptions.AllNodesOrion,
            EstimatedDuration = 3000,
            DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections",
            Priority = 1)]
        public IDiagnosticResult VerifySwisV3Entities()
        {
            InformationServiceConnection v3Connection;

            // Only connection creation is guarded here, so the exception that PrepareSelectStmt
            // throws for an empty metadata result propagates out of this method.
            try
            {
                v3Connection = ValteMex.Orion.Core.Common.InformationServiceConnectionProvider.CreateSystemConnectionV3();
            }
            catch (Exception ex)
            {
                return Failure(String.Format(Resources.SWISConnectionFailureMessage, ex.Message));
            }

            var entities =
                new List<string>()
                    {"Orion.ModuleGlobal", "Metadata.Entity", "Metadata.Property", "Orion.Accounts", "Orion.Limitations", "Orion.NetObjectTypes"};

            // The factory method is passed as a delegate so GetAllEntities can replace the
            // connection after a communication error.
            return GetAllEntities(v3Connection, ValteMex.Orion.Core.Common.InformationServiceConnectionProvider.CreateSystemConnectionV3, entities, Resources.SWIS_ServiceNameV3);
        }

        /// <summary>
        /// A missing file gives a Warning, a read or parse error gives a Failure, an empty array
        /// gives Success, and any listed errors give a Failure with a support resolution.
        /// </summary>
        [Diagnostic(typeof(Resources), "LIBCODE_ML0_1",
            ExecutionOptions =
                SuiteExecutionScenarioOptions.AllServerTypes |
                SuiteExecutionScenarioOptions.AllNodesOrion,
            EstimatedDuration = 3000,
            MinVersionString = "2020.2.55120",
            Priority = 1)]
        public IDiagnosticResult VerifySwisV3SchemaLoadedWithoutErrors()
        {
            var programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var schemaErrorFile = Path.Combine(programData, @"ValteMex\InformationService\v3.0", "InformationService-LastSchemaLoadErrors.json");

            string[] errors;
            try
            {
                var file = new FileInfo(schemaErrorFile);
                if (!file.Exists)
                {
                    var message = string.Format(Resources.SWISSchemaLoadCheckFileNotFoundMessage, schemaErrorFile);
                    Log.Error(message);
                    return Warning(message);
                }

                var serializer = new JsonSerializer();
                // Sharing ReadWrite and Delete lets the file open even while another process holds
                // it open for writing or deletion.
                using (var fileStream = file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var sr = new StreamReader(fileStream))
                using (var reader = new JsonTextReader(sr))
                {
                    errors = serializer.Deserialize<string[]>(reader);
                }
            }
            catch (Exception ex)
            {
                var message = string.Format(Resources.SWISSchemaLoadCheckUnableToReadFileMessage, schemaErrorFile, ex.Message);
                Log.Error(message, ex);
                return Failure(message);
            }

            if (errors.Length == 0)
            {
                return Success(Resources.SWISSchemaLoadCheckNoErrorsFoundMessage);
            }

            // The error strings are joined one per line into the message, together with their
            // count and the service name.
            var diagnosticResult = Failure(String.Format(Resources.SWISSchemaLoadCheckErrorsFoundMessage, errors.Length, string.Join(Environment.NewLine, errors), Resources.SWIS_ServiceNameV3));
            diagnosticResult.Resolution = Resources.SWISSchemaLoadResolutionContactSupport;
            return diagnosticResult;
        }

        private static bool IsSwisResponsive(InformationServiceConnection swis)
        {
            try
            {
                OrionHelper.ExecuteSwisQuery(swis, "SELECT Top 1 FullName FROM Metadata.Entity");
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns an empty string whenever the property query fails (after appending a message to
        /// result) or the entity has no properties. Otherwise it returns a statement over all
        /// property columns: "SELECT Top 1 ..." when getTopQuery is true, or else one filtered on
        /// the first string property equal to '0' or, failing that, on the first numeric property
        /// equal to '-1'.
        /// </summary>
        private static string PrepareSelectStmt(InformationServiceConnection swis, string entityName, StringBuilder result, bool getTopQuery, Func<InformationServiceConnection> swisConnectionDelegate)
        {
            string selectStmt;
            // IsNavigable = 'False' leaves out navigation properties, and ORDER BY Name fixes the
            // column order and decides which property becomes the filter key.
            string strPropertyQuery = "SELECT Name,Type FROM Metadata.Property WHERE EntityName = '" + entityName +
                                      "' AND IsNavigable = 'False' ORDER BY Name";
            DataTable propertyTable;

            try
            {
                propertyTable = OrionHelper.ExecuteSwisQuery(swis, strPropertyQuery);
            }
            catch (FaultException<InfoServiceFaultContract> exc)
            {
                result.AppendLine(String.Format(Resources.SWISQueryExecutionFailureMessage, strPropertyQuery, exc.Detail.UserMessage));
                return string.Empty;
            }
            catch (CommunicationException commEx)
            {
                result.AppendLine(String.Format(Resources.SWISQueryExecutionFailureMessage, strPropertyQuery, commEx.Message));
                try
                {
                    swis = swisConnectionDelegate();
                }
                catch (Exception reconnectEx)
                {
                    result.AppendLine(String.Format(Resources.SWISConnectionFailureMessage, strPropertyQuery, reconnectEx.Message));
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                result.AppendLine(String.Format(Resources.SWISQueryExecutionFailureMessage, entityName, ex.Message));
                return string.Empty;
            }

            // A table with neither columns nor rows is treated as a metadata failure and thrown. A
            // table with columns but no rows instead falls through and returns an empty string at
            // the count check below.
            if ((propertyTable.Columns.Count == 0) && (propertyTable.Rows.Count == 0))
            {
                throw new Exception(String.Format(Resources.SWISMetadataFetchFailureMessage, strPropertyQuery));
            }

            string prKeyATOM = string.Empty;
            string prNeyKeyORDINARY = string.Empty;
            List<string> propertyList = new List<string>();
            foreach (DataRow row in propertyTable.AsEnumerable())
            {
                // Duplicate property names are skipped so each column appears once in the select
                // list.
                if (propertyList.Exists(col => col == row.Field<string>(0)))
                    continue;

                propertyList.Add(row.Field<string>(0));
                var typestr = row.Field<string>(1);
                // Once a string key is chosen, later rows only add their names, and a numeric key
                // is recorded only while no string key exists. For properties Count (Int32), Name
                // (String) and Value (Double), Count becomes the numeric key and Name the string
                // key, so the filtered form is "SELECT Count,Name,Value From X where Name ='0'".
                if (!string.IsNullOrEmpty(prKeyATOM))
                {
                    continue;
                }

                if (string.Compare(typestr, "System.String", StringComparison.InvariantCultureIgnoreCase) == 0)
                    prKeyATOM = row.Field<string>(0);
                else if (string.IsNullOrEmpty(prNeyKeyORDINARY))
                {
                    // "System.Int" matches Int16, Int32 and Int64, but not UInt types.
                    if (typestr.Contains("System.Int") || typestr.Contains("System.Double") || typestr.Contains("System.Single") || typestr.Contains("System.Byte"))
                        prNeyKeyORDINARY = row.Field<string>(0);
                }
            }

            if (propertyList.Count == 0) return string.Empty;

            // This entity is queried with the parameter Category=0 in parentheses after its name.
            if (string.Compare(entityName, "Orion.PerformanceCounters", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                selectStmt = String.Format("{0} From {1}({2})", string.Join(",", propertyList.ToArray()), entityName, @"Category=0");
            }
            else
            {
                selectStmt = String.Format("{0} From {1}", string.Join(",", propertyList.ToArray()), entityName);
            }

            if (getTopQuery)
            {
                selectStmt = string.Format("SELECT Top 1 {0}", selectStmt);
            }
            else if (!string.IsNullOrEmpty(prKeyATOM))
            {
                selectStmt = string.Format("SELECT {0} where {1} ='0'", selectStmt, prKeyATOM);
            }
            else if (!string.IsNullOrEmpty(prNeyKeyORDINARY))
            {
                selectStmt = string.Format("SELECT {0} where {1} ='-1'", selectStmt, prNeyKeyORDINARY);
            }

            return selectStmt;
        }

        /// <summary>
        /// Runs the query by filling a throwaway DataTable and discards the data, returning the
        /// caught exception, or null on success.
        /// </summary>
        private static Exception GetQueryError(InformationServiceConnection swis, string query)
        {
            try
            {
                InformationServiceDataAdapter ida = new InformationServiceDataAdapter(new InformationServiceCommand(query, swis));
                DataTable table = new DataTable();
                ida.Fill(table);
            }
            catch (Exception exc)
            {
                return exc;
            }

            return null;
        }

        /// <summary>
        /// Each entity gets up to two attempts: i == 0 uses the Top 1 query, and i == 1 uses the
        /// filtered query. A successful query ends the attempts for that entity. Messages appended
        /// during a failed first attempt stay in result even when the second attempt succeeds, but
        /// they only appear in the output if bErrorOccurred is set.
        /// </summary>
        private DiagnosticResult GetAllEntities(InformationServiceConnection swis,
            Func<InformationServiceConnection> swisConnectionDelegate,
            ICollection<string> entityNames, string serviceName)
        {
            const int constCountOfQueries = 2;

            StringBuilder result = new StringBuilder();
            bool bErrorOccurred = false;
            foreach (string entityName in entityNames)
            {
                for (int i = 0; i < constCountOfQueries; i++)
                {
                    // Comparing lengths tells whether PrepareSelectStmt wrote a message. An empty
                    // statement with no new text (an entity without properties) is therefore not
                    // counted as an error.
                    int resultLengthBefore = result.Length;
                    string strSelect = PrepareSelectStmt(swis, entityName, result, i == 0, swisConnectionDelegate);
                    if (strSelect == string.Empty)
                    {
                        if (i == constCountOfQueries - 1 && result.Length > resultLengthBefore)
                            bErrorOccurred = true;
                        continue;
                    }
                    Exception ex = GetQueryError(swis, strSelect);
                    if (ex == null)
                    {
                        break;
                    }

                    var exc = ex as FaultException<InfoServiceFaultContract>;
                    if (exc != null)
                    {
                        // A fault saying required parameters are missing for the entity is
                        // accepted without flagging an error, since such entities cannot be
                        // queried without arguments.
                        if (exc.Detail.UserMessage.StartsWith("The parameter(s)") &&
                            exc.Detail.UserMessage.Contains("are missing for entity"))
                            break;
                        bErrorOccurred = true;
                        result.AppendLine(String.Format(Resources.SWISQueryExecutionFailureMessage, entityName, exc.Detail.UserMessage));
                        break;
                    }

                    if (ex is CommunicationException)
                    {
                        // A communication error on the first attempt is not flagged; the
                        // connection is rebuilt and the second attempt runs. On the last attempt
                        // it is flagged, and the reconnect then only serves the following
                        // entities.
                        if (i == constCountOfQueries -1)
                        {
                            bErrorOccurred = true;
                            result.AppendLine(String.Format(Resources.SWISQueryExecutionFailureMessage, entityName, ex.Message));
                        }

                        try
                        {
                            // Reassigning swis makes every later attempt and entity in this loop
                            // use the new connection.
                            swis = swisConnectionDelegate();
                            continue;
                        }
                        catch (Exception reconnectEx)
                        {
                            // A failed reconnect returns at once with the text gathered so far,
                            // skipping the remaining entities and the intro and resolution
                            // wrapping.
                            result.AppendLine(String.Format(Resources.SWISConnectionFailureMessage, entityName, reconnectEx.Message));
                            //STOP DIAGNOSTIC, BECAUSE CAN NOT CREATE A CONNECTION
                            return Failure(result.ToString());
                        }
                    }

                    //Unknown error occurred
                    bErrorOccurred = true;
                    result.AppendLine(string.Format(Resources.SWISQueryExecutionFailureMessage, entityName, ex.Message));
                    break;
                }
            }

            return GetEntitiesDiagnosticResult(bErrorOccurred, result, serviceName);
        }

        /// <summary>
        /// Without an error flag, any collected text is discarded. Otherwise the two inserts at
        /// index 0 put the intro first, then a newline, then the details, and the resolution
        /// follows after a final newline.
        /// </summary>
        private DiagnosticResult GetEntitiesDiagnosticResult(bool bErrorOccurred, StringBuilder descriptionDetails, string serviceName)
        {
            if (!bErrorOccurred)
            {
                return Success(Resources.SWISQueryExecutionSuccessMessage);
            }

            descriptionDetails.Insert(0, Environment.NewLine);
            descriptionDetails.Insert(0,
                String.Format(Resources.SWISQueryExecutionFailureDescriptionIntro, serviceName));
            descriptionDetails.AppendLine();
            descriptionDetails.Append(String.Format(Resources.SWISQueryExecutionFailureResolution, serviceName));
            return Failure(descriptionDetails.ToString());
        }
    }
}
