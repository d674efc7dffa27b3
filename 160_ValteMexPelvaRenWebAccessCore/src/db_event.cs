using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;

namespace ValteMex.PelvaRen.WebAccess.Core
{
    /// <summary>
    /// The event database (SQLite), read page by page for the event grid. Failures of the paged
    /// calls are pushed on the owning core's error stack and reported as 1.
    /// </summary>
    public class db_event
    {
        public SQLiteConnection m_db;
        private readonly app_Core m_core;

        /// <summary>
        /// Opens the connection at once, so a bad path fails here with code 14.
        /// </summary>
        public db_event(string sDBPath, app_Core core)
        {
            m_core = core;
            try
            {
                m_db = new SQLiteConnection("data source=" + sDBPath);
                m_db.Open();
            }
            catch (Exception ex)
            {
                throw new app_exception(14, "Event database initialization failure.", app_exception.errSeverity.Critical, true, ex.Message);
            }
        }

        public void Destroy()
        {
            if ((m_db != null) && (m_db.State != ConnectionState.Closed))
            {
                try
                {
                    m_db.Close();
                }
                catch (Exception ex)
                {
                    throw new app_exception(15, "Event database could not be closed.", app_exception.errSeverity.Warning, true, ex.Message);
                }
            }
            SWEventLogging.WriteEntryAndLogToFile("Event database closed.", EventLogEntryType.Information);
            m_db = null;
        }

        /// <summary>
        /// Fills a fresh DataTable; any failure is app_exception code 4.
        /// </summary>
        public UInt32 Exec(string sSQL, ref DataTable dt)
        {
            try
            {
                dt = new DataTable();
                new SQLiteDataAdapter(new SQLiteCommand(sSQL, m_db)).Fill(dt);
            }
            catch (Exception ex)
            {
                throw new app_exception(4, "Event database general exception.", app_exception.errSeverity.Critical, true, ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// Runs a COUNT query.
        /// </summary>
        public UInt32 GetEventCountEx(string sTable, string sSQL, ref UInt32 count)
        {
            try
            {
                count = Convert.ToUInt32(new SQLiteCommand(sSQL, m_db).ExecuteScalar());
                return 0;
            }
            catch (Exception ex)
            {
                PushError(sTable, sSQL, ex);
                count = 0;
                return 1;
            }
        }

        /// <summary>
        /// Returns n rows of the query from row offset (0-based) in a table named after sTable;
        /// recordCount is the number of rows the query gives in all.
        /// </summary>
        public UInt32 GetEventsEx(string sTable, string sSQL, UInt32 offset, UInt32 n, ref DataTable dt, ref UInt32 recordCount)
        {
            try
            {
                using (SQLiteDataReader reader = new SQLiteCommand(sSQL, m_db).ExecuteReader())
                {
                    var table = new DataTable(sTable);
                    for (int c = 0; c < reader.FieldCount; c++)
                        table.Columns.Add(reader.GetName(c), reader.GetFieldType(c));

                    UInt32 row = 0;
                    var values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        if (row >= offset && row < offset + n)
                        {
                            reader.GetValues(values);
                            table.Rows.Add(values);
                        }
                        row++;
                    }
                    dt = table;
                    recordCount = row;
                }
                return 0;
            }
            catch (Exception ex)
            {
                PushError(sTable, sSQL, ex);
                return 1;
            }
        }

        /// <summary>
        /// Finds the first row after position offset (1-based positions) that holds the term in
        /// one of the columns; matchedIndex is its position.
        /// </summary>
        public UInt32 FindNextEx(string sTable, string sSQL, UInt32 offset, UInt32 n, string searchTerm, List<string> columns, ref UInt32 matchedIndex)
        {
            return Find(sTable, sSQL, searchTerm, columns, position => position > offset, true, ref matchedIndex);
        }

        /// <summary>
        /// Finds the last row before position offset that holds the term in one of the columns.
        /// </summary>
        public UInt32 FindPreviousEx(string sTable, string sSQL, UInt32 offset, UInt32 n, string searchTerm, List<string> columns, ref UInt32 matchedIndex)
        {
            return Find(sTable, sSQL, searchTerm, columns, position => position < offset, false, ref matchedIndex);
        }

        /// <summary>
        /// 0 when the query runs, 1 when the database refuses it.
        /// </summary>
        public UInt32 TestFilter(string sSQL)
        {
            try
            {
                using (SQLiteDataReader reader = new SQLiteCommand(sSQL, m_db).ExecuteReader())
                    reader.Read();
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        private UInt32 Find(string sTable, string sSQL, string searchTerm, List<string> columns, Func<UInt32, bool> inRange, bool first, ref UInt32 matchedIndex)
        {
            UInt32 found = 0;
            try
            {
                using (SQLiteDataReader reader = new SQLiteCommand(sSQL, m_db).ExecuteReader())
                {
                    UInt32 position = 0;
                    while (reader.Read())
                    {
                        position++;
                        if (!inRange(position) || !RowContains(reader, searchTerm, columns))
                            continue;
                        found = position;
                        if (first)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                PushError(sTable, sSQL, ex);
                return 1;
            }

            if (found == 0)
                return 1;
            matchedIndex = found;
            return 0;
        }

        private static bool RowContains(SQLiteDataReader reader, string searchTerm, List<string> columns)
        {
            for (int c = 0; c < reader.FieldCount; c++)
            {
                if (columns != null && columns.Count > 0 && !columns.Contains(reader.GetName(c)))
                    continue;
                if (Convert.ToString(reader.GetValue(c)).IndexOf(searchTerm, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
            return false;
        }

        private void PushError(string sTable, string sSQL, Exception ex)
        {
            m_core.PushError(new app_exception(4, "Event database general exception.", app_exception.errSeverity.Critical, true,
                ex.Message + " [" + sTable + " SQL: " + sSQL + "]"));
        }
    }
}
