/*
 * Handles user and highlight maintenance for app_Core. It deletes a user together with that user's
 * filter and highlight rows, reads user groups, and maps DataRows to user and user_group objects.
 * It also updates a user record, replaces a highlight's items, and creates a new highlight under
 * the next free ID. DeleteUser, GetUserGroups, UpdateUser and UpdateHighlight first check
 * bInitialized, and each reports failure by pushing an app_exception through PushError and
 * returning 1, or returns 0 on success. All SQL goes through dbSystem with named parameters passed
 * as strings. DeleteUser, UpdateUser and UpdateHighlight wrap their writes in
 * BeginTrans/CommitTrans; when a step fails they try RollbackTrans, and fall back to Reset if the
 * rollback itself throws.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ValteMex.PelvaRen.WebAccess.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace ValteMex.PelvaRen.WebAccess.Core
{
   public partial class app_Core
    {

// Deletes -------------------------------------------------------------

        /// <summary>Deletes the requested user from the database.</summary>
        /// <param name="UID">The system ID for the requested user.</param>
        /// <returns>Unsigned integer code indicating operation success (0) or failure (1).</returns>
        public uint DeleteUser(uint UID)
        {

            // Removes the User row and the Filter, FilterItem, Highlight and HighlightItem rows
            // whose UID matches, all in one transaction, so after a failure the rollback undoes
            // every delete already done. Returns 1 without touching the database when the core is
            // not initialized.
            uint retVal;
            if (!bInitialized)
            {
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERR_CORENOTINIT, "Application core Not yet initialized.", app_exception.errSeverity.Critical));
                retVal = 1;
            }
            else
            {
                // One dictionary serves all five statements because each one filters only on @UID.
                // The value is sent as the decimal text of UID, so 42 becomes "42".
                Dictionary<string, string> Params = new Dictionary<string, string>();
                Params.Add("@UID", UID.ToString());

                try
                {
                    // If the transaction cannot start, nothing has been deleted yet, so the method
                    // only records the error and returns 1, with no rollback.
                    dbSystem.BeginTrans();
                }
                catch (app_exception ex)
                {
                    PushError(ex);
                    retVal = 1;
                    return retVal;
                }

                // A throw from any delete skips the remaining ones, and the rollback in the catch
                // below undoes the rows this transaction has already removed.
                try
                {
                    // Delete user
                    dbSystem.Exec("DELETE FROM [User] WHERE UID = @UID ", Params);
                    // Delete user filter
                    dbSystem.Exec("DELETE FROM [Filter] WHERE UID = @UID ", Params);
                    // Delete user filter items
                    dbSystem.Exec("DELETE FROM [FilterItem] WHERE UID = @UID ", Params);
                    // Delete user highlight
                    dbSystem.Exec("DELETE FROM [Highlight] WHERE UID = @UID ", Params);
                    // Delete user highlight items
                    dbSystem.Exec("DELETE FROM [HighlightItem] WHERE UID = @UID ", Params);
                }
                catch (app_exception ex)
                {
                    PushError(ex);
                    try
                    {
                        // Rollback is tried first. If it throws too, Reset is the last step for
                        // the connection; a Reset failure is only recorded, and the method still
                        // returns 1.
                        dbSystem.RollbackTrans();
                    }
                    catch (app_exception exRollback)
                    {
                        PushError(exRollback);
                        try
                        {
                            dbSystem.Reset();
                        }
                        catch (app_exception exReset)
                        {
                            PushError(exReset);
                        }
                    }
                    retVal = 1;
                    return retVal;

                }

                try
                {
                    // A failed commit is handled like a failed delete: rollback, then Reset if the
                    // rollback throws. Every path through this catch returns 1.
                    dbSystem.CommitTrans();
                }
                catch (app_exception ex)
                {
                    PushError(ex);
                    try
                    {
                        dbSystem.RollbackTrans();
                    }
                    catch (app_exception exRollback)
                    {
                        PushError(exRollback);
                        try
                        {
                            dbSystem.Reset();
                        }
                        catch (app_exception exReset)
                        {
                            PushError(exReset);
                            retVal = 1;
                            return retVal;
                        }

                        retVal = 1;
                        return retVal;
                    }

                    retVal = 1;
                    return retVal;
                }
                // Reached only when all five deletes and the commit succeeded.
                retVal = 0;
            }
            return retVal;

        }

        // Reads -------------------------------------------------------------

        public uint GetUserGroups(ref DataTable DTBL)
        {
            // Loads UGID and Name for every UserGroup row into DTBL. DTBL is replaced only on
            // success. It is set to null when the table is empty and left as passed in when the
            // query throws.
            uint ret;
            if (!bInitialized)
            {
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERR_CORENOTINIT, "Application core Not yet initialized.", app_exception.errSeverity.Critical));
                ret = 1;
            }
            else
            {
                DataTable dtTemp = new DataTable();

                try
                {
                    // Passing null for the parameter dictionary runs the query without bound
                    // values.
                    dbSystem.Exec("Select UGID, Name FROM [UserGroup]", ref dtTemp, null);
                }
                catch (app_exception ex)
                {
                    PushError(ex);
                    dtTemp = null;
                    ret = 1;
                    return ret;
                }

                // An empty UserGroup table counts as a failure here. A Warning-severity error is
                // pushed, DTBL is cleared to null and 1 is returned, so a 0 return means at least
                // one row.
                if (dtTemp.Rows.Count == 0)
                {
                    PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERROR_NO_USER_GROUPS_FOUND, "No users found.", app_exception.errSeverity.Warning));
                    dtTemp = null;
                    DTBL = null;
                    ret = 1;
                    return ret;
                }
                DTBL = dtTemp;
                ret = 0;

            }

            return ret;

        }

        /// <summary>
        /// Maps a row by column position, not by name. The query that produced the row must return
        /// UID, UGID, Name, Password, LastFID, RefreshRate, RowsPerPage, URLSense, DefaultFont and
        /// DefaultSize in that order. Each value goes through SafeCast with its null flag and a
        /// type name, then through the VisualBasic Conversions helper for the property's type. No
        /// initialization check or database call happens here.
        /// </summary>
        public user GetUserFromDataRow(DataRow row)
        {
            user retVal = new user();
            // castType is reset before every SafeCast call because it is passed by ref, so each
            // call starts with the type name of its own column.
            string castType = "uint32";
            retVal.UID = Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(row[0]), row.IsNull(0), ref castType));
            castType = "uint32";
            retVal.UGID = Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(row[1]), row.IsNull(1), ref castType));
            castType = "String";
            retVal.Name = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(row[2]), row.IsNull(2), ref castType));
            castType = "String";
            retVal.Password = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(row[3]), row.IsNull(3), ref castType));
            castType = "String";
            retVal.LastFID = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(row[4]), row.IsNull(4), ref castType));
            castType = "uint32";
            retVal.RefreshRate = Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(row[5]), row.IsNull(5), ref castType));
            castType = "uint32";
            retVal.RowsPerPage = Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(row[6]), row.IsNull(6), ref castType));
            castType = "Boolean";
            // Conversions.ToBoolean follows VisualBasic conversion rules: a numeric 0 from
            // SafeCast yields false, and any other number yields true.
            retVal.URLSense = Conversions.ToBoolean(SafeCast(RuntimeHelpers.GetObjectValue(row[7]), row.IsNull(7), ref castType));
            castType = "String";
            retVal.DefaultFont = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(row[8]), row.IsNull(8), ref castType));
            castType = "String";
            retVal.DefaultSize = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(row[9]), row.IsNull(9), ref castType));
            return retVal;
        }

        /// <summary>
        /// Uses the same positional mapping for a two-column row: column 0 is UGID and column 1 is
        /// Name, the order of the Select in GetUserGroups.
        /// </summary>
        public user_group GetUserGroupFromDataRow(DataRow row)
        {
            user_group retVal = new user_group();
            string castType = "uint32";
            retVal.UGID = Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(row[0]), row.IsNull(0), ref castType));
            castType = "String";
            retVal.Name = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(row[1]), row.IsNull(1), ref castType));
            return retVal;
        }


        // Updates -------------------------------------------------------------

        public uint UpdateUser(uint UID, ref user USR, bool UpdatePassword = false)
        {

            // Overwrites every non-key column of the User row keyed by UID with values from USR,
            // so fields left unset in USR are written as they are. The checks run in this order
            // before any transaction opens: initialization, non-null USR, the optional password
            // check, then that UID exists. Only the UPDATE and the commit run inside the
            // transaction. USR is set to null only when the existence query throws.
            uint retVal;
            if (!bInitialized)
            {
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERR_CORENOTINIT, "Application core Not yet initialized.", app_exception.errSeverity.Critical));
                retVal = 1;
                return retVal;
            }

            if (USR == null)
            {
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERR_USERNOVALUE, "Cannot update user.  Invalid user Error.", app_exception.errSeverity.Critical));
                retVal = 1;
                return retVal;
            }

            string tmpError = string.Empty;
            // Because & does not short-circuit, CheckPassword runs with the group, name and
            // password even when UpdatePassword is false. Its nonzero result blocks the update
            // only when UpdatePassword is true, and the message it writes into tmpError becomes
            // the pushed error text.
            if (UpdatePassword & (CheckPassword((int)USR.UGID, USR.Name, USR.Password, ref tmpError) != 0))
            {
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERROR_PASSWORD_NOT_UNIQUE, tmpError, app_exception.errSeverity.Critical));
                retVal = 1;
                return retVal;
            }

            DataTable dtTemp = new DataTable();
            // Checking first lets a missing UID be reported as ERR_USERNOIDEXIST before the UPDATE
            // is attempted.
            string strSql = " Select UID " + " FROM [User] " + " WHERE UID = @UID ";
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("@UID", UID.ToString());

            try
            {
                dbSystem.Exec(strSql, ref dtTemp, Params);
            }
            catch (app_exception ex)
            {
                PushError(ex);
                USR = null;
                dtTemp = null;
                retVal = 1;
                return retVal;
            }

            if (dtTemp.Rows.Count == 0)
            {
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERR_USERNOIDEXIST, "Cannot update user.  User ID does Not exist.", app_exception.errSeverity.Critical));
                dtTemp = null;
                retVal = 1;
                return retVal;
            }

            dtTemp = null;
            string PWD;
            try
            {
                dbSystem.BeginTrans();
            }
            catch (app_exception ex)
            {
                PushError(ex);
                retVal = 1;
                return retVal;
                
            }

            // With UpdatePassword set, the clear-text USR.Password is hashed before it is stored.
            // Otherwise USR.Password is written unchanged, so a caller that is not changing the
            // password must pass back the value already stored in the column.
            if (UpdatePassword == true)
            {
                if (USR.Password != null)
                {
                    // The hash is SHA-1 over the UTF-8 bytes of the password, written as two
                    // upper-case hex digits per byte. The 20 hash bytes give a 40-character
                    // string, and a byte of 0x0A contributes "0A". A null password skips hashing
                    // and stores null.
                    SHA1CryptoServiceProvider SHA = new SHA1CryptoServiceProvider();
                    string inputString = USR.Password;
                    UTF8Encoding encoder = new UTF8Encoding();
                    byte[] bytClearString;
                    bytClearString = encoder.GetBytes(inputString);
                    byte[] bytHash = SHA.ComputeHash(bytClearString);
                    int PWDidx;
                    string strHex;
                    strHex = "";
                    string strHashValue;
                    strHashValue = "";
                    int loopTo = bytHash.Length - 1;
                    for (PWDidx = 0; PWDidx <= loopTo; PWDidx++)
                    {
                        strHex = bytHash[PWDidx].ToString("X2");
                        strHashValue = strHashValue + strHex;
                    }
                    PWD = strHashValue;
                }
                else
                {
                    PWD = null;
                }
            }
            else
            {
                PWD = USR.Password;
            }

            // Every column except UID is rewritten, including Password, so PWD decides whether the
            // stored password changes.
            strSql = " UPDATE [User] " + " Set UGID = @UGID, " + " Name = @Name, " + " Password = @Password, " + " LastFID = @LastFID, " + " RefreshRate = @RefreshRate, " + " RowsPerPage = @RowsPerPage, " + " URLSense = @URLSense, " + " DefaultFont = @DefaultFont, " + " DefaultSize = @DefaultSize " + " WHERE UID = @UID ";

            // The dictionary from the existence check is cleared and refilled, and @UID is added
            // last for the WHERE clause. Booleans and numbers go in as their ToString text; for
            // example, URLSense true becomes "True".
            Params.Clear();
            Params.Add("@UGID", USR.UGID.ToString());
            Params.Add("@Name", USR.Name);
            Params.Add("@Password", PWD);
            Params.Add("@LastFID", USR.LastFID);
            Params.Add("@RefreshRate", USR.RefreshRate.ToString());
            Params.Add("@RowsPerPage", USR.RowsPerPage.ToString());
            Params.Add("@URLSense", USR.URLSense.ToString());
            Params.Add("@DefaultFont", USR.DefaultFont);
            Params.Add("@DefaultSize", USR.DefaultSize);
            Params.Add("@UID", UID.ToString());

            try
            {
                // A failure here rolls back, falling back to Reset if the rollback throws, and
                // every branch returns 1.
                dbSystem.Exec(strSql, Params);
            }
            catch (app_exception ex)
            {
                PushError(ex);
                try
                {
                    dbSystem.RollbackTrans();
                }
                catch (app_exception exRollback)
                {
                    PushError(exRollback);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception exReset)
                    {
                        PushError(exReset);
                        retVal = 1;
                        return retVal;
                    }

                    retVal = 1;
                    return retVal;
                }

                retVal = 1;
                return retVal;
            }

            try
            {
                // A failed commit takes the same rollback-then-Reset path, and 1 is returned
                // whichever step fails.
                dbSystem.CommitTrans();
            }
            catch (app_exception ex)
            {
                PushError(ex);
                try
                {
                    dbSystem.RollbackTrans();
                }
                catch (app_exception exRollback)
                {
                    PushError(exRollback);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception exReset)
                    {
                        PushError(exReset);
                        retVal = 1;
                        return retVal;
                    }

                    retVal = 1;
                    return retVal;
                }

                retVal = 1;
                return retVal;
            }

            retVal = 0;

            return retVal;

        }

        public uint UpdateHighlight(uint UID, ref highlight HHLT)
        {

            // Replaces the stored state of highlight HHLT.HID owned by UID. In one transaction it
            // deletes all of that highlight's items, rewrites its PublicShared flag, and inserts
            // HHLT.items again with fresh item numbers. The highlight must already exist for this
            // UID; its ID comes from HHLT and is never assigned here.
            uint retVal;
            if (!bInitialized)
            {
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERR_CORENOTINIT, "Application core Not yet initialized.", app_exception.errSeverity.Critical));
                retVal = 1;
                return retVal;
            }

            if (HHLT == null)
            {
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERR_HIGHNOVALUE, "Cannot update highlight.  Invalid highlight Error.", app_exception.errSeverity.Critical));
                retVal = 1;
                return retVal;
            }

            uint HID = HHLT.HID;
            DataTable dtTemp = new DataTable();
            // Filtering on both UID and HID means a highlight ID that belongs to another user is
            // treated as missing.
            string strSql = "Select HID " + " FROM Highlight " + " WHERE UID = @UID And HID = @HID ";
            var Params = new Dictionary<string, string>();
            Params.Add("@UID", UID.ToString());
            Params.Add("@HID", HID.ToString());
            try
            {
                dbSystem.Exec(strSql, ref dtTemp, Params);
            }
            catch (app_exception ex)
            {
                PushError(ex);
                HHLT = null;
                dtTemp = null;
                retVal = 1;
                return retVal;
            }

            if (dtTemp.Rows.Count == 0)
            {
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERR_HIGHNOIDEXIST, "Cannot update highlight.  Highlight ID does Not exist.", app_exception.errSeverity.Critical));
                dtTemp = null;
                retVal = 1;
                return retVal;
            }

            dtTemp = null;

            try
            {
                dbSystem.BeginTrans();
            }
            catch (app_exception ex)
            {
                PushError(ex);
                retVal = 1;
                return retVal;
            }

            // Delete highlight items
            strSql = "DELETE FROM HighlightItem WHERE UID = @UID And HID = @HID ";
            try
            {
                // Params still holds @UID and @HID from the existence query, which is exactly what
                // this DELETE needs, so it is reused without clearing.
                dbSystem.Exec(strSql, Params);
            }
            catch (app_exception ex)
            {
                PushError(ex);
                try
                {
                    dbSystem.RollbackTrans();
                }
                catch (app_exception exRollback)
                {
                    PushError(exRollback);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception exReset)
                    {
                        PushError(exReset);
                        retVal = 1;
                        return retVal;
                    }

                    retVal = 1;
                    return retVal;
                }

                retVal = 1;
                return retVal;
            }

            // Update highlight
            strSql = " UPDATE Highlight " + " Set PublicShared = @PublicShared " + " WHERE UID = @UID And HID = @HID ";
            // Only PublicShared changes on the Highlight row itself. UID and HID are added again
            // because the dictionary is rebuilt from scratch.
            Params.Clear();
            Params.Add("@PublicShared", HHLT.PublicShared.ToString());
            Params.Add("@UID", UID.ToString());
            Params.Add("@HID", HID.ToString());

            try
            {
                dbSystem.Exec(strSql, Params);
            }
            catch (app_exception ex)
            {
                PushError(ex);
                try
                {
                    dbSystem.RollbackTrans();
                }
                catch (app_exception exRollback)
                {
                    PushError(exRollback);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception exReset)
                    {
                        PushError(exReset);
                        retVal = 1;
                        return retVal;
                    }

                    retVal = 1;
                    return retVal;
                }

                retVal = 1;
                return retVal;
            }

            // Insert updated highlight items
            if (HHLT.items is null)
            {
                // A null items array only raises a warning. The old items are already deleted in
                // this transaction, so after the commit the highlight has no items and the method
                // still returns 0. An empty array gives the same result with no warning, since the
                // loop runs zero times and 0 equals 0.
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERROR_HIGHEMPTYUPDATE, "Updated highlight contains no items.", app_exception.errSeverity.Warning));
            }
            else
            {
                uint TotalItems = (uint)HHLT.items.Length;
                uint ProcessedItems = 0;
                foreach (highlight_item HLTI in HHLT.items)
                {
                    strSql = "INSERT INTO HighlightItem (UID, HID, HIID, ETID, EFID, StringMatch, RegEx, IgnoreCase, fxFont, fxSize, fxBold, fxItalic, fxUnderline, fxForecolor, fxBackcolor, WholeRow, Enabled)" + " VALUES (@UID, @HID, @HIID, @ETID, @EFID, @StringMatch, @RegEx, @IgnoreCase, @fxFont, @fxSize, @fxBold, @fxItalic, @fxUnderline, @fxForecolor, @fxBackcolor, @WholeRow, @Enabled)";
                    Params.Clear();
                    Params.Add("@UID", UID.ToString());
                    Params.Add("@HID", HID.ToString());
                    // HIID is the 1-based position in HHLT.items, so items are renumbered on every
                    // update: three items get HIID 1, 2 and 3 whatever numbers they had before.
                    // The 1L literal widens the sum to long before it is turned into text.
                    Params.Add("@HIID", Convert.ToString(ProcessedItems + 1L));
                    Params.Add("@ETID", HLTI.ETID.ToString());
                    Params.Add("@EFID", HLTI.EFID.ToString());
                    Params.Add("@StringMatch", HLTI.StringMatch);
                    Params.Add("@RegEx", HLTI.RegEx.ToString());
                    Params.Add("@IgnoreCase", HLTI.IgnoreCase.ToString());
                    Params.Add("@fxFont", HLTI.fxFont);
                    Params.Add("@fxSize", HLTI.fxSize);
                    Params.Add("@fxBold", HLTI.fxBold.ToString());
                    Params.Add("@fxItalic", HLTI.fxItalic.ToString());
                    Params.Add("@fxUnderline", HLTI.fxUnderline.ToString());
                    Params.Add("@fxForecolor", HLTI.fxForeColor);
                    Params.Add("@fxBackcolor", HLTI.fxBackColor);
                    Params.Add("@WholeRow", HLTI.WholeRow.ToString());
                    Params.Add("@Enabled", HLTI.Enabled.ToString());

                    try
                    {
                        // Any insert failure rolls back the whole update, including the earlier
                        // DELETE and the PublicShared change, and returns 1.
                        dbSystem.Exec(strSql, Params);
                    }
                    catch (app_exception ex)
                    {
                        PushError(ex);
                        try
                        {
                            dbSystem.RollbackTrans();
                        }
                        catch (app_exception exRollback)
                        {
                            PushError(exRollback);
                            try
                            {
                                dbSystem.Reset();
                            }
                            catch (app_exception exReset)
                            {
                                PushError(exReset);
                                retVal = 1;
                                return retVal;
                            }

                            retVal = 1;
                            return retVal;
                        }


                        retVal = 1;
                        return retVal;
                    }

                    // Counted only after a successful insert.
                    ProcessedItems = (uint)(ProcessedItems + 1L);
                }

                if (ProcessedItems != TotalItems)
                {
                    PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERROR_HIGHINIT_FAILED, "Unable To update all Highlight Items.", app_exception.errSeverity.Critical));
                    retVal = 1;
                    return retVal;
                }
            }

            try
            {
                // A failed commit takes the same rollback-then-Reset route as the statements
                // above.
                dbSystem.CommitTrans();
            }
            catch (app_exception ex)
            {
                PushError(ex);
                try
                {
                    dbSystem.RollbackTrans();
                }
                catch (app_exception exRollback)
                {
                    PushError(exRollback);
                    try
                    {
                        dbSystem.Reset();
                    }
                    catch (app_exception exReset)
                    {
                        PushError(exReset);
                        retVal = 1;
                        return retVal;
                    }

                    retVal = 1;
                    return retVal;
                }

                retVal = 1;
                return retVal;
            }

            retVal = 0;

            return retVal;

        }


        // Function calls -------------------------------------------------------

        private uint CreateDefaultHighlight(uint UID, ref highlight HHLT)
        {
            // Writes HHLT as a new highlight for UID under the next free HID, and on success
            // stores that HID back into HHLT.HID for the caller. It has no initialization check
            // and opens no transaction of its own.
            uint retVal, NewHID;
            DataTable dtHighlights = new DataTable();
            // GROUP BY UID with HAVING UID = @UID yields one row holding this user's highest HID,
            // or no row at all when the user has no highlights.
            string strSql = " Select Max(HID) " + " FROM Highlight " + " GROUP BY UID " + " HAVING UID = @UID ";
            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("@UID", UID.ToString());

            try
            {
                dbSystem.Exec(strSql, ref dtHighlights, Params);
            }
            catch (app_exception ex)
            {
                PushError(ex);
                HHLT = null;
                dtHighlights = null;
                retVal = 1;
                return retVal;
            }

            // If no highlights in DB for user
            if (dtHighlights.Rows.Count == 0)
            {
                // A user's first highlight gets HID 1.
                NewHID = 1;
            }
            else
            {
                // Operators.AddObject adds 1 to the boxed database value under VisualBasic
                // late-bound rules, and the result is converted to uint; a current maximum of 4
                // gives NewHID 5.
                NewHID = Conversions.ToUInteger(Operators.AddObject(dtHighlights.Rows[0][0], 1));
            }

            dtHighlights = null;

            // Write highlight
            strSql = " INSERT INTO Highlight " + "(HID, UID, PublicShared) " + " VALUES " + "(@HID, @UID, @PublicShared)";
            Params.Clear();
            Params.Add("@HID", NewHID.ToString());
            Params.Add("@UID", UID.ToString());
            Params.Add("@PublicShared", HHLT.PublicShared.ToString());

            try
            {
                // The Highlight row is written before any items. If this insert throws, HHLT is
                // set to null through the ref parameter and no items are written.
                dbSystem.Exec(strSql, Params);
            }
            catch (app_exception ex)
            {
                PushError(ex);
                HHLT = null;
                dtHighlights = null;
                retVal = 1;
                return retVal;
            }

            // Write highlight items
            if (HHLT.items is null)
            {
                // A null items array leaves the new highlight with no items. Only a warning is
                // pushed; the method still assigns NewHID and returns 0.
                PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERROR_HIGHEMPTYDEFAULT, "New highlight contains no items.", app_exception.errSeverity.Warning));
            }
            else
            {
                uint TotalItems = (uint)HHLT.items.Length;
                uint ProcessedItems = 0;
                foreach (highlight_item HLTI in HHLT.items)
                {
                    strSql = " INSERT INTO HighlightItem (UID, HID, HIID, ETID, EFID, StringMatch, RegEx, IgnoreCase, fxFont, fxSize, fxBold, fxItalic, fxUnderline, fxForecolor, fxBackcolor, WholeRow, Enabled) " + " VALUES (@UID, @HID, @HIID, @ETID, @EFID, @StringMatch, @RegEx, @IgnoreCase, @fxFont, @fxSize, @fxBold, @fxItalic, @fxUnderline, @fxForecolor, @fxBackcolor, @WholeRow, @Enabled)";
                    Params.Clear();
                    Params.Add("@UID", UID.ToString());
                    Params.Add("@HID", NewHID.ToString());
                    // Items are numbered 1 to n in array order, the same scheme UpdateHighlight
                    // uses, so a highlight with two items gets HIID 1 and 2.
                    Params.Add("@HIID", Convert.ToString(ProcessedItems + 1L));
                    Params.Add("@ETID", HLTI.ETID.ToString());
                    Params.Add("@EFID", HLTI.EFID.ToString());
                    Params.Add("@StringMatch", HLTI.StringMatch);
                    Params.Add("@RegEx", HLTI.RegEx.ToString());
                    Params.Add("@IgnoreCase", HLTI.IgnoreCase.ToString());
                    Params.Add("@fxFont", HLTI.fxFont);
                    Params.Add("@fxSize", HLTI.fxSize);
                    Params.Add("@fxBold", HLTI.fxBold.ToString());
                    Params.Add("@fxItalic", HLTI.fxItalic.ToString());
                    Params.Add("@fxUnderline", HLTI.fxUnderline.ToString());
                    Params.Add("@fxForecolor", HLTI.fxForeColor);
                    Params.Add("@fxBackcolor", HLTI.fxBackColor);
                    Params.Add("@WholeRow", HLTI.WholeRow.ToString());
                    Params.Add("@Enabled", HLTI.Enabled.ToString());

                    try
                    {
                        dbSystem.Exec(strSql, Params);
                    }
                    catch (app_exception ex)
                    {
                        PushError(ex);
                        // The loop stops at the first failed insert. ProcessedItems then stays
                        // below TotalItems, so the check below reports ERROR_HIGHINIT_FAILED and
                        // returns 1 without setting HHLT.HID.
                        break;

                    }

                    ProcessedItems = (uint)(ProcessedItems + 1L);
                }

                if (ProcessedItems != TotalItems)
                {
                    PushError(new app_exception((uint)app_core_enum.ERR_CODES.ERROR_HIGHINIT_FAILED, "Unable To update all Highlight Items.", app_exception.errSeverity.Critical));
                    retVal = 1;
                    return retVal;
                }
            }

            // HHLT.HID is set only on full success, so the caller reads the new ID from the object
            // it passed in.
            HHLT.HID = NewHID;
            retVal = 0;

            return retVal;

        }

    }
}
