/*
 * Wraps one SQLite connection to the system database, opened in the constructor from the path it
 * is given. Exec runs a query into a fresh DataTable or runs a statement with no result. The
 * statement form joins the transaction held in m_localTransaction while one is open. Every failure
 * is rethrown as app_exception with a numeric code and a severity, so the UInt32 results are 0
 * whenever a method returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;

namespace ValteMex.PelvaRen.WebAccess.Core
{
    public class db_system
    {
        /// <summary>
        /// Public and replaced by Reset, so outside code holding it may keep a closed connection.
        /// </summary>
        public SQLiteConnection m_db;
        private readonly string m_dbConnStr;
        private const int SUCCESS = 0;
        private const int ERROR_OCCURRED = 1;
        private readonly string m_LicFilePath = null; 
        private SQLiteTransaction m_localTransaction = null;

        private readonly SWEventLogging mMyEventLog;

        /// <summary>
        /// The source and description are separated by a blank line before being written as an
        /// error entry.
        /// </summary>
        private void LogErrorEvent(string ErrSource, string ErrorDescription)
        {
            SWEventLogging.WriteEntryAndLogToFile(ErrSource + "\r\n\r\n" + ErrorDescription, EventLogEntryType.Error);
        }
      
       private void LogInfoEvent(string Message)
        {
            SWEventLogging.WriteEntryAndLogToFile(Message, EventLogEntryType.Information);
        }
    
        public db_system(string sDBPath)
        {
            // Kept so that Reset can reopen the same database.
            m_dbConnStr = "data source=" + sDBPath;

            try
            {
                m_db = new SQLiteConnection(m_dbConnStr);
                m_db.Open();
           
            }
            catch (SQLiteException ex)
            {
              
                // SQLite errors and all other errors get the same code, 10, and differ only in
                // message.
                throw new app_exception(10, "System SQLite database initialization failure.", app_exception.errSeverity.Critical, true, ex.Message);
            }
            catch (Exception ex)
            {
                
                throw new app_exception(10, "System database initialization failure.", app_exception.errSeverity.Critical, true, ex.Message);
            }

        }

        /// <summary>
        /// Skips closing when the connection is null or already closed, but logs the close message
        /// either way.
        /// </summary>
        public void Destroy()
        {

            // Close db if its open.
            //
            if ((m_db != null) && (m_db.State != ConnectionState.Closed))
            {
                try
                {
                    m_db.Close();
                }
                catch (Exception ex)
                {
                    throw new app_exception(11, "System database could not be closed.", app_exception.errSeverity.Warning, true, ex.Message);
                }
            }
            LogInfoEvent("System database closed.");
            

            m_db = null;
        }

        /// <summary>
        /// Parameters are bound by name from the dictionary, so their keys must match the
        /// placeholders in sSQL.
        /// </summary>
        public UInt32 Exec(string sSQL, ref DataTable dt, Dictionary<string, string> @params = null)
        {
            SQLiteDataAdapter da;
            SQLiteCommand cmd;
            UInt32 uiResult;

            try
            {
                da = new SQLiteDataAdapter();
                cmd = this.m_db.CreateCommand();
                cmd.CommandText = sSQL;

                if (@params != null)
                {
                    foreach (var item in @params)
                    {
                        cmd.Parameters.AddWithValue(item.Key, item.Value);
                    }
                }

                da.SelectCommand = cmd;
                // A new table replaces whatever the caller passed in, so the argument may be null.
                dt = new DataTable();
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw new app_exception(4, "System database general exception.", app_exception.errSeverity.Critical, true, ex.Message);
            }
            finally
            {
                da = null;
            }

            uiResult = 0;
            return uiResult;
        }
        public UInt32 Exec(string sSQL, Dictionary<string, string> @params = null)
        {
            SQLiteCommand cmd;
            UInt32 uiResult;

            try
            {
                // Commands built here run inside the open transaction, if there is one, so they
                // commit or roll back with it.
                cmd = new SQLiteCommand(sSQL, this.m_db);

                if (this.m_localTransaction != null)
                {
                    cmd.Transaction = this.m_localTransaction;
                }

                if (@params != null)
                {
                    foreach (var item in @params)
                    {
                        cmd.Parameters.AddWithValue(item.Key, item.Value);
                    }
                }
                cmd.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                throw new app_exception(4, "System database general exception.", app_exception.errSeverity.Critical, true, ex.Message);
            }
            finally
            {
                cmd = null;
            }

            uiResult = 0;
            return uiResult;
        }

        /// <summary>
        /// Closing first means a close failure stops the method with code 12 before any new
        /// connection is made.
        /// </summary>
        public void Reset()
        {

            try
            {
                m_db.Close();
            }
            catch (Exception ex)
            {
                throw new app_exception(12, "System database reset failure.  (System database could not be closed).", app_exception.errSeverity.Warning, true, ex.Message);
            }
            m_db = null;
            try
            {
                m_db = new SQLiteConnection(m_dbConnStr);
                m_db.Open();
            }
            catch (Exception ex)
            {
                throw new app_exception(13, "System database reset failure.  (System database could not be initialized).", app_exception.errSeverity.Critical, true, ex.Message);
            }
        }
        public UInt32 BeginTrans()
        {
            try
            {
                // Only one transaction is tracked, and it is overwritten if BeginTrans is called
                // again.
                this.m_localTransaction = this.m_db.BeginTransaction();
            }
            catch (Exception ex)
            {
                throw new app_exception(4, "System database general exception.", app_exception.errSeverity.Critical, true, ex.Message);
            }

            return 0;
        }
        public UInt32 CommitTrans()
        {
            try
            {
                // With no open transaction this line fails, and the failure surfaces as code 4.
                this.m_localTransaction.Commit();
                
            }
            catch (Exception ex)
            {
                throw new app_exception(4, "System database general exception.", app_exception.errSeverity.Critical, true, ex.Message);
            }
            finally
            {
                // The field is cleared even when the commit fails, so later statements run outside
                // any transaction.
                this.m_localTransaction = null;
            }

            return 0;
        }
        public UInt32 RollbackTrans()
        {
            try
            {
                this.m_localTransaction.Rollback();
                
            }
            catch (Exception ex)
            {
                throw new app_exception(4, "System database general exception.", app_exception.errSeverity.Critical, true, ex.Message);
            }
            finally
            {
                // The field is cleared even when the rollback fails, which leaves no transaction
                // to retry.
                this.m_localTransaction = null;
            }
            
            return 0;
        }
    }
}
