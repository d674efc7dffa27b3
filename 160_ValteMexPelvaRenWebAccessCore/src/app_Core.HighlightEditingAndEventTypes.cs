using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.VisualBasic.CompilerServices;

namespace ValteMex.PelvaRen.WebAccess.Core
{
    /// <summary>
    /// Core class of the application
    /// </summary>
    public partial class app_Core
    {
        /// <summary>
        /// Adds a new highlight for a specified user to the database.
        /// </summary>
        /// <param name="UID">User ID for this user</param>
        /// <param name="HHLT">Object that specifies the highlight to add.</param>
        public uint AddHighlight(uint UID, ref highlight HHLT)
        {
            uint AddHighlightRet;

            if (!bInitialized)
            {
                // app_Core is not initialized, so fail with a critical error.

                PushError(new app_exception(
                              app_exception.enumUILError.AppNotInitialized,
                              "Application core Not yet initialized.",
                              app_exception.errSeverity.Critical
                          ));
                AddHighlightRet = 1U;
            }
            else if ((HHLT == null))
            {
                // Blank highlight object supplied, so fail with a critical error.

                PushError(new app_exception(
                              app_exception.enumUILError.HighlightInvalid,
                              "Cannot add highlight.  Invalid highlight Error.",
                              app_exception.errSeverity.Critical
                          ));
                AddHighlightRet = 1U;
            }
            else
            {
                // app_Core initialized and highlight object appears valid.


                uint NewHID;

                DataTable HIDTable = new DataTable();

                // MAX(HID) is taken per user, so two users can both own a highlight with HID 1.
                string SQL = " Select Max(HID)" + " " + " FROM Highlight" + " " + " GROUP BY UID" + " "
                             + " HAVING UID = @UID" + " ";
                Dictionary<string, string> SQLparams = new Dictionary<string, string>();

                // SQLparams maps names to strings, so every value, numeric or boolean, is
                // converted to text before it is bound.
                SQLparams.Add("@UID", Conversions.ToString(UID));

                try
                {
                    // Get max Highlight ID for this user.
                    dbSystem.Exec(SQL, ref HIDTable, SQLparams);
                }
                catch (app_exception DBErr)
                {
                    // Every catch block pairs SetProjectError with ClearProjectError so the VB
                    // runtime's Err state mirrors the exception while it is handled and is cleared
                    // before the method returns.
                    ProjectData.SetProjectError(DBErr);
                    PushError(DBErr);

                    // HHLT is passed by ref, so setting it to null here also clears the caller's
                    // variable on this failure.
                    HHLT = null;
                    HIDTable = null;
                    AddHighlightRet = 1U;
                    ProjectData.ClearProjectError();
                    // Database error.
                    return AddHighlightRet;
                }

                // Grouping by UID with a HAVING filter gives no row at all when this user has no
                // highlights yet, so an empty result means numbering starts fresh for the user.
                if (HIDTable.Rows.Count == 0)
                {
                    // This appears to be the first highlight for user, so set to 1.
                    NewHID = 1U;
                }
                else
                {
                    // Use the next highlight ID.
                    NewHID = Conversions.ToUInteger(Operators.AddObject(HIDTable.Rows[0][0], 1));
                }

                HIDTable = null;

                // Start transaction

                // Inserting multiple items and this requires a transaction
                // because, otherwise, the DB is locked and we get an error.
                // A transaction should lock the table for us and unlock it
                // when it's done.
                try
                {
                    // BeginTrans comes after the HID lookup and before the first insert. The
                    // header row and all item rows are then written as one unit.
                    dbSystem.BeginTrans();
                }
                catch (app_exception DBErr)
                {
                    ProjectData.SetProjectError(DBErr);
                    PushError(DBErr);
                    AddHighlightRet = 1U;
                    ProjectData.ClearProjectError();
                    // Database error.
                    return AddHighlightRet;
                }

                // Insert main highlight information, like highlight ID and user ID
                SQL = " INSERT INTO Highlight (HID, UID, PublicShared)" + " " + " VALUES (@HID, @UID, @PublicShared)";
                SQLparams.Clear();
                SQLparams.Add("@HID", Conversions.ToString(NewHID));
                SQLparams.Add("@UID", Conversions.ToString(UID));
                // PublicShared, like the other flags below, is written as its string form because
                // the parameter dictionary holds only strings.
                SQLparams.Add("@PublicShared", Conversions.ToString(HHLT.PublicShared));

                try
                {
                    // This header row must exist before the items are inserted, because each item
                    // carries the same UID and HID pair.
                    dbSystem.Exec(SQL, SQLparams);
                }
                catch (app_exception DBErr)
                {
                    ProjectData.SetProjectError(DBErr);
                    PushError(DBErr);

                    try
                    {
                        dbSystem.RollbackTrans();
                    }
                    catch (app_exception DBErr1)
                    {
                        ProjectData.SetProjectError(DBErr1);
                        PushError(DBErr1);
                        try
                        {
                            dbSystem.Reset();
                        }
                        catch (app_exception DBErr1ResetError)
                        {
                            ProjectData.SetProjectError(DBErr1ResetError);
                            PushError(DBErr1ResetError);
                        }
                    }

                    HHLT = null;
                    HIDTable = null;
                    AddHighlightRet = 1U;
                    ProjectData.ClearProjectError();
                    return AddHighlightRet;
                }

                // Now add the individule highlight items.
                if (HHLT.items == null)
                {
                    // A highlight with no items is only a Warning. The header row inserted above
                    // is still committed, and the method still returns 0.
                    PushError(new app_exception(
                                  app_exception.enumUILError.HighlightNoItems,
                                  "New highlight contains no items.",
                                  app_exception.errSeverity.Warning
                              ));
                }
                else
                {
                    // The item count is captured here so it can be compared with the number of
                    // items actually inserted.
                    uint NumHighlightItems = Convert.ToUInt32(HHLT.items.Length);
                    uint SelectedItem = 0U;
                    foreach (highlight_item item in HHLT.items)
                    {
                        // Write to database...

                        // Insert new item
                        SQL = " INSERT INTO HighlightItem"

                              + " (UID" + ", " + "HID" + ", " + "HIID" + ", " + "ETID" + ", " + "EFID" + ", "
                              + "StringMatch" + ", " + "RegEx" + ", " + "IgnoreCase" + ", " + "fxFont" + ", "
                              + "fxSize" + ", " + "fxBold" + ", " + "fxItalic" + ", " + "fxUnderline" + ", "
                              + "fxForecolor" + ", " + "fxBackcolor" + ", " + "WholeRow" + ", " + "Enabled)" + " "

                              + " " + "VALUES (" + "@UID" + ", " + "@HID" + ", " + "@HIID" + ", " + "@ETID" + ", "
                              + "@EFID" + ", " + "@StringMatch" + ", " + "@RegEx" + ", " + "@IgnoreCase" + ", "
                              + "@fxFont" + ", " + "@fxSize" + ", " + "@fxBold" + ", " + "@fxItalic" + ", "
                              + "@fxUnderline" + ", " + "@fxForecolor" + ", " + "@fxBackcolor" + ", " + "@WholeRow"
                              + ", " + "@Enabled" + ")";

                        SQLparams.Clear();
                        SQLparams.Add("@UID", Conversions.ToString(UID));
                        SQLparams.Add("@HID", Conversions.ToString(NewHID));
                        // HIID is the 1-based position of the item in HHLT.items, so the first
                        // item is 1 and the third is 3. SelectedItem + 1L is computed as a long
                        // before it is turned into text.
                        SQLparams.Add("@HIID", Conversions.ToString(SelectedItem + 1L));
                        SQLparams.Add("@ETID", Conversions.ToString(item.ETID));
                        SQLparams.Add("@EFID", Conversions.ToString(item.EFID));
                        // StringMatch, the font, the size and both colours are already strings and
                        // are passed through unchanged.
                        SQLparams.Add("@StringMatch", item.StringMatch);
                        SQLparams.Add("@RegEx", Conversions.ToString(item.RegEx));
                        SQLparams.Add("@IgnoreCase", Conversions.ToString(item.IgnoreCase));
                        SQLparams.Add("@fxFont", item.fxFont);
                        SQLparams.Add("@fxSize", item.fxSize);
                        SQLparams.Add("@fxBold", Conversions.ToString(item.fxBold));
                        SQLparams.Add("@fxItalic", Conversions.ToString(item.fxItalic));
                        SQLparams.Add("@fxUnderline", Conversions.ToString(item.fxUnderline));
                        SQLparams.Add("@fxForecolor", item.fxForeColor);
                        SQLparams.Add("@fxBackcolor", item.fxBackColor);
                        SQLparams.Add("@WholeRow", Conversions.ToString(item.WholeRow));
                        SQLparams.Add("@Enabled", Conversions.ToString(item.Enabled));
                        try
                        {
                            dbSystem.Exec(SQL, SQLparams);
                        }
                        catch (app_exception DBErr)
                        {
                            ProjectData.SetProjectError(DBErr);
                            PushError(DBErr);
                            try
                            {
                                // The rollback discards the header row and any items inserted
                                // before this one, so no half-written highlight remains under
                                // NewHID.
                                dbSystem.RollbackTrans();
                            }
                            catch (app_exception DBErr1)
                            {
                                ProjectData.SetProjectError(DBErr1);
                                PushError(DBErr1);
                                try
                                {
                                    // Reset is tried only when the rollback itself fails.
                                    // Whichever step fails, the method returns 1, and every error
                                    // along the way is pushed.
                                    dbSystem.Reset();
                                }
                                catch (app_exception DBErr1ResetError)
                                {
                                    ProjectData.SetProjectError(DBErr1ResetError);
                                    PushError(DBErr1ResetError);
                                    AddHighlightRet = 1U;
                                    ProjectData.ClearProjectError();
                                    return AddHighlightRet;
                                }

                                AddHighlightRet = 1U;
                                ProjectData.ClearProjectError();
                                return AddHighlightRet;
                            }

                            AddHighlightRet = 1U;

                            ProjectData.ClearProjectError();
                            return AddHighlightRet;
                        }

                        // The counter advances only after a successful insert, so it always equals
                        // the number of items written so far.
                        SelectedItem += 1U;
                    }

                    // Check if we got through all the items or if we exited early.
                    if (SelectedItem != NumHighlightItems)
                    {
                        PushError(new app_exception(
                                      app_exception.enumUILError.HighlightItemUpdateFailed,
                                      "Unable To update all Highlight Items.",
                                      app_exception.errSeverity.Critical
                                  ));
                        AddHighlightRet = 1U;
                        return AddHighlightRet;
                    }
                }

                // Commit transaction
                try
                {
                    // The commit makes the header and all of its items visible together. HHLT.HID
                    // is only set after the commit succeeds.
                    dbSystem.CommitTrans();
                }
                catch (app_exception DBErr)
                {
                    ProjectData.SetProjectError(DBErr);
                    PushError(DBErr);
                    try
                    {
                        dbSystem.RollbackTrans();
                    }
                    catch (app_exception DBErr1)
                    {
                        ProjectData.SetProjectError(DBErr1);
                        PushError(DBErr1);
                        try
                        {
                            dbSystem.Reset();
                        }
                        catch (app_exception DBErr1ResetError)
                        {
                            ProjectData.SetProjectError(DBErr1ResetError);
                            PushError(DBErr1ResetError);
                            AddHighlightRet = 1U;
                            ProjectData.ClearProjectError();
                            return AddHighlightRet;
                        }

                        AddHighlightRet = 1U;
                        ProjectData.ClearProjectError();
                        return AddHighlightRet;
                    }

                    AddHighlightRet = 1U;

                    ProjectData.ClearProjectError();
                    return AddHighlightRet;
                }

                // We got here, which means we added the highlight successfully.

                // Update the highlight object with the new HID
                HHLT.HID = NewHID;

                // Success
                AddHighlightRet = 0U;
            }

            // The method returns 0 on success and 1 on any failure. The details of a failure are
            // left on the error stack through PushError.
            return AddHighlightRet;
        }

        /// <summary>
        /// Deletes specified highlight from database
        /// </summary>
        /// <param name="HID">Highlight ID</param>
        /// <remarks>Returns 1 if unsuccessful, otherwise 0</remarks>
        public uint DeleteHighlight(uint UID, uint HID)
        {
            // Every public query method starts with this same guard: it pushes a Critical
            // AppNotInitialized error and returns 1 without touching the database.
            if (!bInitialized)
            {
                // app_Core is not initialized, so fail with a critical error.

                PushError(new app_exception(
                              app_exception.enumUILError.AppNotInitialized,
                              "Application core Not yet initialized.",
                              app_exception.errSeverity.Critical
                          ));
                return 1U;
            }

            // app_Core initialized and highlight object appears valid.

            DataTable HHLTable = new DataTable();

            // Check if highlight ID exists
            // Make sure the ID exists before trying to delete it.
            string SQL = "Select FID" + " " + " FROM Highlight" + " " + " WHERE UID = @UID And HID = @HID" + " ";
            Dictionary<string, string> SQLparams = new Dictionary<string, string>();
            SQLparams.Add("@UID", Conversions.ToString(UID));
            SQLparams.Add("@HID", Conversions.ToString(HID));

            try
            {
                // This existence check binds the same UID and HID parameters that the DELETE
                // reuses below, so SQLparams must not be changed between the two statements.
                dbSystem.Exec(SQL, ref HHLTable, SQLparams);
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);

                HHLTable = null;

                ProjectData.ClearProjectError();
                // Database error.
                return 1U;
            }

            // No matching row for this UID and HID is treated as a Critical failure, and nothing
            // is deleted.
            if (HHLTable.Rows.Count == 0)
            {
                // No highlight to delete.
                PushError(new app_exception(
                              app_exception.enumUILError.HighlightCannotDelete,
                              "Cannot delete highlight.  Highlight ID does Not exist.",
                              app_exception.errSeverity.Critical
                          ));
                HHLTable = null;
                return 1U;
            }

            HHLTable = null;

            // Start transaction

            // Delete highlight and this requires a transaction
            // because, otherwise, the DB is locked and we get an error.
            // A transaction should lock the table for us and unlock it
            // when it's done.
            try
            {
                // The transaction starts only after the existence check succeeds, so a missing
                // highlight never opens one.
                dbSystem.BeginTrans();
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);
                ProjectData.ClearProjectError();
                // Database error.
                return 1U;
            }

            // Delete highlight
            SQL = " DELETE FROM Highlight WHERE UID = @UID And HID = @HID" + " ";

            try
            {
                // SQLparams still holds @UID and @HID from the existence check.
                dbSystem.Exec(SQL, SQLparams);
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);
                try
                {
                    // The rollback, then Reset if the rollback fails, follows the same recovery
                    // order as AddHighlight. Every path returns 1.
                    dbSystem.RollbackTrans();
                }
                catch (app_exception DBErr1)
                {
                    ProjectData.SetProjectError(DBErr1);
                    PushError(DBErr1);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception DBErr1ResetError)
                    {
                        ProjectData.SetProjectError(DBErr1ResetError);
                        PushError(DBErr1ResetError);
                        ProjectData.ClearProjectError();
                        return 1U;
                    }

                    ProjectData.ClearProjectError();
                    return 1U;
                }

                ProjectData.ClearProjectError();
                return 1U;
            }

            // Commit transaction
            try
            {
                // A commit failure is handled like a failed statement: the method rolls back,
                // falls back to Reset if needed, and returns 1.
                dbSystem.CommitTrans();
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);
                try
                {
                    dbSystem.RollbackTrans();
                }
                catch (app_exception DBErr1)
                {
                    ProjectData.SetProjectError(DBErr1);
                    PushError(DBErr1);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception DBErr1ResetError)
                    {
                        ProjectData.SetProjectError(DBErr1ResetError);
                        PushError(DBErr1ResetError);
                        ProjectData.ClearProjectError();
                        return 1U;
                    }

                    ProjectData.ClearProjectError();
                    return 1U;
                }

                ProjectData.ClearProjectError();
                return 1U;
            }

            return 0U;
        }

        /// <summary>
        /// Gets list of all event types from the database.
        /// </summary>
        /// <param name="EventDataTable">DataTable that will be populated with the list.</param>
        /// <returns>0 on success, 1 on failure.</returns>
        public uint GetEventTypeList(ref DataTable EventDataTable)
        {
            if (!bInitialized)
            {
                // app_Core is not initialized, so fail with a critical error.

                PushError(new app_exception(
                              app_exception.enumUILError.AppNotInitialized,
                              "Application core Not yet initialized.",
                              app_exception.errSeverity.Critical
                          ));
                return 1U;
            }

            // app_Core initialized, proceed with query.
            DataTable EventTypeList = new DataTable();

            try
            {
                // Passing null instead of a dictionary runs the query with no parameters.
                dbSystem.Exec("Select ETID, EventName, SQLName" + " " + "FROM EventType", ref EventTypeList, null);
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);
                // EventDataTable is a ref parameter, so on failure the caller's table is replaced
                // by null rather than left as it was.
                EventDataTable = null;
                EventTypeList = null;
                ProjectData.ClearProjectError();
                // Database error.
                return 1U;
            }

            // An empty EventType table counts as a failure: the method returns 1, and only a
            // Warning is pushed.
            if (EventTypeList.Rows.Count == 0)
            {
                // No event types found...
                PushError(new app_exception(
                              app_exception.enumUILError.EventTypesNoneFound,
                              "No Event types found.",
                              app_exception.errSeverity.Warning
                          ));
                EventDataTable = null;
                EventTypeList = null;
                return 1U;
            }

            // Success, return the datatable.
            EventDataTable = EventTypeList;

            // Success
            return 0U;
        }

        /// <summary>
        /// Gets a list of event fields for a specified event type from the database.
        /// </summary>
        /// <param name="ETID">Event Type ID</param>
        /// <param name="EventDataTable">Data table that will be populated with list.</param>
        /// <returns>0 on success, 1 on failure.</returns>
        public uint GetEventFieldList(uint ETID, ref DataTable EventDataTable)
        {
            if (!bInitialized)
            {
                // app_Core is not initialized, so fail with a critical error.

                PushError(new app_exception(
                              app_exception.enumUILError.AppNotInitialized,
                              "Application core Not yet initialized.",
                              app_exception.errSeverity.Critical
                          ));
                return 1U;
            }

            // app_Core initialized, proceed with query.
            DataTable EventFieldList = new DataTable();

            // Spaces in FieldName are replaced with underscores, so "Host Name" comes back as
            // "Host_Name". The name can then be used where spaces are not allowed.
            string SQL = " Select EFID, Replace(FieldName, ' ', '_') as FieldName, SQLName " + " " + " FROM EventField"
                         + " " + " WHERE ETID = @ETID" + " ";
            Dictionary<string, string> SQLparams = new Dictionary<string, string>();
            SQLparams.Add("@ETID", Conversions.ToString(ETID));

            try
            {
                dbSystem.Exec(SQL, ref EventFieldList, SQLparams);
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);
                EventDataTable = null;
                EventFieldList = null;
                ProjectData.ClearProjectError();
                // Database error.
                return 1U;
            }

            // An event type with no fields returns 1 and a null table, with only a Warning pushed.
            if (EventFieldList.Rows.Count == 0)
            {
                // No event fields found...
                PushError(new app_exception(
                              app_exception.enumUILError.EventFieldsNoneFound,
                              "No Event fields found.",
                              app_exception.errSeverity.Warning
                          ));
                EventDataTable = null;
                EventFieldList = null;
                return 1U;
            }

            // Success, return the datatable.
            EventDataTable = EventFieldList;

            // Success
            return 0U;
        }

        /// <summary>
        /// Gets a list of event field data types for a specified event type from the database.
        /// </summary>
        /// <param name="ETID">Event Type ID</param>
        /// <param name="EventDataTable">Data table that will be populated with list.</param>
        /// <returns>0 on success, 1 on failure.</returns>
        public uint GetEventFieldDataTypeList(uint ETID, ref DataTable EventDataTable)
        {
            if (!bInitialized)
            {
                // app_Core is not initialized, so fail with a critical error.

                PushError(new app_exception(
                              app_exception.enumUILError.AppNotInitialized,
                              "Application core Not yet initialized.",
                              app_exception.errSeverity.Critical
                          ));
                return 1U;
            }

            // app_Core initialized, proceed with query.
            DataTable EventFieldList = new DataTable();

            // This returns the EFDTID of each field instead of its name, keyed by EFID for the
            // same ETID.
            string SQL = " Select EFID, EFDTID" + " " + " FROM EventField" + " " + " WHERE ETID = @ETID" + " ";
            Dictionary<string, string> SQLparams = new Dictionary<string, string>();
            SQLparams.Add("@ETID", Conversions.ToString(ETID));

            try
            {
                dbSystem.Exec(SQL, ref EventFieldList, SQLparams);
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);
                EventDataTable = null;
                EventFieldList = null;
                ProjectData.ClearProjectError();
                // Database error.
                return 1U;
            }

            if (EventFieldList.Rows.Count == 0)
            {
                // No event fields found...
                PushError(new app_exception(
                              app_exception.enumUILError.EventFieldsNoneFound,
                              "No Event fields found.",
                              app_exception.errSeverity.Warning
                          ));
                EventDataTable = null;
                EventFieldList = null;
                return 1U;
            }

            // Success, return the datatable.
            EventDataTable = EventFieldList;

            // Success
            return 0U;
        }

        /// <summary>
        /// Overload that only returns a list of ETIDs
        /// </summary>
        /// <param name="ETID">Array of ETIDs that will be returned.</param>
        /// <returns>0 on success, 1 on failure.</returns>
        public uint GetEventTypeList(ref uint[] ETID)
        {
            if (!bInitialized)
            {
                // app_Core is not initialized, so fail with a critical error.

                PushError(new app_exception(
                              app_exception.enumUILError.AppNotInitialized,
                              "Application core Not yet initialized.",
                              app_exception.errSeverity.Critical
                          ));
                return 1U;
            }

            // app_Core initialized, proceed with query.
            DataTable EventTypeList = new DataTable();

            try
            {
                dbSystem.Exec("Select ETID" + " " + "FROM EventType", ref EventTypeList, null);
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);
                ETID = null;
                EventTypeList = null;
                ProjectData.ClearProjectError();
                // Database error.
                return 1U;
            }

            // This check guarantees at least one row, so Rows.Count - 1 below cannot wrap around
            // when it is converted to uint.
            if (EventTypeList.Rows.Count == 0)
            {
                // No event types found...
                PushError(new app_exception(
                              app_exception.enumUILError.EventTypesNoneFound,
                              "No Event types found.",
                              app_exception.errSeverity.Warning
                          ));
                ETID = null;
                EventTypeList = null;
                return 1U;
            }

            // Success, copy the the event type IDs out.
            uint[] ETypeIDList = new uint[EventTypeList.Rows.Count - 1 + 1];
            uint i = 0U;
            // loopTo is the last index, and the loop bound is inclusive. Three rows give indices 0
            // to 2.
            uint loopTo = Convert.ToUInt32(EventTypeList.Rows.Count - 1);
            for (i = 0U; i <= loopTo; i++)
                ETypeIDList[(int)i] = Conversions.ToUInteger(EventTypeList.Rows[(int)i][0]);

            // Return the list and done datatable.
            ETID = ETypeIDList;
            EventTypeList = null;

            // Success
            return 0U;
        }

        /// <summary>
        /// Returns a specified event type from the database.
        /// </summary>
        /// <param name="ETID">Event type ID</param>
        /// <param name="ETYP">event_type object that will contain populated with the event type.</param>
        /// <returns>0 on success, 1 on failure.</returns>
        public uint GetEventType(uint ETID, ref event_type ETYP)
        {
            if (!bInitialized)
            {
                // app_Core is not initialized, so fail with a critical error.

                PushError(new app_exception(
                              app_exception.enumUILError.AppNotInitialized,
                              "Application core Not yet initialized.",
                              app_exception.errSeverity.Critical
                          ));
                return 1U;
            }

            // app_Core initialized, proceed with query.
            DataTable EventTypeTable = new DataTable();

            string SQL = " Select SQLName, EventName" + " " + " FROM EventType" + " " + " WHERE ETID = @ETID" + " ";
            Dictionary<string, string> SQLparams = new Dictionary<string, string>();
            SQLparams.Add("@ETID", Conversions.ToString(ETID));

            try
            {
                dbSystem.Exec(SQL, ref EventTypeTable, SQLparams);
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);
                ETYP = null;
                EventTypeTable = null;
                ProjectData.ClearProjectError();
                // Database error.
                return 1U;
            }

            // A missing event type is Critical and returns 1. ETYP is left as the caller passed it
            // on this path.
            if (EventTypeTable.Rows.Count == 0)
            {
                // No event types found...
                PushError(new app_exception(
                              app_exception.enumUILError.EventTypesFindFailed,
                              "Requested Event type Not found.",
                              app_exception.errSeverity.Critical
                          ));
                EventTypeTable = null;
                return 1U;
            }

            // Success, copy the the event type out and populate the item fields.

            // Create and fill the event_type object.
            event_type evntyp = new event_type() { ETID = ETID };
            // castType is passed by ref to SafeCast, so it is set again before every call rather
            // than reused.
            string castType = "String";
            // Column 0 is SQLName and goes into EntityName. Column 1 is EventName. The order must
            // match the SELECT above.
            evntyp.EntityName = Conversions.ToString(SafeCast(EventTypeTable.Rows[0][0],
                                                              EventTypeTable.Rows[0].IsNull(0), ref castType));
            castType = "String";
            evntyp.EventName = Conversions.ToString(SafeCast(EventTypeTable.Rows[0][1],
                                                             EventTypeTable.Rows[0].IsNull(1), ref castType));

            // We need to populate the items in the event_type using another query.
            DataTable EventFieldsTable = new DataTable();

            SQL = " Select EFID, Name, EFDTID" + " " + " FROM EventField" + " " + " WHERE ETID = @ETID" + " ";

            try
            {
                // SQLparams still holds @ETID from the first query, so both queries filter on the
                // same event type.
                dbSystem.Exec(SQL, ref EventFieldsTable, SQLparams);
            }
            catch (app_exception DBErr)
            {
                ProjectData.SetProjectError(DBErr);
                PushError(DBErr);
                ETYP = null;
                EventTypeTable = null;
                EventFieldsTable = null;
                ProjectData.ClearProjectError();
                // Database error.
                return 1U;
            }

            // A type without fields is only a Warning. The method still returns 0, with items set
            // to null.
            if (EventFieldsTable.Rows.Count == 0)
            {
                // No event fields found...
                PushError(new app_exception(
                              app_exception.enumUILError.EventFieldsNotFound,
                              "Requested Event type contains no Event fields.",
                              app_exception.errSeverity.Warning
                          ));
                evntyp.items = null;
            }
            else
            {
                // We have fields, so add them in.
                event_field[] evntfld = new event_field[EventFieldsTable.Rows.Count - 1 + 1];
                uint i = 0U;
                // The branch above ensures Rows.Count is at least 1, so this uint subtraction
                // cannot wrap around.
                uint loopTo = Convert.ToUInt32(EventFieldsTable.Rows.Count - 1);
                for (i = 0U; i <= loopTo; i++)
                {
                    event_field field = new event_field();
                    castType = "uint32";
                    field.EFID = Conversions.ToUInteger(SafeCast(EventFieldsTable.Rows[(int)i][0],
                                                                 EventFieldsTable.Rows[(int)i].IsNull(0), ref castType));
                    castType = "String";
                    field.Name = Conversions.ToString(SafeCast(EventFieldsTable.Rows[(int)i][1],
                                                               EventFieldsTable.Rows[(int)i].IsNull(1), ref castType));
                    castType = "uint32";
                    // EFDTID is read as an integer and cast straight to enumFieldType. No check is
                    // made that the value is a defined member.
                    field.EFDTID = (event_field.enumFieldType)Conversions.ToInteger(
                        SafeCast(EventFieldsTable.Rows[(int)i][2],
                                 EventFieldsTable.Rows[(int)i].IsNull(2), ref castType));
                    // Fields keep the row order of the query, so evntfld[i] corresponds to row i.
                    evntfld[(int)i] = field;
                }

                // items is only assigned after every row has converted; a conversion exception
                // escapes uncaught.
                evntyp.items = evntfld;
            }

            // Return the event type.
            ETYP = evntyp;

            // Done with both data tables.
            EventTypeTable = null;
            EventFieldsTable = null;

            // Success
            return 0U;
        }

        /// <summary>
        /// Used to display a default list of items in the view logs tab when none actually exist.
        /// </summary>
        /// <returns>A datatable with no records based on the event type.</returns>
        public DataTable GetEmptyDataTable()
        {
            // The table name and its single column title are the same text, so a bound grid shows
            // that text as the header of an empty list.
            DataTable dt = new DataTable("PelvaRen Web Access");
            // Type.GetType("System.String") resolves to the same type as typeof(string).
            dt.Columns.Add("PelvaRen Web Access", Type.GetType("System.String"));
            return dt;
        }

        /// <summary>
        /// Used to display a default list of items in the view logs tab when none actually exist.
        /// </summary>
        /// <param name="ETID">Defines which event type to display</param>
        /// <returns>A datatable with no records based on the event type.</returns>
        public DataTable GetEmptyDataTable(uint ETID)
        {
            DataTable dt = null;

            dt = new DataTable("PelvaRenEvent");
            // All six columns are strings whatever the ETID is, so this layout does not vary with
            // the event type.
            dt.Columns.Add("Date", typeof(string));
            dt.Columns.Add("Time", typeof(string));
            dt.Columns.Add("Facility", typeof(string));
            dt.Columns.Add("Level", typeof(string));
            dt.Columns.Add("Host Name", typeof(string));
            dt.Columns.Add("Message Text", typeof(string));

            // Added this as it creates greater width on the page to display correctly.
            dt.Rows.Add(new object[] { "There was an Error" });

            // The one placeholder row fills only the first column (Date). The remaining columns of
            // that row are null.
            return dt;
        }
    }
}
