/*
 * Stores and reads per-user filters, highlights and user records through the shared dbSystem
 * connection, and reports failures by pushing app_exception objects onto the core's error list
 * with PushError. Every method first checks bInitialized, runs parameterized SQL whose parameters
 * are all passed as strings, and returns 0 or 1, except GetUserByName, which returns true on
 * success. AddFilter and DeleteFilter wrap their writes in BeginTrans/CommitTrans. A failed write
 * or commit triggers RollbackTrans, and if that also fails, Reset. The read methods fill ref
 * arguments from DataTable rows, picking columns by position.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.PelvaRen.WebAccess.Core
{
    public partial class app_Core
    {
        /// <summary>
        /// Saves FLTR as a new filter for user UID, plus one FilterItem row per entry in
        /// FLTR.items, and on success writes the assigned ID back into FLTR.FID. Returns 0 on
        /// success and 1 on failure. On a failed ID lookup or header insert, the caller's FLTR
        /// reference is set to null.
        /// </summary>
        public uint AddFilter(uint UID, ref filter FLTR)
        {
            // Starts as 0 and becomes 1 on any failure path. This is the only return signal, and
            // detail goes through PushError.
            uint err_return = 0u;
            // Holds the new filter's FID value. It is reused as @FID for the header row and for
            // every item row.
            UInt32 FIID = default;
            var strSQL = default(string);
            var colParams = new Dictionary<string, string>();
            filter_item item = default;
            // Counts the item rows inserted so far. It also supplies each item's FIID, which is
            // the counter plus one, so items are numbered 1, 2, 3… in list order.
            UInt32 iCounter = 0u;
            System.Data.DataTable dt = new DataTable();
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                err_return = 1u;
            }
            else if (FLTR is null)
            {
                PushError(new app_exception(34u, "Cannot add filter.  Invalid filter error.", app_exception.errSeverity.Critical));
                err_return = 1u;
            }
            else
            {
                // Finds the user's highest existing FID. Because of the GROUP BY UID / HAVING
                // filter, a user with no filters yields no row at all, not a NULL row.
                strSQL = "SELECT Max(FID)  FROM Filter  GROUP BY UID  HAVING UID = @UID ";
                colParams.Add("@UID", Conversions.ToString(UID));
                try
                {
                    dbSystem.Exec(strSQL, ref dt, colParams);
                }
                catch (app_exception ERR)
                {
                    // Records the exception in the Visual Basic runtime Err state, then clears it
                    // before returning. Every catch block in this file follows the same pattern.
                    ProjectData.SetProjectError(ERR);
                    PushError(ERR);
                    FLTR = null;
                    dt = null;
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // No group for this UID means the user has no filters yet, so numbering starts at
                // 1.
                if (dt.Rows.Count == 0)
                {
                    FIID = 1u;
                }
                else
                {
                    // Late-bound addition of one to the stored maximum. For example, a maximum FID
                    // of 4 gives a new FID of 5. IDs are therefore unique per user, not across all
                    // users.
                    FIID = Conversions.ToUInteger(Operators.AddObject(dt.Rows[0][0], 1));
                }

                dt = null;
                try
                {
                    // The transaction starts only after the ID is computed, so the MAX lookup
                    // itself runs outside the transaction.
                    dbSystem.BeginTrans();
                }
                catch (app_exception ERR1)
                {
                    ProjectData.SetProjectError(ERR1);
                    PushError(ERR1);
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // The header row is inserted first, so that the item rows below refer to an
                // existing FID within the same transaction.
                strSQL = "INSERT INTO Filter (FID, UID, Name, PublicShared, Custom, CustomSQL, EventGridSettings, DefaultETID) VALUES (@FID, @UID, @Name, @PublicShared, @Custom, @CustomSQL, @EventGridSettings, @DefaultETID)";
                // The same dictionary is cleared and refilled for each statement, so stale keys
                // from the previous query never reach the next one.
                colParams.Clear();
                colParams.Add("@FID", Conversions.ToString(FIID));
                colParams.Add("@UID", Conversions.ToString(UID));
                colParams.Add("@Name", FLTR.Name);
                // Booleans and numbers are converted with the Visual Basic Conversions.ToString,
                // so the database receives their string forms. For a bool that is "True" or
                // "False".
                colParams.Add("@PublicShared", Conversions.ToString(FLTR.PublicShared));
                colParams.Add("@Custom", Conversions.ToString(FLTR.Custom));
                colParams.Add("@CustomSQL", FLTR.CustomSQL);
                colParams.Add("@EventGridSettings", FLTR.EventGridSettings);
                colParams.Add("@DefaultETID", Conversions.ToString(FLTR.DefaultETID));
                try
                {
                    dbSystem.Exec(strSQL, colParams);
                }
                catch (app_exception ERR2)
                {
                    ProjectData.SetProjectError(ERR2);
                    PushError(ERR2);
                    try
                    {
                        // A rollback failure here is only pushed as an error. Unlike the later
                        // catch blocks, this one does not call Reset.
                        dbSystem.RollbackTrans();
                    }
                    catch (app_exception ERR2R)
                    {
                        ProjectData.SetProjectError(ERR2R);
                        PushError(ERR2R);
                    }

                    FLTR = null;
                    dt = null;
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // A filter with a null items list is still committed, and only a warning with code
                // 19 is pushed. An empty but non-null list skips the loop and passes the count
                // check with 0 == 0.
                if (FLTR.items is null)
                {
                    PushError(new app_exception(19u, "New filter contains no items.", app_exception.errSeverity.Warning));
                }
                else
                {
                    // The expected number of item rows, checked against iCounter after the loop.
                    UInt32 cnt = (uint)FLTR.items.Count;
                    foreach (var l_item in FLTR.items)
                    {
                        item = l_item;
                        // Each item row carries both UID and FID, which is the same pair
                        // DeleteFilter uses to remove the items again.
                        strSQL = " INSERT INTO FilterItem (UID, FID, FIID, ETID, EFID, ValuePredicate, ValueOperator, LogicalOperator, Value, ValueEx, PFIID)  VALUES (@UID, @FID, @FIID, @ETID, @EFID, @ValuePredicate, @ValueOperator, @LogicalOperator, @Value, @ValueEx, @PFIID) ";
                        colParams.Clear();
                        colParams.Add("@UID", Conversions.ToString(UID));
                        colParams.Add("@FID", Conversions.ToString(FIID));
                        colParams.Add("@FIID", Conversions.ToString(iCounter + 1L));
                        colParams.Add("@ETID", Conversions.ToString(item.ETID));
                        colParams.Add("@EFID", Conversions.ToString(item.EFID));
                        // The ValuePredicate, ValueOperator and LogicalOperator enums are stored
                        // as their integer values, cast through int before conversion.
                        colParams.Add("@ValuePredicate", Conversions.ToString((int)item.ValuePredicate));
                        colParams.Add("@ValueOperator", Conversions.ToString((int)item.ValueOperator));
                        colParams.Add("@LogicalOperator", Conversions.ToString((int)item.LogicalOperator));
                        colParams.Add("@Value", item.Value);
                        colParams.Add("@ValueEx", item.ValueEx);
                        // Every item is written as a top-level item, with parent item ID 0.
                        colParams.Add("@PFIID", Conversions.ToString(0));
                        try
                        {
                            dbSystem.Exec(strSQL, colParams);
                        }
                        catch (app_exception ERR3)
                        {
                            ProjectData.SetProjectError(ERR3);
                            PushError(ERR3);
                            try
                            {
                                // The first failed item insert aborts the whole filter. Rolling
                                // back also discards the header row inserted above.
                                dbSystem.RollbackTrans();
                            }
                            catch (app_exception ERR4)
                            {
                                ProjectData.SetProjectError(ERR4);
                                PushError(ERR4);
                                try
                                {
                                    // Reset runs only when the rollback itself fails. If Reset
                                    // then throws too, the method still returns 1.
                                    dbSystem.Reset();
                                }
                                catch (app_exception ERR5)
                                {
                                    ProjectData.SetProjectError(ERR5);
                                    PushError(ERR5);
                                    err_return = 1u;
                                    ProjectData.ClearProjectError();
                                    return err_return;
                                }

                                err_return = 1u;
                                ProjectData.ClearProjectError();
                                return err_return;
                            }

                            err_return = 1u;
                            ProjectData.ClearProjectError();
                            return err_return;
                        }

                        // Advanced only after a successful insert, so after the loop it equals the
                        // number of rows written.
                        iCounter = (uint)(iCounter + 1L);
                    }

                    // Compares the written count with the list size taken before the loop. On a
                    // mismatch it pushes error 18 and returns 1 without committing.
                    if (iCounter != cnt)
                    {
                        PushError(new app_exception(18u, "Unable to update all Filter Items.", app_exception.errSeverity.Critical));
                        err_return = 1u;
                        return err_return;
                    }
                }

                try
                {
                    // The header and all item rows become permanent only here. Any failure before
                    // this point has already returned.
                    dbSystem.CommitTrans();
                }
                catch (app_exception ERR6)
                {
                    ProjectData.SetProjectError(ERR6);
                    PushError(ERR6);
                    try
                    {
                        dbSystem.RollbackTrans();
                    }
                    catch (app_exception ERR7)
                    {
                        ProjectData.SetProjectError(ERR7);
                        PushError(ERR7);
                        try
                        {
                            dbSystem.Reset();
                        }
                        catch (app_exception ERR8)
                        {
                            ProjectData.SetProjectError(ERR8);
                            PushError(ERR8);
                            err_return = 1u;
                            ProjectData.ClearProjectError();
                            return err_return;
                        }

                        err_return = 1u;
                        ProjectData.ClearProjectError();
                        return err_return;
                    }

                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // The new ID is written back into the caller's filter object only after a
                // successful commit.
                FLTR.FID = FIID;

                // Success
                err_return = 0u;
            }

            return err_return;
        }

        /// <summary>
        /// Deletes filter FID of user UID together with its FilterItem rows. It returns 1 with
        /// error 36 when that user has no such filter.
        /// </summary>
        public uint DeleteFilter(uint UID, uint FID)
        {
            uint err_return = 0u;
            var strSQL = default(string);
            System.Data.DataTable dt = new DataTable();
            var colParams = new Dictionary<string, string>();
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                err_return = 1u;
            }
            else
            {
                // An existence check run before any transaction is opened, so a missing filter
                // never starts one.
                strSQL = " SELECT FID  FROM Filter  WHERE UID = @UID AND FID = @FID";
                colParams.Add("@UID", Conversions.ToString(UID));
                colParams.Add("@FID", Conversions.ToString(FID));
                try
                {
                    dbSystem.Exec(strSQL, ref dt, colParams);
                }
                catch (app_exception ERR)
                {
                    ProjectData.SetProjectError(ERR);
                    PushError(ERR);
                    dt = null;
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // Zero rows means the UID/FID pair does not exist. Another user's filter with the
                // same FID is not matched.
                if (dt.Rows.Count == 0)
                {
                    PushError(new app_exception(36u, "Cannot delete filter.  Filter ID does not exist.", app_exception.errSeverity.Critical));
                    dt = null;
                    err_return = 1u;
                    return err_return;
                }

                dt = null;
                try
                {
                    dbSystem.BeginTrans();
                }
                catch (app_exception ERR1)
                {
                    ProjectData.SetProjectError(ERR1);
                    PushError(ERR1);
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // The dictionary filled for the lookup already holds @UID and @FID. Both DELETE
                // statements reuse it unchanged.
                strSQL = " DELETE FROM Filter WHERE UID = @UID AND FID = @FID ";
                try
                {
                    // The header row is deleted first and the items second. Both deletes sit
                    // inside one transaction, so a failure in either leaves both tables untouched
                    // once the rollback succeeds.
                    dbSystem.Exec(strSQL, colParams);
                }
                catch (app_exception ERR2)
                {
                    ProjectData.SetProjectError(ERR2);
                    PushError(ERR2);
                    try
                    {
                        dbSystem.RollbackTrans();
                    }
                    catch (app_exception ERR3)
                    {
                        ProjectData.SetProjectError(ERR3);
                        PushError(ERR3);
                        try
                        {
                            dbSystem.Reset();
                        }
                        catch (app_exception ERR4)
                        {
                            ProjectData.SetProjectError(ERR4);
                            PushError(ERR4);
                            err_return = 1u;
                            ProjectData.ClearProjectError();
                            return err_return;
                        }

                        err_return = 1u;
                        ProjectData.ClearProjectError();
                        return err_return;
                    }

                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                try
                {
                    // Removes every item row for the pair, whatever its FIID. If the filter had no
                    // items, zero rows are affected.
                    strSQL = " DELETE FROM FilterItem   WHERE UID = @UID AND FID = @FID ";
                    dbSystem.Exec(strSQL, colParams);
                }
                catch (app_exception ERR5)
                {
                    ProjectData.SetProjectError(ERR5);
                    PushError(ERR5);
                    try
                    {
                        dbSystem.RollbackTrans();
                    }
                    catch (app_exception ERR6)
                    {
                        ProjectData.SetProjectError(ERR6);
                        PushError(ERR6);
                        try
                        {
                            dbSystem.Reset();
                        }
                        catch (app_exception ERR7)
                        {
                            ProjectData.SetProjectError(ERR7);
                            PushError(ERR7);
                            err_return = 1u;
                            ProjectData.ClearProjectError();
                            return err_return;
                        }

                        err_return = 1u;
                        ProjectData.ClearProjectError();
                        return err_return;
                    }

                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                try
                {
                    // As in AddFilter, a commit failure goes to rollback, then to Reset if the
                    // rollback fails. The result is 1 whichever step stops the chain.
                    dbSystem.CommitTrans();
                }
                catch (app_exception ERR8)
                {
                    ProjectData.SetProjectError(ERR8);
                    PushError(ERR8);
                    try
                    {
                        dbSystem.RollbackTrans();
                    }
                    catch (app_exception ERR9)
                    {
                        ProjectData.SetProjectError(ERR9);
                        PushError(ERR9);
                        try
                        {
                            dbSystem.Reset();
                        }
                        catch (app_exception ERR10)
                        {
                            ProjectData.SetProjectError(ERR10);
                            PushError(ERR10);
                            err_return = 1u;
                            ProjectData.ClearProjectError();
                            return err_return;
                        }

                        err_return = 1u;
                        ProjectData.ClearProjectError();
                        return err_return;
                    }

                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // Success
                err_return = 0u;
            }

            return err_return;
        }

        /// <summary>
        /// Returns the IDs of the user's own highlights plus every highlight whose PublicShared is
        /// non-zero, whoever owns it, as a uint array in HID.
        /// </summary>
        public uint GetHighlightList(uint UID, ref uint[] HID)
        {
            uint err_return = 0u;
            var strSQL = default(string);
            System.Data.DataTable dt = new DataTable();
            var colParams = new Dictionary<string, string>();
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                err_return = 1u;
            }
            else
            {
                // Returns bare HIDs without their owning UID. A shared highlight owned by another
                // user can carry the same HID as one of the caller's own.
                strSQL = "SELECT HID  FROM Highlight  WHERE UID = @UID OR PublicShared <> 0 ";
                colParams.Add("@UID", Conversions.ToString(UID));
                try
                {
                    dbSystem.Exec(strSQL, ref dt, colParams);
                }
                catch (app_exception ERR)
                {
                    ProjectData.SetProjectError(ERR);
                    PushError(ERR);
                    HID = null;
                    dt = null;
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // An empty result counts as failure: it pushes a warning with code 20, sets HID to
                // null and returns 1.
                if (dt.Rows.Count == 0)
                {
                    PushError(new app_exception(20u, "No highlights found.", app_exception.errSeverity.Warning));
                    HID = null;
                    dt = null;
                    err_return = 1u;
                    return err_return;
                }
                else
                {
                    // The array size is Rows.Count - 1 + 1, which is simply Rows.Count. For
                    // example, 3 rows give indexes 0 to 2.
                    uint[] hids = new UInt32[dt.Rows.Count - 1 + 1];
                    uint i = 0u;
                    // An inclusive upper bound, hence the <= test in the while loop. With 3 rows,
                    // loopTo is 2, and i runs 0, 1, 2 before stopping at 3.
                    uint loopTo = (uint)(dt.Rows.Count - 1);
                    i = 0u;
                    while (i <= loopTo)
                    {
                        // Rows keep the order the database returns them in, since the query has no
                        // ORDER BY.
                        hids[(int)i] = Conversions.ToUInteger(dt.Rows[(int)i][0]);
                        i = (uint)(i + 1L);
                    }

                    HID = hids;
                    dt = null;
                }

                // Success
                err_return = 0u;
            }

            return err_return;
        }

        /// <summary>
        /// Returns the highlight rows as a DataTable, each row identified by a combined
        /// owner-and-ID string. Shared highlights of other users are included only when
        /// IncludePublicShared is true.
        /// </summary>
        public uint GetHighlightList(uint UID, bool IncludePublicShared, ref System.Data.DataTable HighlightDataTable)
        {
            uint err_return = 0u;
            var strSQL = default(string);
            System.Data.DataTable dt = new DataTable();
            var colParams = new Dictionary<string, string>();
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                err_return = 1u;
            }
            else
            {
                colParams.Add("@UID", Conversions.ToString(UID));
                try
                {
                    if (IncludePublicShared == true)
                    {
                        // The UIDHID column joins the owner and highlight ID with a pipe. For
                        // example, UID 5 and HID 12 give "5|12", which keeps highlights with the
                        // same HID but different owners apart.
                        strSQL = "SELECT CAST(UID AS nvarchar(20)) + '|' + CAST(HID AS nvarchar(20)) AS UIDHID, PublicShared  FROM Highlight  WHERE UID = @UID OR PublicShared<>0  ORDER BY UID ASC, PublicShared ASC";
                        dbSystem.Exec(strSQL, ref dt, colParams);
                    }
                    else
                    {
                        // Without shared highlights, only the caller's own rows are returned, and
                        // PublicShared is still included as a column.
                        strSQL = "SELECT CAST(UID AS nvarchar(20)) + '|' + CAST(HID AS nvarchar(20)) AS UIDHID, PublicShared  FROM Highlight  WHERE UID = @UID  ORDER BY UID ASC";
                        dbSystem.Exec(strSQL, ref dt, colParams);
                    }
                }
                catch (app_exception ERR)
                {
                    ProjectData.SetProjectError(ERR);
                    PushError(ERR);
                    HighlightDataTable = null;
                    dt = null;
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // As in the array overload, no rows is reported as failure, here with warning code
                // 2, and the ref table is set to null.
                if (dt.Rows.Count == 0)
                {
                    PushError(new app_exception(2u, "No highlights found.", app_exception.errSeverity.Warning));
                    HighlightDataTable = null;
                    dt = null;
                    err_return = 1u;
                    return err_return;
                }
                else
                {
                    // The caller receives the query's DataTable itself, with the columns UIDHID
                    // and PublicShared.
                    HighlightDataTable = dt;
                }

                // Success
                err_return = 0u;
            }

            return err_return;
        }

        /// <summary>
        /// Loads one highlight and its HighlightItem rows into HHLT. Only a highlight owned by UID
        /// matches, because a shared highlight of another user is not found here.
        /// </summary>
        public uint GetHighlight(uint UID, uint HID, ref highlight HHLT)
        {
            uint err_return = 0u;
            var strSQL = default(string);
            System.Data.DataTable dt = new DataTable();
            var colParams = new Dictionary<string, string>();
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                err_return = 1u;
            }
            else
            {
                // The UID = @UID AND HID = @HID condition means both keys must match. The same
                // parameter dictionary is reused for the items query below.
                strSQL = " SELECT HID, PublicShared  FROM Highlight  WHERE UID = @UID AND HID = @HID";
                colParams.Add("@UID", Conversions.ToString(UID));
                colParams.Add("@HID", Conversions.ToString(HID));
                try
                {
                    dbSystem.Exec(strSQL, ref dt, colParams);
                }
                catch (app_exception ERR)
                {
                    ProjectData.SetProjectError(ERR);
                    PushError(ERR);
                    HHLT = null;
                    dt = null;
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // On not-found, HHLT is left as the caller passed it. Only the query-failure paths
                // set it to null.
                if (dt.Rows.Count == 0)
                {
                    PushError(new app_exception(21u, "Requested highlight not found.", app_exception.errSeverity.Critical));
                    dt = null;
                    err_return = 1u;
                    return err_return;
                }

                // Each column is read by position, so index 0 must stay HID and index 1 must stay
                // PublicShared to match the SELECT list.
                var NHHLT = new highlight();
                string strType = "uint32";
                // SafeCast receives the raw cell, the cell's IsNull flag and a type name in
                // strType. The Conversions call then turns its result into the field's type.
                NHHLT.HID = Conversions.ToUInteger(SafeCast(dt.Rows[0][0], dt.Rows[0].IsNull(0), ref strType));
                strType = "boolean";
                NHHLT.PublicShared = Conversions.ToBoolean(SafeCast(dt.Rows[0][1], dt.Rows[0].IsNull(1), ref strType));
                var NHLI = NHHLT;
                dt = null;
                var dt1 = new DataTable();
                // The positions 0 to 14 used in the loop below follow this column order exactly.
                // Adding or reordering a column here means renumbering every read.
                strSQL = "SELECT HIID, ETID, EFID, StringMatch, RegEx, IgnoreCase, fxFont, fxSize, fxBold, fxItalic, fxUnderline, fxForecolor, fxBackcolor, WholeRow, Enabled  FROM HighlightItem  WHERE UID = @UID And HID = @HID ";
                try
                {
                    dbSystem.Exec(strSQL, ref dt1, colParams);
                }
                catch (app_exception ERR3)
                {
                    ProjectData.SetProjectError(ERR3);
                    PushError(ERR3);
                    HHLT = null;
                    dt = null;
                    dt1 = null;
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // A highlight without items is still returned successfully with items set to null.
                // Only a warning with code 22 is pushed.
                if (dt1.Rows.Count == 0)
                {
                    PushError(new app_exception(22u, "Requested highlight contains no items.", app_exception.errSeverity.Warning));
                    NHLI.items = null;
                }
                else
                {
                    // Sized to the row count, and filled by an inclusive while loop from 0 to
                    // Rows.Count - 1, the same pattern as in GetHighlightList.
                    var NHHLI = new highlight_item[dt1.Rows.Count - 1 + 1];
                    uint i = 0u;
                    uint loopTo = (uint)(dt1.Rows.Count - 1);
                    i = 0u;
                    while (i <= loopTo)
                    {
                        var NHLITEM = new highlight_item();
                        strType = "uint32";
                        NHLITEM.HIID = Conversions.ToUInteger(SafeCast(dt1.Rows[(int)i][0], dt1.Rows[(int)i].IsNull(0), ref strType));
                        strType = "uint32";
                        NHLITEM.ETID = Conversions.ToUInteger(SafeCast(dt1.Rows[(int)i][1], dt1.Rows[(int)i].IsNull(1), ref strType));
                        strType = "uint32";
                        NHLITEM.EFID = Conversions.ToUInteger(SafeCast(dt1.Rows[(int)i][2], dt1.Rows[(int)i].IsNull(2), ref strType));
                        strType = "string";
                        // The font name, size and colours are kept as strings, while the match
                        // flags and style flags are converted to booleans.
                        NHLITEM.StringMatch = Conversions.ToString(SafeCast(dt1.Rows[(int)i][3], dt1.Rows[(int)i].IsNull(3), ref strType));
                        strType = "boolean";
                        NHLITEM.RegEx = Conversions.ToBoolean(SafeCast(dt1.Rows[(int)i][4], dt1.Rows[(int)i].IsNull(4), ref strType));
                        strType = "boolean";
                        NHLITEM.IgnoreCase = Conversions.ToBoolean(SafeCast(dt1.Rows[(int)i][5], dt1.Rows[(int)i].IsNull(5), ref strType));
                        strType = "string";
                        NHLITEM.fxFont = Conversions.ToString(SafeCast(dt1.Rows[(int)i][6], dt1.Rows[(int)i].IsNull(6), ref strType));
                        strType = "string";
                        NHLITEM.fxSize = Conversions.ToString(SafeCast(dt1.Rows[(int)i][7], dt1.Rows[(int)i].IsNull(7), ref strType));
                        strType = "boolean";
                        NHLITEM.fxBold = Conversions.ToBoolean(SafeCast(dt1.Rows[(int)i][8], dt1.Rows[(int)i].IsNull(8), ref strType));
                        strType = "boolean";
                        NHLITEM.fxItalic = Conversions.ToBoolean(SafeCast(dt1.Rows[(int)i][9], dt1.Rows[(int)i].IsNull(9), ref strType));
                        strType = "boolean";
                        NHLITEM.fxUnderline = Conversions.ToBoolean(SafeCast(dt1.Rows[(int)i][10], dt1.Rows[(int)i].IsNull(10), ref strType));
                        strType = "string";
                        NHLITEM.fxForeColor = Conversions.ToString(SafeCast(dt1.Rows[(int)i][11], dt1.Rows[(int)i].IsNull(11), ref strType));
                        strType = "string";
                        NHLITEM.fxBackColor = Conversions.ToString(SafeCast(dt1.Rows[(int)i][12], dt1.Rows[(int)i].IsNull(12), ref strType));
                        strType = "boolean";
                        NHLITEM.WholeRow = Conversions.ToBoolean(SafeCast(dt1.Rows[(int)i][13], dt1.Rows[(int)i].IsNull(13), ref strType));
                        strType = "boolean";
                        NHLITEM.Enabled = Conversions.ToBoolean(SafeCast(dt1.Rows[(int)i][14], dt1.Rows[(int)i].IsNull(14), ref strType));
                        (NHHLI)[(int)i] = NHLITEM;
                        i = (uint)(i + 1L);
                    }

                    NHLI.items = NHHLI;
                }

                // The caller's reference is replaced only after both queries have succeeded.
                HHLT = NHLI;
                dt = null;
                dt1 = null;

                // Success
                err_return = 0u;
            }

            return err_return;
        }

        /// <summary>
        /// Loads the user row for UID into USR. Returns 1 with error 54 when no row exists, in
        /// which case USR keeps its incoming value.
        /// </summary>
        public uint GetUser(uint UID, ref user USR)
        {
            uint err_return = 0u;
            var strSQL = default(string);
            System.Data.DataTable dt = new DataTable();
            var colParams = new Dictionary<string, string>();
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                err_return = 1u;
            }
            else
            {
                // User is bracketed because it is a reserved word in SQL Server. The column list
                // is what GetUserFromDataRow receives.
                strSQL = " SELECT UID, UGID, Name, Password, LastFID, RefreshRate, RowsPerPage, URLSense, DefaultFont, DefaultSize " + " FROM [User] " + " WHERE UID = @UID ";
                colParams.Add("@UID", Conversions.ToString(UID));
                try
                {
                    dbSystem.Exec(strSQL, ref dt, colParams);
                }
                catch (app_exception ERR)
                {
                    ProjectData.SetProjectError(ERR);
                    PushError(ERR);
                    USR = null;
                    dt = null;
                    err_return = 1u;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                if (dt.Rows.Count == 0)
                {
                    PushError(new app_exception(54u, "Requested user not found.", app_exception.errSeverity.Critical));
                    dt = null;
                    err_return = 1u;
                    return err_return;
                }

                // Only the first row is used. The WHERE on UID selects at most one user when UID
                // is unique.
                USR = GetUserFromDataRow(dt.Rows[0]);
                dt = null;

                // Success
                err_return = 0u;
            }

            return err_return;
        }

        /// <summary>
        /// Looks up a user's UID by name. Unlike the other methods, it returns true on success and
        /// false on failure.
        /// </summary>
        public bool GetUserByName(string strUsername, ref uint UID)
        {
            // A bool result, where true means success. This is the reverse of the uint methods,
            // where 0 means success.
            bool err_return;
            var strSQL = default(string);
            System.Data.DataTable dt = new DataTable();
            var colParams = new Dictionary<string, string>();
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                err_return = false;
            }
            else
            {
                // lower() on both the column and the parameter makes the match case-insensitive.
                // For example, "Admin" and "ADMIN" find the same row.
                strSQL = " SELECT UID, Name, Password " + " FROM [User] " + " WHERE lower(Name) = lower(@Name) ";
                colParams.Add("@Name", strUsername);
                try
                {
                    dbSystem.Exec(strSQL, ref dt, colParams);
                }
                catch (app_exception ERR)
                {
                    ProjectData.SetProjectError(ERR);
                    PushError(ERR);
                    dt = null;
                    err_return = false;
                    ProjectData.ClearProjectError();
                    return err_return;
                }

                // Exactly one match is required. No match and multiple matches both return false
                // without pushing an error, so callers cannot tell them apart.
                if (dt.Rows.Count != 1)
                {
                    dt = null;
                    err_return = false;
                    return err_return;
                }

                string strType = "uint32";
                // The UID is written only on success. On every false path, the caller's UID is
                // left unchanged.
                UID = Conversions.ToUInteger(SafeCast(dt.Rows[0][0], dt.Rows[0].IsNull(0), ref strType));
                dt = null;
                err_return = true;
            }

            return err_return;
        }
    }
}
