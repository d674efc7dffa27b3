/*
 * Opens the event and system databases, keeps an in-memory error stack, and reads and rewrites
 * saved filters and their filter items in the system database. The constructor sets bInitialized,
 * and each filter method checks it first, so those methods fail with a critical error when the
 * system database file was missing. Public operations return a uint, 0 for success and 1 for
 * failure, and record details by pushing app_exception objects through PushError, which also
 * writes each one to the log right away. Callers later drain the stack with FormatError or
 * PopError. Destroy releases both database objects and drops the stack, so it has to be the last
 * call on an instance.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace ValteMex.PelvaRen.WebAccess.Core
{
    public partial class app_Core
    {
        /// <summary>
        /// Only the system database path is checked for existence. When that file is missing, the
        /// constructor returns early with bInitialized false and creates neither database object.
        /// Open failures from db_event or db_system reach the caller as app_exception, while a
        /// failure to clear the temp folder is only recorded as a warning.
        /// </summary>
        public app_Core(string Event_DBPath, string System_DBPath, string ErrorLogPath)
        {
            // appExpire starts at 0 and changes only inside CTP_Timelock.
            appExpire = 0;

            mErrorLogPath = ErrorLogPath;
            mMyEventLog = new SWEventLogging("PelvaRenWebAccess", ErrorLogPath);
            // The stack is created before any early return, so PushError works even on an
            // uninitialized core; 255 is only the starting capacity, and the Stack grows past it.
            AppErrorStack = new Stack(255);
            if (!File.Exists(System_DBPath))
            {
                bInitialized = false;
                return;
            }
            try
            {
                // The event database object receives this core instance along with its path.
                dbEvent = new db_event(Event_DBPath, this);
            }
            catch (app_exception e)
            {
                throw e;
            }
            try
            {
                dbSystem = new db_system(System_DBPath);
            }
            catch (app_exception e)
            {
                throw e;
            }

            try
            {
                // MapPath needs a live HttpContext; outside a web request Current is null, the
                // resulting exception is caught below, and construction still finishes.
                var tempFolder    = System.Web.HttpContext.Current.Server.MapPath("~/temp");
                DirectoryInfo dir = new DirectoryInfo(tempFolder);
                // Only files directly inside the temp folder are deleted and subfolders are left
                // alone; the first file that cannot be deleted ends the loop, leaving the
                // remaining files in place.
                FileInfo   [] files = dir.GetFiles();
                foreach(var file in files)
                {
                    file.Delete();
                }
            }
            catch(Exception ex)
            {
                // Recorded as warning 8001 with the exception message as the inner description, so
                // the core still comes up.
                this.PushError(new app_exception(8001,"Unable to delete from temp downloads.",app_exception.errSeverity.Warning, true, ex.Message));
            }

            // Reached even when the temp cleanup failed.
            bInitialized = true;
        }

        #region "Initialization and destruction"
        /// <summary>
        /// Computes how many days remain in a 60-day window counted from the stored start date,
        /// stores that in appExpire, and returns true while the window is open. For example, 45
        /// days after the start appExpire becomes 15 and the result is true; at 60 days it is 0 and
        /// still true; at 61 days the difference is negative, so appExpire is held at 0 and false
        /// is returned. dtNow is passed by ref but never changed.
        /// </summary>
        private bool CTP_Timelock(ref DateTime dtNow)
        {
            // The two fields act as a lazily set local: the date text is assigned only on the
            // first call for this instance.
            if (m_CTP_Timelock_StaticVariableInitialized == 0)
            {
                m_CTP_Timelock_StaticVariableInitialized = 1;
                m_CTP_Timelock_dtString = "2009-01-15";
            }
            // Despite the variable name, this counts whole days because the interval is
            // DateInterval.Day, and the week arguments have no effect on a day count.
            // Convert.ToDateTime parses the stored text with the current culture. The checked cast
            // throws OverflowException instead of wrapping if the difference exceeded int range.
            int iMonthsBetween = checked((int)DateAndTime.DateDiff(DateInterval.Day, Convert.ToDateTime(m_CTP_Timelock_dtString), dtNow, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));

            if ((60 - iMonthsBetween) < 0)
            {
                appExpire = 0;
                return false;
            }

            else
            {
                appExpire = (60 - iMonthsBetween);
                return true;
            }
        }

        /// <summary>
        /// After this call AppErrorStack, dbEvent and dbSystem are null, so any later PushError,
        /// PopError, ClearErrors or filter call would throw NullReferenceException. On a core whose
        /// system database file was missing, the first line already throws, because dbEvent was
        /// never assigned.
        /// </summary>
        public void Destroy()
        {
            dbEvent.Destroy();
            dbSystem.Destroy();
            dbEvent = null;
            dbSystem = null;
            // Pushed before the stack is dropped so the informational entry still reaches the log;
            // the stack copy is discarded on the next line.
            PushError(new app_exception(272u, "App core disposed.", app_exception.errSeverity.Informational));
            AppErrorStack = null;
        }
        #endregion

        #region "Error handling"

        /// <summary>
        /// Add an error to the error stack for display upon application exit.
        /// </summary>
        /// <param name="AppErr"></param>
        public void PushError(app_exception AppErr)
        {
            // Each error is both kept on the stack for later display and logged immediately, so
            // the log shows entries in push order, whatever order FormatError later reads them
            // back in.
            AppErrorStack.Push(AppErr);

            string logMessage = null;

            // The message is the description followed by the code in brackets. The inner text is
            // appended after a dash only when InnerErrorFlag is set, as in "Unable to delete from
            // temp downloads. [8001] - " followed by the exception message.
            logMessage = $"{AppErr.ErrorDescription} [{AppErr.ErrorCode}]";            
            if(AppErr.InnerErrorFlag)
            {
                logMessage += " - " + AppErr.InnerErrorDescription;
            }

            // Warning maps to Warning and Critical maps to Error; Informational and any other
            // severity value map to Information.
            switch (AppErr.ErrorSeverity)
            {
                case app_exception.errSeverity.Warning:
                    SWEventLogging.WriteEntryAndLogToFile(logMessage, EventLogEntryType.Warning);
                    break;
                case app_exception.errSeverity.Informational:
                    SWEventLogging.WriteEntryAndLogToFile(logMessage, EventLogEntryType.Information);
                    break;
                case app_exception.errSeverity.Critical:
                    SWEventLogging.WriteEntryAndLogToFile(logMessage, EventLogEntryType.Error);
                    break;
                default:
                    SWEventLogging.WriteEntryAndLogToFile(logMessage, EventLogEntryType.Information);
                    break;
            }
        }

        /// <summary>
        /// Pop errors from stack and format them into one string for display
        /// </summary>
        /// <returns></returns>
        public string FormatError()
        {
            // Drains the whole stack through PopError, stopping when it returns 1 on an empty
            // stack. When nothing was pushed the result is null, and after any call the stack is
            // empty.
            uint ErrorCode = 0;
            string ErrorDesc = "";
            errSeverity ErrorSeverity = 0;
            bool InnerErrorFlag = false;
            string InnerErrorDesc = "";

            string TempErr = null;
            while (PopError(ref ErrorCode, ref ErrorDesc, ref ErrorSeverity, ref InnerErrorFlag, ref InnerErrorDesc) == 0u)
            {
                if (InnerErrorFlag == false)
                {
                    // Each popped entry is prepended, which reverses the newest-first pop order so
                    // the text lists errors oldest first. Pushing A then B pops B to give "B…",
                    // then A to give "A…B…". Each entry shows the code, the description and the
                    // numeric severity in parentheses, adds the inner description on its own line
                    // when flagged, and ends with a blank line.
                    TempErr = ErrorCode + ": " + ErrorDesc + " (" + (int)ErrorSeverity + ")\r\n\r\n" + TempErr;
                }
                else
                {
                    TempErr = ErrorCode + ": " + ErrorDesc + " (" + (int)ErrorSeverity + ")\r\n" + InnerErrorDesc + "\r\n\r\n" + TempErr;
                }
            }
            return TempErr;
        }

        /// <summary>
        /// Clear application error stack
        /// </summary>
        public void ClearErrors()
        {
            // Discards pending errors without reading them; each one was already logged when it
            // was pushed.
            AppErrorStack.Clear();
        }

        /// <summary>
        /// Retrieve application errors from error stack.
        /// </summary>
        public uint PopError(ref uint ErrorCode, ref string ErrorDesc, ref errSeverity ErrorSeverity, [Optional, DefaultParameterValue(false)] ref bool InnerErrorFlag, [Optional, DefaultParameterValue(null)] ref string InnerErrorDesc)
        {
            app_exception AppErr;
            try
            {
                // Stack.Pop throws InvalidOperationException on an empty stack, which becomes
                // return value 1 with every ref argument left unchanged; 0 means an error was
                // popped and copied into them.
                AppErr = (app_exception)AppErrorStack.Pop();
            }
            catch (InvalidOperationException)
            {
                return 1u;
            }
            ErrorCode = AppErr.ErrorCode;
            ErrorDesc = AppErr.ErrorDescription;
            // The cast carries the numeric severity value over into the errSeverity type of the
            // ref argument.
            ErrorSeverity = (errSeverity)AppErr.ErrorSeverity;
            InnerErrorFlag = AppErr.InnerErrorFlag;
            InnerErrorDesc = AppErr.InnerErrorDescription;
            return 0u;
        }
        #endregion

        #region "Filter methods"

        /// <summary>
        /// Function returns an array of filters available to the specified user.
        /// </summary>
        /// <param name="UID"></param>
        /// <param name="FID"></param>
        public uint GetFilterList(uint UID, ref uint[] FID)
        {
            // This guard opens every filter method and returns before dbSystem is touched, because
            // dbSystem is null when the system database file was missing; the ref output is left
            // as the caller passed it.
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1u;
            }

            DataTable FiltersDataTable = new DataTable();
            // Selects the FIDs of filters owned by UID plus every filter from any owner whose
            // PublicShared flag is nonzero.
            string SQL = " SELECT FID   FROM Filter  WHERE UID = @UID OR PublicShared<>0";


            // Values go to the query as text through the parameter dictionary instead of being
            // built into the SQL string.
            var paramDictionary = new Dictionary<string, string>
            {
                { "@UID", Convert.ToString(UID) }
            };

            try
            {
                dbSystem.Exec(SQL, ref FiltersDataTable, paramDictionary);
            }
            catch (app_exception AppErr)
            {
                this.PushError(AppErr);
                FID = null;
                FiltersDataTable = null;
                return 1u;
            }

            // An empty result counts as failure: warning code 2 is pushed, FID is set to null and
            // 1 is returned.
            if (FiltersDataTable.Rows.Count == 0)
            {
                PushError(new app_exception(2u, "No filters found.", app_exception.errSeverity.Warning));
                FID = null;
                FiltersDataTable = null;
                return 1u;
            }
            else
            {
                // Rows.Count - 1 + 1 is simply Rows.Count. The uint loop runs i from 0 to Count -
                // 1 and cannot underflow because the empty case returned above. With 3 rows,
                // indexes 0, 1 and 2 are filled from the first column of each row.
                uint[] TempFID = new uint[FiltersDataTable.Rows.Count - 1 + 1];
                for (uint i = 0U; i <= Convert.ToUInt32(FiltersDataTable.Rows.Count - 1); i += 1U)
                {
                    TempFID[(int)i] = Convert.ToUInt32(FiltersDataTable.Rows[(int)i][0]);
                }
                FID = TempFID;
                FiltersDataTable = null;
                return 0u;
            }
        }

        /// <summary>
        /// Function returns all items associated with a filter.
        /// </summary>
        /// <param name="UID"></param>
        /// <param name="FID"></param>
        /// <param name="FilterItemsDataTable"></param>
        public uint GetFilterItems(uint UID, uint FID, ref DataTable FilterItemsDataTable)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1u;
            }

            DataTable TempTable = new DataTable();
            // Rows must match both UID and FID, so the items of a filter owned by another UID are
            // not returned even when that filter is shared.
            string SQL = "SELECT UID,FID,ETID,EFID,FIID,ValuePredicate,ValueOperator, LogicalOperator,Value,ValueEx, PFIID FROM FilterItem WHERE UID = @UID AND FID = @FID ";

            var paramDictionary = new Dictionary<string, string>
            {
                { "@UID", Convert.ToString(UID) },
                { "@FID", Convert.ToString(FID) }
            };

            try
            {
                dbSystem.Exec(SQL, ref TempTable, paramDictionary);
            }
            catch (app_exception AppErr)
            {
                this.PushError(AppErr);
                FilterItemsDataTable = null;
                TempTable = null;
                return 1u;
            }
            // Unlike the list methods, an empty result is not an error here: a table with zero
            // rows is handed back with return value 0. Only a query failure sets the caller's
            // table to null.
            FilterItemsDataTable = TempTable;
            return 0u;
        }

        /// <summary>
        /// Function returns a table of filters available to the specified user.  This list is always ordered by UID, so anyone that stores
        /// filters will see their custom filters ahead of the never changing global filters.
        /// </summary>
        /// <param name="UID"></param>
        /// <param name="IncludePublicShared"></param>
        /// <param name="FilterDataTable"></param>
        public uint GetFilterList(uint UID, bool IncludePublicShared, ref DataTable FilterDataTable)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1u;
            }

            DataTable TempTable = new DataTable();
            string SQL;

            var paramDictionary = new Dictionary<string, string>
            {
                { "@UID", Convert.ToString(UID) }
            };

            try
            {
                if (IncludePublicShared)
                {
                    // || concatenates text in the database's SQL dialect, so UIDFID holds the
                    // owner and filter IDs joined by a pipe; for example, UID 7 and FID 3 give
                    // "7|3", and callers must split it to recover both keys.
                    SQL = "SELECT CAST(UID AS nvarchar(20)) || '|' || CAST(FID AS nvarchar(20)) AS UIDFID, Name, PublicShared " +
                          " FROM Filter " +
                          " WHERE UID = @UID OR PublicShared<>0 " +
                          " ORDER BY UID ASC, PublicShared ASC, Name ASC";
                    dbSystem.Exec(SQL, ref TempTable, paramDictionary);
                }
                else
                {
                    // Without shared filters, only rows owned by UID are returned, ordered by
                    // name.
                    SQL = "SELECT CAST(UID AS nvarchar(20)) || '|' || CAST(FID AS nvarchar(20)) AS UIDFID, Name, PublicShared " +
                          " FROM Filter " +
                          " WHERE UID = @UID " +
                          " ORDER BY UID ASC, Name ASC";
                    dbSystem.Exec(SQL, ref TempTable, paramDictionary);
                }
            }
            catch (app_exception AppErr)
            {
                this.PushError(AppErr);
                FilterDataTable = null;
                TempTable = null;
                return 1u;
            }

            // As in the other list method, no rows means warning code 2, a null table and return
            // value 1.
            if (TempTable.Rows.Count == 0)
            {
                this.PushError(new app_exception(2u, "No filters found.", app_exception.errSeverity.Warning));
                FilterDataTable = null;
                TempTable = null;
                return 1u;
            }
            else
            {
                FilterDataTable = TempTable;
                return 0u;
            }
        }

        ///<summary>
        /// Function returns filter information.
        /// </summary>
        /// <param name="UID"></param>
        /// <param name="FID"></param>
        public uint GetFilter(uint UID, uint FID, ref filter FLTR)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1u;
            }


            DataTable FilterDataTable = new DataTable();
            // Loads one Filter row and then its FilterItem rows, both selected by the same UID and
            // FID, so only a filter owned by UID can be loaded.
            string SQL = "SELECT FID, Name, PublicShared, Custom, CustomSQL, EventGridSettings, DefaultETID " +
                               " FROM Filter " +
                               " WHERE UID = @UID AND FID = @FID";

            var paramDictionary = new Dictionary<string, string>
            {
                { "@UID", Convert.ToString(UID) },
                { "@FID", Convert.ToString(FID) }
            };

            try
            {
                dbSystem.Exec(SQL, ref FilterDataTable, paramDictionary);
            }
            catch (app_exception AppErr)
            {
                this.PushError(AppErr);
                FLTR = null;
                FilterDataTable = null;
                return 1u;
            }

            if (FilterDataTable.Rows.Count == 0)
            {
                // A missing filter raises critical code 5 and returns 1 without assigning FLTR.
                PushError(new app_exception(5u, "Requested filter not found.", app_exception.errSeverity.Critical));
                FilterDataTable = null;
                return 1u;
            }
            else
            {
                filter fltr = new filter();
                // Each column goes to SafeCast together with its IsNull flag and a castType text
                // naming the intended type, and the result is then converted with Convert. Columns
                // are read by position, so the indexes must follow the SELECT order: FID, Name,
                // PublicShared, Custom, CustomSQL, EventGridSettings, DefaultETID.
                string castType = "uint32";
                fltr.FID               = Convert.ToUInt32(SafeCast(FilterDataTable.Rows[0][0], FilterDataTable.Rows[0].IsNull(0), ref castType));
                castType = "string";
                fltr.Name              = Convert.ToString (SafeCast(FilterDataTable.Rows[0][1], FilterDataTable.Rows[0].IsNull(1), ref castType));
                castType = "boolean";
                fltr.PublicShared      = Convert.ToBoolean(SafeCast(FilterDataTable.Rows[0][2], FilterDataTable.Rows[0].IsNull(2), ref castType));
                castType = "boolean";
                fltr.Custom            = Convert.ToBoolean(SafeCast(FilterDataTable.Rows[0][3], FilterDataTable.Rows[0].IsNull(3), ref castType));
                castType = "string";
                fltr.CustomSQL         = Convert.ToString (SafeCast(FilterDataTable.Rows[0][4], FilterDataTable.Rows[0].IsNull(4), ref castType));
                castType = "string";
                fltr.EventGridSettings = Convert.ToString (SafeCast(FilterDataTable.Rows[0][5], FilterDataTable.Rows[0].IsNull(5), ref castType));
                castType = "uint32";
                fltr.DefaultETID       = Convert.ToUInt32(SafeCast(FilterDataTable.Rows[0][6], FilterDataTable.Rows[0].IsNull(6), ref castType));

                // Second query: get the filter's filter items
                SQL = "SELECT FIID, ETID, EFID, ValuePredicate, ValueOperator, LogicalOperator, Value, ValueEx, PFIID " +
                      " FROM FilterItem " +
                      " WHERE UID = @UID AND FID = @FID";

                DataTable FilterItemsDataTable = new DataTable();
                try
                {
                    // The second query reuses the same UID and FID parameters as the first.
                    dbSystem.Exec(SQL, ref FilterItemsDataTable, paramDictionary);
                }
                catch (app_exception AppErr)
                {
                    this.PushError(AppErr);
                    FLTR = null;
                    FilterDataTable = null;
                    FilterItemsDataTable = null;
                    return 1u;

                }

                if (FilterItemsDataTable.Rows.Count == 0)
                {
                    // A filter with no items gets an empty list rather than null, so callers can
                    // loop over items without a null check.
                    fltr.items = new List<filter_item>();
                }
                else
                {
                    var FITM = new List<filter_item>();
                    for (var i = 0; i <= FilterItemsDataTable.Rows.Count - 1; i++)
                    {
                        filter_item fi = new filter_item();
                        castType = "uint32";
                        fi.FIID            = Convert.ToUInt32(SafeCast(FilterItemsDataTable.Rows[i][0], FilterItemsDataTable.Rows[i].IsNull(0), ref castType));
                        castType = "uint32";
                        fi.ETID            = Convert.ToUInt32(SafeCast(FilterItemsDataTable.Rows[i][1], FilterItemsDataTable.Rows[i].IsNull(1), ref castType));
                        castType = "uint32";
                        fi.EFID            = Convert.ToUInt32(SafeCast(FilterItemsDataTable.Rows[i][2], FilterItemsDataTable.Rows[i].IsNull(2), ref castType));
                        castType = "uint32";
                        // Positions 0 to 7 follow the second SELECT. The enum fields are read as
                        // integers and cast directly, so a stored number outside the defined
                        // values still becomes that enum value.
                        fi.ValuePredicate  = (filter_item.enumPredicate)Convert.ToInt32(SafeCast(FilterItemsDataTable.Rows[i][3], FilterItemsDataTable.Rows[i].IsNull(3), ref castType));
                        castType = "uint32";
                        fi.ValueOperator   = (filter_item.enumOperator)Convert.ToInt32(SafeCast(FilterItemsDataTable.Rows[i][4], FilterItemsDataTable.Rows[i].IsNull(4), ref castType));
                        castType = "uint32";
                        fi.LogicalOperator = (filter_item.enumLogicalOperator)Convert.ToInt32(SafeCast(FilterItemsDataTable.Rows[i][5], FilterItemsDataTable.Rows[i].IsNull(5), ref castType));
                        castType = "string";
                        fi.Value           = Convert.ToString (SafeCast(FilterItemsDataTable.Rows[i][6], FilterItemsDataTable.Rows[i].IsNull(6), ref castType));
                        castType = "string";
                        fi.ValueEx         = Convert.ToString (SafeCast(FilterItemsDataTable.Rows[i][7], FilterItemsDataTable.Rows[i].IsNull(7), ref castType));
                        FITM.Add(fi);
                    }
                    fltr.items = FITM;
                }

                // FLTR is assigned only here, on full success.
                FLTR = fltr;
                FilterDataTable = null;
                FilterItemsDataTable = null;
                return 0u;
            }
        }

        ///<summary>
        /// Function updates filter information in the database.
        /// </summary>
        /// <param name="UID"></param>
        /// <param name="FLTR"></param>
        public uint UpdateFilter(uint UID, ref filter FLTR)
        {
            // This guard and the null check below both run before FLTR.FID is read.
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1u;
            }

            if (FLTR == null)
            {
                PushError(new app_exception(7u, "Cannot update filter.  Invalid filter error.", app_exception.errSeverity.Critical));
                return 1u;
            }

            /* ** Verify this ID/filter combination already exists ** */
            uint FID                = FLTR.FID;
            DataTable FilterDataTable    = new DataTable();
            // This check confirms that UID owns FID before anything is changed.
            string              SQL      = " SELECT FID FROM Filter  WHERE UID = @UID AND FID = @FID";

            /* Edit parameter collection so it contains the FID to make sure we are editing an existing filter */

            var paramDictionary = new Dictionary<string, string>
            {
                { "@UID", Convert.ToString(UID) },
                { "@FID", Convert.ToString(FID) }
            };

            try
            {
                dbSystem.Exec(SQL, ref FilterDataTable, paramDictionary);
            }
            catch (app_exception AppErr)
            {
                this.PushError(AppErr);
                // When the check query fails, the caller's filter reference is set to null through
                // ref.
                FLTR = null;
                FilterDataTable = null;
                return 1u;
            }

            if (FilterDataTable.Rows.Count == 0)
            {
                // Code 8 covers both a FID that does not exist and one owned by another UID, so
                // this method cannot edit another owner's shared filter.
                PushError(new app_exception(8u, "Cannot update filter.  Filter ID does not exist.", app_exception.errSeverity.Critical));
                FilterDataTable = null;
                return 1u;
            }
            FilterDataTable = null;

            /* ** Delete all filter items, update filter and insert back into filteritem in one transaction ** */

            /* Begin trans */
            try
            {
                // The items are replaced by deleting all rows, updating the header and inserting
                // the supplied items again inside one transaction. A failure to begin happens
                // before any change, so no rollback is attempted.
                dbSystem.BeginTrans();
            }
            catch (app_exception AppErr)
            {
                this.PushError(AppErr);
                return 1u;
            }

            /* Delete filteritem clause */
            SQL = " DELETE FROM FilterItem  WHERE UID = @UID AND FID = @FID";
            try
            {
                // paramDictionary still holds only UID and FID here, which is all the DELETE
                // needs.
                dbSystem.Exec(SQL, paramDictionary);
            }
            catch (app_exception AppErr)
            {
                this.PushError(AppErr);
                // Failure handling in this and the later steps follows the same ladder: push the
                // error, try RollbackTrans, and if that also throws, push that error too and call
                // Reset. Every branch ends by returning 1.
                try
                {
                    dbSystem.RollbackTrans();
                }
                catch (app_exception AppErrDeleteItemsRollback)
                {
                    this.PushError(AppErrDeleteItemsRollback);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception AppErrDeleteItemsRollbackReset)
                    {
                        this.PushError(AppErrDeleteItemsRollbackReset);
                        return 1u;
                    }
                    return 1u;

                }
                return 1u;
            }

            /* Update filter clause */
            SQL = $" UPDATE Filter " +
                   " SET Name = @Name, " +
                   "     PublicShared = @PublicShared, " +
                   "     Custom = @Custom, " +
                   "     CustomSQL = @CustomSQL, " +
                   "     EventGridSettings = @EventGridSettings, " +
                   "     DefaultETID = @DefaultETID " +
                   " WHERE UID = @UID AND FID = @FID";

            // The dictionary is cleared and refilled because the UPDATE also needs the filter
            // fields. Booleans go in as the text Convert.ToString produces, "True" or "False", and
            // DefaultETID goes in as its decimal text.
            paramDictionary.Clear();
            paramDictionary.Add("@Name",                            FLTR.Name);
            paramDictionary.Add("@PublicShared",                    Convert.ToString(FLTR.PublicShared));
            paramDictionary.Add("@Custom",                          Convert.ToString(FLTR.Custom));
            paramDictionary.Add("@CustomSQL",                       FLTR.CustomSQL);
            paramDictionary.Add("@EventGridSettings",               FLTR.EventGridSettings);
            paramDictionary.Add("@DefaultETID",                     Convert.ToString(FLTR.DefaultETID));
            paramDictionary.Add("@UID",                             Convert.ToString(UID));
            // FID here is FLTR.FID, the same value whose ownership was checked above.
            paramDictionary.Add("@FID",                             Convert.ToString(FID));

            try
            {
                dbSystem.Exec(SQL, paramDictionary);
            }
            catch (app_exception AppErr)
            {
                this.PushError(AppErr);
                try
                {
                    dbSystem.RollbackTrans();
                }
                catch (app_exception AppErrUpdateFilterRollback)
                {
                    this.PushError(AppErrUpdateFilterRollback);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception AppErrUpdateFilterRollbackReset)
                    {
                        this.PushError(AppErrUpdateFilterRollbackReset);

                        return 1u;
                    }
                    return 1u;

                }
                return 1u;
            }

            if (FLTR.items == null)
            {
                // A null item list only earns warning code 9, and the method goes on to commit.
                // The filter is then saved with no items, because the delete above already ran.
                this.PushError(new app_exception(9u, "Updated filter contains no items.", app_exception.errSeverity.Warning));
            }
            else
            {
                uint FilterFIIDCount = Convert.ToUInt32(FLTR.items.Count);
                uint FilterFIIDInserted = 0U;
                foreach (filter_item FilterItem in FLTR.items)
                {

                    SQL = "INSERT INTO FilterItem (UID, FID, FIID, ETID, EFID, ValuePredicate, ValueOperator, LogicalOperator, Value, ValueEx, PFIID) VALUES (@UID, @FID, @FIID, @ETID, @EFID, @ValuePredicate, @ValueOperator, @LogicalOperator, @Value, @ValueEx, @PFIID)";
                    paramDictionary.Clear();
                    paramDictionary.Add("@UID",                 Convert.ToString(UID));
                    paramDictionary.Add("@FID",                 Convert.ToString(FID));
                    // FIID is renumbered from 1 in list order instead of being taken from each
                    // item, so a list of three items is stored with FIIDs 1, 2 and 3. Adding 1L
                    // makes the sum a long before it becomes text.
                    paramDictionary.Add("@FIID",                Convert.ToString(FilterFIIDInserted + 1L));
                    paramDictionary.Add("@ETID",                Convert.ToString(FilterItem.ETID));
                    paramDictionary.Add("@EFID",                Convert.ToString(FilterItem.EFID));
                    paramDictionary.Add("@ValuePredicate",      Convert.ToString((int)FilterItem.ValuePredicate));
                    paramDictionary.Add("@ValueOperator",       Convert.ToString((int)FilterItem.ValueOperator));
                    paramDictionary.Add("@LogicalOperator",     Convert.ToString((int)FilterItem.LogicalOperator));
                    paramDictionary.Add("@Value",               FilterItem.Value);
                    paramDictionary.Add("@ValueEx",             FilterItem.ValueEx);
                    // PFIID is stored as 0 for every inserted item.
                    paramDictionary.Add("@PFIID",               Convert.ToString(0));

                    try
                    {
                        dbSystem.Exec(SQL, paramDictionary);
                    }
                    catch (app_exception AppErr)
                    {
                        this.PushError(AppErr);
                        try
                        {
                            dbSystem.RollbackTrans();
                        }
                        catch (app_exception AppErrUpdateItemsRollback)
                        {
                            this.PushError(AppErrUpdateItemsRollback);
                            try
                            {
                                dbSystem.Reset();
                            }
                            catch (app_exception AppErrUpdateItemsRollbackReset)
                            {
                                this.PushError(AppErrUpdateItemsRollbackReset);
                                return 1u;
                            }
                            return 1u;

                        }
                        return 1u;
                    }
                    // The counter advances only after a successful insert.
                    FilterFIIDInserted += 1U;
                }

                /* make sure all autoincrementing filteritems were inserted */
                if (FilterFIIDInserted != FilterFIIDCount)
                {
                    // Code 18 is pushed and 1 returned if the number inserted differs from the
                    // list size.
                    PushError(new app_exception(18u, "Unable to update all Filter Items.", app_exception.errSeverity.Critical));
                    return 1u;
                }

            }

            /* Commit trans and return */
            try
            {
                // Commit comes last so the delete, the update and the inserts take effect
                // together; a failed commit goes through the same rollback and reset ladder.
                dbSystem.CommitTrans();
            }
            catch (app_exception AppErr)
            {
                this.PushError(AppErr);
                try
                {
                    dbSystem.RollbackTrans();
                }
                catch (app_exception AppErrInsertCommitItemsRollback)
                {
                    this.PushError(AppErrInsertCommitItemsRollback);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception AppErrInsertCommitItemsRollbackReset)
                    {
                        this.PushError(AppErrInsertCommitItemsRollbackReset);
                        return 1u;
                    }
                    return 1u;

                }
                return 1u;
            }
            return 0u;
        }
        #endregion

        /// <summary>
        /// Public database handles. They are null when the system database file was missing and
        /// after Destroy.
        /// </summary>
        public db_event dbEvent;
        public db_system dbSystem;
        /// <summary>
        /// Holds pushed app_exception objects in last-in-first-out order until FormatError,
        /// PopError or ClearErrors removes them.
        /// </summary>
        private Stack AppErrorStack;
        /// <summary>
        /// Set only in the constructor; it is true only after both databases were opened.
        /// </summary>
        private readonly bool bInitialized;
        /// <summary>
        /// Named result values; the methods above return the literals 0u and 1u with the same
        /// meaning.
        /// </summary>
        private const int SUCCESS = 0;
        private const int ERROR_OCCURRED = 1;
        private const uint PWD_CHECK_NOT_PASSED = 1u;
        private const int IS_ADMIN = 1;
        private readonly string mErrorLogPath;
        /// <summary>
        /// Days remaining as last computed by CTP_Timelock. It is 0 from construction until the
        /// first call and stays 0 once the window has passed.
        /// </summary>
        public int appExpire;
        private readonly SWEventLogging mMyEventLog;
        /// <summary>
        /// Backing state for CTP_Timelock's one-time setup: the flag goes from 0 to 1 on its first
        /// call, when the date text is stored.
        /// </summary>
        private string m_CTP_Timelock_dtString;
        private int m_CTP_Timelock_StaticVariableInitialized;
    }
}
