/*
 * Adapts a System.Data.SQLite connection to the COM-visible contract. Open copies ConnectionString
 * inward, clears earlier errors, tracks progress in State and records failures in Errors instead
 * of throwing them. Close shuts the inner connection and marks it closed.
 */
using System;
using System.Runtime.InteropServices;

using ValteMex.SyslogServer.Engine.Definitions;

namespace ValteMex.SyslogServer.Engine.Implementation.SQLite
{
    [ComVisible(true)]
    [Guid("BD896B0D-2DA9-4151-A0C1-7685FF36587B")]
    public class SQLiteConnectionImpl : SQLiteConnection
    {
        /// <summary>
        /// Explicit implementation, reachable only through a SQLiteConnection cast; the one
        /// instance is reused across every Open and Close.
        /// </summary>
        System.Data.SQLite.SQLiteConnection SQLiteConnection.SQLiteConnection { get; } = new System.Data.SQLite.SQLiteConnection();
        public string ConnectionString { get; set; }
        public int CommandTimeout { get; set; }
        public int ConnectionTimeout { get; set; }
        public SQLiteObjectStateEnum State { get; set; }
        public SQLiteErrors Errors { get; } = new SQLiteErrorsImpl();

        public void Open()
        {
            // Unlike open failures, an empty connection string throws to the caller rather than
            // landing in Errors.
            if (string.IsNullOrEmpty(ConnectionString))
            {
                throw new ArgumentNullException("The ConnectionString property on SQLiteConnectionImpl must be set before opening a connection.");
            }

            (this as SQLiteConnection).SQLiteConnection.ConnectionString = ConnectionString;
            // Clearing before the attempt means that, after Open, the list holds at most this
            // attempt's failure.
            Errors.Clear();

            try
            {
                State = SQLiteObjectStateEnum.sqliteStateConnecting;
                (this as SQLiteConnection).SQLiteConnection.Open();
                State = SQLiteObjectStateEnum.sqliteStateOpen;
            }
            catch(Exception ex)
            {
                SQLiteErrorImpl errorToAdd = new SQLiteErrorImpl();
                errorToAdd.Number = ex.HResult;
                errorToAdd.Description = ex.Message;
                Errors.Add(errorToAdd);
                State = SQLiteObjectStateEnum.sqliteStateClosed;
            }
        }

        public void Close()
        {
            (this as SQLiteConnection).SQLiteConnection.Close();
            State = SQLiteObjectStateEnum.sqliteStateClosed;
        }
    }
}
