/*
 * Runs T-SQL taken from a task XML element against a SQL Server database and stores the output in
 * the diagnostics zip archive. Run first replaces the database-name placeholder and then takes one
 * of two paths. RunOutputMessages collects the server's informational messages. RunOutputResultset
 * writes each result set as a CSV file through DataReaderToCSV. On both paths the script is split
 * into batches at "GO" lines: every batch but the last runs as setup, and only the last batch
 * produces output.
 */
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.Contract;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Diags.Extensions.Common.Util;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class DatabaseQueryTask : DatabaseTasksBase
    {
        #region LOGGING

        private static readonly ILogger log = global::ValteMex.DepInjectedClassWalker.IoC.Installer.GetLogger<DatabaseQueryTask>();

        public class TaskMetadata : TaskMetadata<DatabaseQueryTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider) { }
            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[]
                {
                new TaskServiceKey(
                    FileExtensionSettings.MachineDefinitionsExtension,
                     "database"),
                };
        }

        #endregion LOGGING

        private readonly string outputFile;
        /// <summary>
        /// Not readonly because Run overwrites it with the placeholder-substituted text before
        /// either output path reads it.
        /// </summary>
        private string query;
        private readonly bool outputMessages;
        private readonly bool outputMessageIsFile;
        private readonly bool multipleResultSets;
        private readonly bool connectToMaster;
        /// <summary>
        /// The value 300 is handed to GetDatabaseTimeout as the default, together with the raw
        /// DatabaseTimeoutSeconds text, and the constructor keeps whatever that call returns.
        /// </summary>
        private readonly int databaseTimeout = 300;

        public DatabaseQueryTask(XmlNode node, SqlDatabaseProvider sqlDatabaseProvider) : base(node, sqlDatabaseProvider)
        {
            outputFile = Task.GetAttribute(node, "OutputFile", false);
            outputMessages = GetAttributeAsBool(node, "OutputMessages", true);
            outputMessageIsFile = GetAttributeAsBool(node, "OutputMessageIsFile", true);
            multipleResultSets = GetAttributeAsBool(node, "MultipleResultSets", true);
            connectToMaster = GetAttributeAsBool(node, "ConnectToMaster", true);
            string sTimeout = Task.GetAttribute(node, "DatabaseTimeoutSeconds", true);
            // The element's inner text is the whole script, including any "GO" separators and the
            // @@DATABASE_NAME@@ placeholder, which Run resolves later.
            query = node.InnerText;
            databaseTimeout = GetDatabaseTimeout(sTimeout, databaseTimeout);
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug($"Querying database: {Description}.  {DiagnosticsFileInfo.FullName} (line {LineNumber})");
            // Replacement happens at run time rather than in the constructor. If Run is called a
            // second time, it works on text that is already substituted.
            query = ReplacePlaceholders(query);
            // If either message flag is set, the task goes to the message path and returns. Result
            // sets are written only when both flags are false.
            if (outputMessages || outputMessageIsFile)
            {
                log.LogDebug($"   Outputting messages");
                RunOutputMessages(zipStream, dupWatcher);
                return;
            }
            RunOutputResultset(zipStream, dupWatcher);
        }

        private string ReplacePlaceholders(string query)
        {
            string result = query;
            if (String.IsNullOrEmpty(query))
            {
                return result;
            }
            if (connectToMaster)
            {
                string databaseName = sqlDataProvider.InitialCatalog;
                result = result.Replace("@@DATABASE_NAME@@", databaseName);
            }
            return result;
        }

        private void RunOutputMessages(IZipArchive zipStream, IDictionary<string, string> duplicatesWatcher)
        {
            string tempFileName;
            StreamWriter txtFile;
            try
            {
                tempFileName = null;
                // A temp file is created only when messages are written out as text. In file mode
                // the path is instead taken from a server message further down.
                if (!outputMessageIsFile)
                {
                    tempFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                }
                try
                {
                    txtFile = null;
                    if (!outputMessageIsFile)
                    {
                        txtFile = new StreamWriter(File.Open(tempFileName, FileMode.OpenOrCreate), Encoding.UTF8);
                    }

                    // "GO\r\n" is turned into "~" and then split on it. For example,
                    // "A\r\nGO\r\nB" becomes ["A\r\n", "B"]. A script with no GO line stays a
                    // single batch.
                    string[] query_splitted = query.Replace("GO\r\n", "~").Split('~');

                    using (SqlConnection sqlConnection = SqlConnectionCreate(connectToMaster))
                    {
                        // Every batch except the last runs first as a non-query with the
                        // configured timeout. With one batch the loop is skipped.
                        if (query_splitted.Length > 1)
                        {
                            for (int i = 0; i < query_splitted.Length - 1; i++)
                            {
                                using (SqlCommand sqlCommand = new SqlCommand(query_splitted[i], sqlConnection))
                                {
                                    sqlCommand.CommandTimeout = databaseTimeout;
                                    sqlCommand.ExecuteNonQuery();
                                }
                            }
                        }
                        // The handler is attached only after the setup batches, so it sees
                        // messages raised by the final batch. The lock serializes writes to the
                        // shared writer and variable.
                        sqlConnection.InfoMessage += (sender, args) =>
                        {
                            lock (this)
                            {
                                foreach (SqlError err in args.Errors)
                                {
                                    if (outputMessageIsFile)
                                    {
                                        // Each message overwrites the path, so the last message
                                        // received becomes the file that is added under
                                        // outputFile.
                                        tempFileName = err.Message;
                                    }
                                    else
                                    {
                                        txtFile.WriteLine(err.Message);
                                    }
                                }
                            }
                        };

                        using (SqlCommand sqlCommand = new SqlCommand(query_splitted[query_splitted.Length - 1], sqlConnection))
                        {
                            // A CommandTimeout of 0 lets the final batch run with no time limit,
                            // unlike the setup batches.
                            sqlCommand.CommandTimeout = 0;
                            sqlCommand.ExecuteNonQuery();
                        }

                    }

                    // The writer is closed before the file is handed to the archive, so buffered
                    // text reaches the disk first.
                    if (txtFile != null)
                    {
                        txtFile.Close();
                        txtFile.Dispose();
                    }
                    // When there is no path, for example in file mode with no messages, nothing is
                    // added.
                    if (!String.IsNullOrEmpty(tempFileName))
                    {
                        zipStream.AddFile(tempFileName, outputFile, duplicatesWatcher);
                    }
                }
                finally
                {
                    // Deletes whichever path tempFileName holds at this point, whether that is the
                    // generated temp file or a path taken from a message.
                    DeleteFile(tempFileName, log);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with the task's file and line, and the exception is not
                // rethrown.
                log.LogError($"Failed to execute T-SQL on the database ({Description}).  {DiagnosticsFileInfo.FullName} (line {LineNumber}).  Error: {ex}");
                return;
            }
        }

        /// <summary>
        /// Writes the last batch's result sets as CSV entries. Setup batches run first, exactly as
        /// on the message path.
        /// </summary>
        private void RunOutputResultset(IZipArchive zipStream, IDictionary<string, string> duplicatesWatcher)
        {
            try
            {
                string[] query_splitted = query.Replace("GO\r\n", "~").Split('~');

                using (SqlConnection sqlConnection = SqlConnectionCreate(connectToMaster))
                {
                    if (query_splitted.Length > 1)
                    {
                        for (int i = 0; i < query_splitted.Length - 1; i++)
                        {
                            using (SqlCommand sqlCommand = new SqlCommand(query_splitted[i], sqlConnection))
                            {
                                sqlCommand.CommandTimeout = databaseTimeout;
                                sqlCommand.ExecuteNonQuery();
                            }
                        }
                    }

                    // One temp file is rewritten for every result set and deleted in the finally
                    // block below.
                    string tempFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

                    string cmd_str = query_splitted[query_splitted.Length - 1];
                    try
                    {
                        // Row cap per CSV file. The MaxCountOfRowsInFile app setting overrides it,
                        // and a missing or non-numeric setting throws, gets logged and leaves this
                        // default in place.
                        int maxCountOfRowsInFile = 1048575;

                        try
                        {
                            maxCountOfRowsInFile = int.Parse(ConfigurationManager.AppSettings["MaxCountOfRowsInFile"]);
                        }
                        catch (Exception ex)
                        {
                            log.LogError($"Cannot parse value from config, using default one. Error: {ex}");
                        }


                        using (SqlCommand sqlCommand = new SqlCommand(cmd_str, sqlConnection))
                        {
                            sqlCommand.CommandTimeout = databaseTimeout;
                            // With SequentialAccess, columns must be read in ascending order.
                            // DataReaderToCSV reads reader[i] from 0 upward, which matches.
                            using (SqlDataReader reader = sqlCommand.ExecuteReader(CommandBehavior.SequentialAccess))
                            {
                                int counter = 0;
                                // The do-while always writes the first result set. Further sets
                                // are read only when multipleResultSets is true.
                                do
                                {
                                    string zipCsvEntryfilePath = outputFile;
                                    // The first set keeps outputFile unchanged; later sets put the
                                    // counter before the extension. With "result.csv", the second
                                    // set is named "result.2.csv". A name with no dot, or with its
                                    // only dot at index 0, gets the counter appended, giving
                                    // "result.2" or ".csv.2".
                                    if (counter++ > 0)
                                    {
                                        int extensionPosition = outputFile.LastIndexOf('.');
                                        if (extensionPosition > 0)
                                        {
                                            zipCsvEntryfilePath = new StringBuilder(outputFile.Length + 2)
                                                .Append(outputFile.Substring(0, extensionPosition))
                                                .Append('.')
                                                .Append(counter)
                                                .Append(outputFile.Substring(extensionPosition))
                                                .ToString();
                                        }
                                        else
                                        {
                                            zipCsvEntryfilePath = outputFile + "." + counter;
                                        }
                                    }
                                    // FileMode.Create truncates the temp file, so each pass starts
                                    // with an empty file.
                                    using (FileStream fs = File.Open(tempFileName, FileMode.Create))
                                    {
                                        using (StreamWriter csvFile = new StreamWriter(fs, Encoding.UTF8))
                                        {
                                            DataReaderToCSV(reader, csvFile, maxCountOfRowsInFile);
                                        }
                                    }

                                    zipStream.AddFile(tempFileName, zipCsvEntryfilePath, duplicatesWatcher);
                                } while (multipleResultSets && reader.NextResult());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error in the final batch or in CSV writing is logged with the batch
                        // text, and the outer handler is not reached.
                        log.LogError($"Error occured during running Database query task for {cmd_str}. Error: {ex}");
                    }
                    finally
                    {
                        try
                        {
                            // A failed delete is ignored.
                            File.Delete(tempFileName);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from connecting or from the setup batches.
                log.LogError($"Failed to query the database ({Description}).  {DiagnosticsFileInfo.FullName} (line {LineNumber}). Error: {ex}");
            }
        }

        /// <summary>
        /// Writes a header line of escaped column names, then at most maxNumber rows, all
        /// comma-separated. The caller owns both the reader and the writer.
        /// </summary>
        public static void DataReaderToCSV(IDataReader reader, TextWriter csvStream, int maxNumber)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            if (csvStream == null)
            {
                throw new ArgumentNullException(nameof(csvStream));
            }

            bool first = true;
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (!first)
                {
                    csvStream.Write(",");
                }
                first = false;
                csvStream.Write(Utils.EscapeCsvString(reader.GetName(i)));
            }

            csvStream.WriteLine();
            int numberOfRows = maxNumber;
            // Read() is evaluated before the cap is checked, so once the cap is reached one more
            // row is read but not written.
            while (reader.Read() && numberOfRows > 0)
            {
                numberOfRows--;
                first = true;
                for (Int32 i = 0; i < reader.FieldCount; i++)
                {
                    object value = reader[i];
                    if (!first)
                    {
                        csvStream.Write(",");
                    }
                    first = false;
                    if (!Convert.IsDBNull(value))
                    {
                        // DateTime values use the round-trip "O" format, so the text keeps full
                        // precision and its offset kind.
                        if (value is DateTime)
                        {
                            csvStream.Write(Utils.EscapeCsvString(Convert.ToDateTime(value).ToString("O").Trim()));
                        }
                        else if (value is byte[])
                        {
                            // Binary values are summarized rather than dumped. For example, a
                            // 16-byte value is written as System.Byte[16].
                            csvStream.Write("System.Byte[{0}]", (value as byte[]).Length);
                        }
                        else if ((value is decimal) || (value is double) || (value is float))
                        {
                            // Numbers use the current culture's text with commas turned into dots,
                            // so "3,5" is written as "3.5". This field is not escaped.
                            csvStream.Write(value.ToString().Replace(',', '.'));
                        }
                        else
                        {
                            // Trailing whitespace, such as padding from fixed-width char columns,
                            // is trimmed before escaping.
                            csvStream.Write(Utils.EscapeCsvString(value.ToString().TrimEnd()));
                        }
                    }
                    else
                    {
                        // A database null is written as the literal NULL, which sets it apart from
                        // an empty string.
                        csvStream.Write("NULL");
                    }
                }
                csvStream.WriteLine();

                // This warning is logged only when the cap is Int32.MaxValue and it has been used
                // up.
                if (numberOfRows == 0 && maxNumber == Int32.MaxValue)
                {
                    log.LogWarning($"Max number of lines has reached. This check added to avoid writing to csv file billions of table rows.");
                }
            }
        }
    }
}
