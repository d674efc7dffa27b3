/*
 * Runs a T-SQL script taken from a task node and stores what it produces in the diagnostics
 * archive. The constructor reads the output name, mode switches and timeout from the node's
 * attributes, and the script from its inner text. Run first replaces the @@DATABASE_NAME@@
 * placeholder, then takes one of two paths. The messages path captures SQL Server info messages
 * into a text file, or takes the last message as a file path. The result-set path writes each
 * result set to CSV through DataReaderToCSV. Both paths split the script at GO lines, run the
 * leading batches without output and feed the output from the last batch only.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.IoC;


namespace ValteMex.Diags.Extensions.Common
{
    public class DatabaseQueryTask : DatabaseTasksBase
    {
        private static readonly ILogger log = Installer.GetLogger<DatabaseQueryTask>();
        private readonly string outputFile;
        /// <summary>
        /// Not readonly because Run overwrites it with the placeholder-replaced text, so any later
        /// Run works on the already replaced query.
        /// </summary>
        private string query;
        private readonly bool outputMessages;
        private readonly bool outputMessageIsFile;
        private readonly bool multipleResultSets;
        private readonly bool connectToMaster;
        /// <summary>
        /// Starts at 300 seconds and is then passed as the fallback to GetDatabaseTimeout, which
        /// may replace it with the node or app.config value.
        /// </summary>
        private readonly int databaseTimeout = 300; // default timeout

        public DatabaseQueryTask(XmlNode node, SqlDatabaseProvider sqlDatabaseProvider) : base(node, sqlDatabaseProvider)
        {
            // Unlike the other attributes, the output name is read with allowMissing false; it
            // becomes the entry name inside the archive.
            outputFile = GetAttribute(node, "OutputFile", false);
            outputMessages = GetAttributeAsBool(node, "OutputMessages", true);
            outputMessageIsFile = GetAttributeAsBool(node, "OutputMessageIsFile", true);
            multipleResultSets = GetAttributeAsBool(node, "MultipleResultSets", true);
            connectToMaster = GetAttributeAsBool(node, "ConnectToMaster", /*allowMissing:*/true);

            string timeout = GetAttribute(node, "DatabaseTimeoutSeconds",  /*allowMissing:*/true);

            // The SQL is the element's whole inner text, not an attribute.
            query = node.InnerText;
            
            // A missing or unparsable DatabaseTimeoutSeconds attribute falls through to app.config
            // and then to the 300-second default.
            databaseTimeout = GetDatabaseTimeout(timeout, databaseTimeout);
        }

        public override void Run(IZipArchive zipStream,
            IDictionary<string, string> dupWatcher, 
            IDictionary<string, object> runtimeParams)
        {
            log.LogDebug($"Querying database: {Description}.  {DiagnosticsFileInfo.FullName} (line {LineNumber})");
            query = ReplacePlaceholders(query);
            // Either message flag selects the messages path; result sets are written as CSV only
            // when both flags are false.
            if (outputMessages || outputMessageIsFile)
            {
                log.LogDebug("   Outputting messages");
                RunOutputMessages(zipStream, dupWatcher);
            }
            else
            {
                RunOutputResultset(zipStream, dupWatcher);
            }
        }

        private string ReplacePlaceholders(string query)
        {
            var result = query;
            if (string.IsNullOrEmpty(query))
            {
                return result;
            }

            // The placeholder is filled only when the task connects to master, so a script running
            // there can still name the configured database, taken from InitialCatalog.
            if (connectToMaster)
            {
                string databaseName = sqlDataProvider.InitialCatalog;
                result = result.Replace("@@DATABASE_NAME@@", databaseName);
            }

            return result;
        }


        /// <summary>
        /// Output messages _or_ resultset. This mode will output each to a seperate file
        /// </summary>
        /// <param name="zipStream"></param>
        private void RunOutputMessages(IZipArchive zipStream, IDictionary<string, string> duplicatesWatcher)
        {
            try
            {
                // Stays null in file mode, where a message supplies the file name; otherwise a
                // fresh random temp path receives the messages.
                string tempFileName = null;
                if (!outputMessageIsFile)
                {
                    tempFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                }

                try
                {
                    StreamWriter txtFile = null;
                    if (!outputMessageIsFile)
                    {
                        txtFile = new StreamWriter(File.Open(tempFileName, FileMode.OpenOrCreate), Encoding.UTF8);
                    }

                    // Turns out [GO\r\n] is a sacred instruction to SqlServer and we are not allowed to pass it as a SQL statement.
                    // Thus, we first split the query by [GO\r\n] expression then pass all query parts into SqlServer.
                    string[] queryParts = query.Replace("GO\r\n", "~").Split('~');

                    using (SqlConnection conn = SqlConnectionCreate(connectToMaster))
                    {
                        // but only if there are more than one query parts. Otherwise passing the query simply without splitting, it will normally work.
                        if (queryParts.Length > 1)
                        {
                            // Every part but the last runs here as a plain batch with the
                            // configured timeout, and its output is not captured; a script with
                            // two GO lines yields three parts, the first two run here and the
                            // third below.
                            for (int qpart = 0; qpart < queryParts.Length - 1; qpart++)
                            {
                                using (var cmd = new SqlCommand(queryParts[qpart], conn))
                                {
                                    cmd.CommandTimeout = databaseTimeout;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }

                        // The handler is attached only after the leading batches, so it receives
                        // messages from the last batch alone; the lock serialises its writes.
                        conn.InfoMessage += (sender, args) =>
                        {
                            lock (this)
                            {
                                foreach (SqlError sqlError in args.Errors)
                                {
                                    // In file mode each message overwrites tempFileName, so the
                                    // last message received becomes the path of the file added to
                                    // the archive; with no message the name stays null and nothing
                                    // is added.
                                    if (outputMessageIsFile)
                                    {
                                        tempFileName = sqlError.Message;
                                    }
                                    else
                                    {
                                        txtFile.WriteLine(sqlError.Message);
                                    }
                                }
                            }
                        };

                        using (var cmd = new SqlCommand(queryParts[queryParts.Length - 1], conn))
                        {
                            // CommandTimeout 0 means no time limit for this final batch in
                            // SqlClient.
                            cmd.CommandTimeout = 0;
                            cmd.ExecuteNonQuery();
                        }
                    }

                    // The writer is closed before the file goes to the archive, so all buffered
                    // text is flushed to disk.
                    if (txtFile != null)
                    {
                        txtFile.Close();
                        txtFile.Dispose();
                    }

                    if (!string.IsNullOrEmpty(tempFileName))
                    {
                        zipStream.AddFile(tempFileName, outputFile, duplicatesWatcher);
                    }
                }
                finally
                {
                    DeleteFile(tempFileName, log);
                }
            }
            catch (Exception ex)
            {
                // Every failure on this path, including connection errors, is logged with the
                // task's description, source file and line rather than thrown to Run's caller.
                log.LogError($"Failed to execute T-SQL on the database ({Description}).  {DiagnosticsFileInfo.FullName} (line {LineNumber}).  Error: {ex}");
            }
        }

        /// <summary>
        /// Output resultset as csv file. Specifying output file name.
        /// </summary>
        /// <param name="zipStream"></param>
        private void RunOutputResultset(IZipArchive zipStream, IDictionary<string, string> duplicatesWatcher)
        {
            try
            {
                // Turns out [GO\r\n] is a sacred instruction to SqlServer and we are not allowed to pass it as a SQL statement.
                // Thus, we first split the query by [GO\r\n] expression then pass all query parts into SqlServer.
                string[] queryParts = query.Replace("GO\r\n", "~").Split('~');

                // Opens against master or the configured database depending on ConnectToMaster;
                // the connection stays open until every result set has been written.
                using (SqlConnection conn = SqlConnectionCreate(connectToMaster))
                {
                    // but only if there are more than one query parts. Otherwise passing the query simply without splitting, it will normally work.
                    if (queryParts.Length > 1)
                    {
                        for (int qpart = 0; qpart < queryParts.Length - 1; qpart++)
                        {
                            using (var cmd = new SqlCommand(queryParts[qpart], conn))
                            {
                                cmd.CommandTimeout = databaseTimeout;
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }

                    // One temp path serves every result set: each pass recreates it with
                    // FileMode.Create and hands it to the archive before the next result set is
                    // read.
                    string tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    string outputQuery = queryParts[queryParts.Length - 1];

                    try
                    {
                        try
                        {
                            // Row limit per CSV file when MaxCountOfRowsInFile is missing or not
                            // an integer; int.Parse throws in both cases and the catch below keeps
                            // this value.
                            int rows = 1048575;

                            try  // Maximum count of csv file rows can be configured in App.config file
                            {
                                rows = int.Parse(ConfigurationManager.AppSettings["MaxCountOfRowsInFile"]);
                            }
                            catch (Exception ex)
                            {
                                log.LogError($"Cannot parse value from config, using default one. Error: {ex}");
                            }

                            using (var cmd = new SqlCommand(outputQuery, conn))
                            {
                                cmd.CommandTimeout = databaseTimeout;  // Adding timeout according to the value from diags for a database task

                                // SequentialAccess streams each row's columns, which
                                // DataReaderToCSV meets by reading every column once in ascending
                                // order.
                                using (var resultReader = cmd.ExecuteReader(CommandBehavior.SequentialAccess))
                                {
                                    int resultCounter = 0;
                                    do
                                    {
                                        string outFile = outputFile;
                                        // The first result set keeps outputFile, and later ones
                                        // get their counter inserted before the extension. With
                                        // result.csv, the second set becomes result.2.csv and the
                                        // third result.3.csv. When there is no dot, or the dot
                                        // comes first as in .csv, the counter is appended instead,
                                        // giving result.2 or .csv.2.
                                        if (resultCounter++ > 0)
                                        {
                                            //  if we got more than one resultset, write the additional resultsets to xxx-1, xxx-2, xxx-3
                                            int extensionIndex = outputFile.LastIndexOf('.');
                                            if (extensionIndex > 0)
                                            {
                                                outFile = new StringBuilder(outputFile.Length + 2)
                                                    .Append(outputFile.Substring(0, extensionIndex)).Append('.')
                                                    .Append(resultCounter)
                                                    .Append(outputFile.Substring(extensionIndex)).ToString();
                                            }
                                            else
                                            {
                                                outFile = outputFile + "." + resultCounter;
                                            }
                                        }
                                        //  Create temp csv file with sql reader data
                                        using (FileStream fileStream = File.Open(tempFile, FileMode.Create))
                                        {
                                            using (var textFile = new StreamWriter(fileStream, Encoding.UTF8))
                                            {
                                                DataReaderToCSV(resultReader, textFile, rows);
                                            }
                                        }

                                        // With MultipleResultSets false the loop stops after the
                                        // first result set, even if more follow.
                                        zipStream.AddFile(tempFile, outFile, duplicatesWatcher);
                                    } while (multipleResultSets && resultReader.NextResult());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors while reading or writing are logged here, so the finally
                            // below still removes the temp file.
                            log.LogError($"Error occured during running Database query task for {outputQuery}. Error: {ex}");
                        }
                    }
                    finally
                    {
                        // after finished, delete temp csv file
                        try { File.Delete(tempFile); }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                log.LogError($"Failed to query the database ({Description}).  {DiagnosticsFileInfo.FullName} (line {LineNumber}). Error: {ex}");
            }
        }

        /// <summary>
        /// Writes one header line of escaped column names, then at most maxNumber data rows, one
        /// CSV line per row. A maxNumber of zero or less gives the header only. Both arguments must
        /// be non-null, and the reader must already sit on a result set.
        /// </summary>
        public static void DataReaderToCSV(IDataReader reader, TextWriter csvStream, int maxNumber)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            if (csvStream == null) throw new ArgumentNullException("csvStream");

            // write the headers.
            bool firstCol = true;
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (!firstCol)
                {
                    csvStream.Write(",");
                }
                firstCol = false;
                csvStream.Write(Utils.EscapeCsvString(reader.GetName(i)));
            }
            csvStream.WriteLine();

            // Counts down the rows still allowed; at zero the loop ends.
            int counter = maxNumber;

            while (reader.Read() && counter > 0)
            {
                counter--;
                firstCol = true;
                for (int colIndex = 0; colIndex < reader.FieldCount; colIndex++)
                {
                    object val = reader[colIndex];

                    if (!firstCol)
                    {
                        csvStream.Write(",");
                    }
                    firstCol = false;
                    // DBNull is written as the bare word NULL, without going through
                    // EscapeCsvString.
                    if (!Convert.IsDBNull(val))
                    {
                        if (val is DateTime)
                        {
                            // Dates use the culture-independent round-trip O format, with seven
                            // fractional second digits and the kind suffix.
                            csvStream.Write(Utils.EscapeCsvString(Convert.ToDateTime(val).ToString("O").Trim()));
                        }
                        else if (val is byte[])
                        {
                            // Binary contents are not written out; a 16-byte value appears as
                            // System.Byte[16].
                            csvStream.Write("System.Byte[{0}]", ((byte[]) val).Length);
                        }
                        else if (val is decimal || val is double || val is float)
                        {
                            // Numbers use the current culture's ToString with any comma turned
                            // into a dot, so 1,5 under a comma culture becomes 1.5; they are not
                            // escaped.
                            csvStream.Write(val.ToString().Replace(',', '.'));
                        }
                        else
                        {
                            // Other values are escaped and lose trailing whitespace, such as the
                            // padding of fixed-width char columns.
                            csvStream.Write(Utils.EscapeCsvString(val.ToString().TrimEnd()));
                        }
                    }
                    else
                    {
                        csvStream.Write("NULL");
                    }
                }
                csvStream.WriteLine();

                if (counter == 0 && maxNumber == int.MaxValue)
                {
                    log.LogWarning(
                        "Max number of lines has reached. This check added to avoid writing to csv file billions of table rows.");
                }
            }

        }

        /// <summary>
        /// Registers DatabaseQueryTask with the plugin provider under a single key pairing the
        /// machine definitions extension with the name database.
        /// </summary>
        public class TaskMetadata : TaskMetadata<DatabaseQueryTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    // A new array is built on each read of the property.
                    return new[]
                    {
                        new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "database")
                    };
                }
            }
        }
    }
}
