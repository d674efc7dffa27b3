/*
 * Runs one SQL script file as an update. Initialize must come before Execute; it takes the
 * connection from the service container and accepts only an SQLiteConnectionProvider. Execute then
 * splits the file into batches at GO lines and passes them together to ExecuteNonQueryTransaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.NTM.Common.UpdateScheme;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.Data.DataBaseUpdater.Updates
{
    internal class SqlMapUpdate : IUpdate
    {
        private readonly string filePath;
        private bool initialized = false;

        private ConnectionProviderBase connection;
        private SqlHelper helper;

        public string Name { get => "SqlMapUpdate"; }

        public void Execute()
        {
            if (!initialized)
                throw new InvalidOperationException("not initialized");

            var batches = GetBatches();

            helper.ExecuteNonQueryTransaction(batches);
        }

        public SqlMapUpdate(string fileName)
        {
            // The file must exist when the update is built, but it is read again when Execute
            // runs.
            if (!File.Exists(fileName))
                throw new ArgumentException("fileName");

            filePath = fileName;
        }

        /// <summary>
        /// <p>Expected service:</p>
        /// <list type="bullet">
        /// <item><description><see cref="SQLiteConnectionProvider">Connection</see></description></item>
        /// </list>
        /// </summary>
        /// <param name="serviceContainer"></param>
        public void Initialize(GenericServiceContainer serviceContainer)
        {
            connection = serviceContainer.GetService<ConnectionProviderBase>();
            if (connection == null || !(connection is SQLiteConnectionProvider))
                throw new InvalidOperationException("connection");

            helper = new SqlHelper(connection);
            initialized = true;
        }

        #region Private helpers

        private List<string> GetBatches()
        {
            // Each line is trimmed, so a line counts as a batch separator when its only text is go
            // in any case, such as GO or Go.
            var lines = (from line in File.ReadLines(filePath)
                         select line.Trim() into line
                         select (text: line, EndOfBatch: line.Equals("go", StringComparison.OrdinalIgnoreCase))).ToArray();

            var batches = new List<string>();

            StringBuilder sBuilder = new StringBuilder();
            foreach (var line in lines)
            {
                if (line.EndOfBatch)
                {
                    batches.Add(sBuilder.ToString());
                    sBuilder.Clear();
                }
                else
                {
                    sBuilder.AppendLine(line.text);
                }
            }

            // Text after the last separator forms a final batch, so CREATE..., GO, INSERT... gives
            // two batches. Two separators in a row, or one at the start, add an empty batch. Blank
            // lines after the last GO add a batch made only of line breaks.
            if (sBuilder.Length > 0)
                batches.Add(sBuilder.ToString());


            return batches;
        }

        #endregion
    }
}
