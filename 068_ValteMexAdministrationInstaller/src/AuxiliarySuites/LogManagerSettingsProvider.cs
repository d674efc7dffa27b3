/*
 * Answers, with one scalar SQL query, whether the database still holds legacy syslog or trap data
 * that the log analyzer install will not migrate. AnySyslogTraps supplies the query text, and
 * Query runs it and turns the scalar into a bool.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
   public class LogManagerSettingsProvider : ILogManagerSettingsProvider
   {
      private readonly ILogger log;

      public LogManagerSettingsProvider(Func<Type, ILogger> logerFactory)
      {
         this.log = logerFactory(this.GetType());
      }

      public bool AnySyslogTraps()
      {
         // The batch selects 1 only when all four tables exist and at least one of the log tables
         // has rows or one of the rule tables has an enabled rule; otherwise it selects 0.
         return this.Query(
            "\r\nIF\r\nEXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[Traps]') AND type in (N'U'))\r\nAND EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[SysLog]') AND type in (N'U'))\r\nAND EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[SysLogRules]') AND type in (N'U'))\r\nAND EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[TrapRules]') AND type in (N'U'))\r\nAND (\r\n\tEXISTS(SELECT * FROM SysLog)\r\n\tOR EXISTS(SELECT * FROM Traps)\r\n\tOR EXISTS(SELECT * FROM SysLogRules WHERE RuleEnabled = 1)\r\n\tOR EXISTS(SELECT * FROM TrapRules WHERE RuleEnabled = 1)\r\n)\r\nBEGIN\r\n\tSELECT 1\r\nEND\r\nELSE\r\nBEGIN\r\n\tSELECT 0\r\nEND\r\n");
      }

      private bool Query(string query)
      {
         try
         {
            // Any nonzero scalar counts as true; an exception from building or running the command
            // is logged with the query text and reported as false, so callers treat a failed check
            // the same as no legacy data.
            using (SqlCommand textCommand = SqlHelper.GetTextCommand(query))
               return Convert.ToInt32(SqlHelper.ExecuteScalar(textCommand)) != 0;
         }
         catch (Exception ex)
         {
            this.log.Error("Error running query " + query + " \n", ex);
            return false;
         }
      }
   }
}
