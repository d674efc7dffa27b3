/*
 * Runs one non-query SQL statement through the inner System.Data.SQLite connection of a
 * SQLiteConnection. Instead of throwing to the caller, it records any failure as a SQLiteErrorImpl
 * in that connection's Errors list.
 */
using System;
using System.Runtime.InteropServices;

using log4net;

using ValteMex.SyslogServer.Engine.Definitions;

namespace ValteMex.SyslogServer.Engine.Implementation.SQLite
{
    [ComVisible(true)]
    [Guid("DDAD132F-B9F0-492C-8C39-7A30C4E372CC")]
    public class SQLiteCommandImpl : SQLiteCommand
    {
        public SQLiteConnection ActiveConnection { get; set; }
        public string CommandText { get; set; }
        public int CommandTimeout { get; set; }

        public void Execute()
        {
            try
            {
                // The precondition checks throw inside the try, so an empty CommandText is
                // reported through Errors like any SQL failure.
                if(string.IsNullOrEmpty(CommandText))
                {
                    throw new ArgumentNullException("The CommandText property on SQLiteCommandImpl must be set before calling Execute method.");
                }

                if(ActiveConnection == null)
                {
                    throw new ArgumentNullException("The ActiveConnection property on SQLiteCommandImpl must be set before calling Execute method.");
                }

                // Execute never opens the connection, so calling it before Open ends up as a
                // recorded error instead of a run.
                var sqlCommand = new System.Data.SQLite.SQLiteCommand(CommandText, ActiveConnection.SQLiteConnection);
                sqlCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                SQLiteErrorImpl errorToAdd = new SQLiteErrorImpl();
                errorToAdd.Number = ex.HResult;
                errorToAdd.Description = ex.Message;

                // Execute never clears Errors, so entries pile up across commands until the next
                // Open clears them.
                ActiveConnection.Errors.Add(errorToAdd);
            }
        }
    }
}
