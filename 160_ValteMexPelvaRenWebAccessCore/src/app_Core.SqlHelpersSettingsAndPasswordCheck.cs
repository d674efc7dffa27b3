/*
 * Turns a saved filter into an SQL SELECT over an event table, reads and writes named web
 * settings, checks whether a user belongs to group 1, and tests a new password against a
 * length-and-character policy. Every public method first requires bInitialized. Each method
 * returns 0 on success, or pushes an app_exception through PushError and returns 1. Each query
 * result is read through SafeCast, which gives null for database nulls and converts the rest by a
 * type keyword. SQLiteDT, SQLiteEscLike and SQLText turn stored filter values into literals that
 * GetEventSQL splices into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.Text;
using System.Linq;
using ValteMex.PelvaRen.WebAccess.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;


namespace ValteMex.PelvaRen.WebAccess.Core
{
    public partial class app_Core
    {

        /// <summary>
        /// Builds the SELECT for filter FID of user UID in one of three ways. A filter flagged
        /// Custom uses its stored CustomSQL. A filter with no FilterItem rows selects every field
        /// of its DefaultETID event type. Otherwise a WHERE clause is built from the items in FIID
        /// order. Quick-filter terms come from GetQuickFilterTermsSQL keyed by DefaultETID. They
        /// are joined with WHERE in the first two cases and with AND in the third, where a WHERE
        /// already exists. EventName receives a label or the event table name.
        /// </summary>
        private uint GetEventSQL(uint UID, uint FID, ref string EventSQL, ref string EventName, filter_quick QuickFilterTerms)
        {
            // Never reassigned, so the final return reports success as 0.
            uint functionReturnValue = default(uint);
            // Shared row index for all three loops below.
            int R = 0;
            DataTable table = new DataTable();
            string SQL = " SELECT Custom, CustomSQL, DefaultETID " + " FROM Filter " + " WHERE UID = @UID AND FID = @FID ";
            // The same parameter dictionary serves the second query unchanged, then is cleared and
            // refilled with @ETID for later lookups.
            Dictionary<string, string> prm = new Dictionary<string, string> {
			{
				"@UID",
				Conversions.ToString(UID)
			},
			{
				"@FID",
				Conversions.ToString(FID)
			}
		};

            try
            {
                dbSystem.Exec(SQL, ref table, prm);
            }
            catch (app_exception E)
            {
                PushError(E);
                table = null;
                return 1;
            }

            // A filter with no row here cannot be built, so this is a critical error.
            if (table.Rows.Count == 0)
            {
                PushError(new app_exception(0x5, "Requested filter not found.", app_exception.errSeverity.Critical));
                table = null;
                return 1;
            }

            // Column 0 is Custom; a null cell becomes null from SafeCast, which
            // Conversions.ToBoolean reads as false, so the filter is handled as non-custom.
            if (Conversions.ToBoolean(SafeCast(table.Rows[0][0], table.Rows[0].IsNull(0), "boolean")))
            {
                // Custom
                EventName = (UID == 0 ? "PelvaRenEvent" : "Custom Event");
                EventSQL = Conversions.ToString(SafeCast(table.Rows[0][1], table.Rows[0].IsNull(1), "string"));
                // Column 2 is DefaultETID. SafeCast returns a boxed int that Convert.ToUInt32
                // turns back into the unsigned id the terms lookup expects.
                string TermsSQL = GetQuickFilterTermsSQL(System.Convert.ToUInt32(SafeCast(table.Rows[0][2], table.Rows[0].IsNull(2), "uint32")), QuickFilterTerms);
                if (!string.IsNullOrEmpty(TermsSQL))
                {
                    // We have an SQL AND clause to add after a WHERE
                    EventSQL += (" WHERE " + TermsSQL);
                }
                return 0;
            }

            // Collects the WHERE-based SELECT for the item-driven branch; the other branches leave
            // it empty.
            StringBuilder sqlFilterItems = new StringBuilder();
            DataTable cItem = new DataTable();
            // Items come back joined to their field and event type, so each row carries the table
            // name, the field's column name, operator codes, values, field data type and ETID.
            // ORDER BY FIID keeps the clause order stable.
            SQL = " SELECT EventType.SQLName, EventType.EventName, EventField.SQLName, FilterItem.ValuePredicate, FilterItem.ValueOperator, " + "        FilterItem.LogicalOperator, FilterItem.Value, FilterItem.ValueEx, EventField.EFDTID, FilterItem.ETID " + "   FROM FilterItem, EventField, EventType " + "  WHERE FilterItem.UID = @UID " + "    AND FilterItem.FID = @FID " + "    AND FilterItem.ETID = EventField.ETID " + "    AND FilterItem.EFID = EventField.EFID " + "    AND EventField.ETID = EventType.ETID " +
 "  ORDER BY FilterItem.FIID";
            try
            {
                dbSystem.Exec(SQL, ref cItem, prm);
            }
            catch (app_exception E)
            {
                PushError(E);
                cItem = null;
                return 1;
            }

            if (cItem.Rows.Count == 0)
            {
                // With no items, the filter falls back to listing every column of its default
                // event type, with no conditions of its own.
                uint archive_id = System.Convert.ToUInt32(SafeCast(table.Rows[0][2], table.Rows[0].IsNull(2), "uint32"));
                DataTable tblFilterA = new DataTable();
                SQL = " SELECT SQLName " + " FROM EventType " + " WHERE ETID = @ETID ";
                prm.Clear();
                prm.Add("@ETID", Conversions.ToString(archive_id));
                try
                {
                    dbSystem.Exec(SQL, ref tblFilterA, prm);
                }
                catch (app_exception E)
                {
                    PushError(E);
                    tblFilterA = null;
                    return 1;
                }

                string tableName = Conversions.ToString(SafeCast(tblFilterA.Rows[0][0], tblFilterA.Rows[0].IsNull(0), "string"));
                StringBuilder columns = new StringBuilder();
                DataTable tblFilterB = new DataTable();
                // The alias removes spaces from display names so they can be used as bracketed
                // column aliases, for example "Event Time" becomes Event_Time.
                SQL = " SELECT SQLName, Replace(FieldName, ' ', '_') as FieldName " + " FROM EventField " + " WHERE ETID = @ETID ";
                prm.Clear();
                prm.Add("@ETID", Conversions.ToString(archive_id));
                try
                {
                    dbSystem.Exec(SQL, ref tblFilterB, prm);
                }
                catch (app_exception E)
                {
                    PushError(E);
                    tblFilterB = null;
                    return 1;
                }

                // A field pair (EvtTime, Event_Time) followed by (Src, Source) yields "EvtTime AS
                // [Event_Time], Src AS [Source]". The comma goes in only once the builder already
                // holds a column.
                for (R = 0; R <= tblFilterB.Rows.Count - 1; R++)
                {
                    if (!string.IsNullOrEmpty(columns.ToString()))
                    {
                        columns.Append(", ");
                    }
                    columns.Append(Conversions.ToString(SafeCast(tblFilterB.Rows[R][0], tblFilterB.Rows[R].IsNull(0), "string")));
                    columns.Append(" AS [");
                    columns.Append(Conversions.ToString(SafeCast(tblFilterB.Rows[R][1], tblFilterB.Rows[R].IsNull(1), "string")));
                    columns.Append("]");
                }
                tblFilterB = null;

                // For example "SELECT EvtTime AS [Event_Time], Src AS [Source] FROM Log"; quick
                // terms may then add a WHERE.
                EventSQL = "SELECT " + columns.ToString() + " FROM " + tableName;
                EventName = tableName;

                string TermsSQL;
                TermsSQL = GetQuickFilterTermsSQL(System.Convert.ToUInt32(SafeCast(table.Rows[0][2], table.Rows[0].IsNull(2), "uint32")), QuickFilterTerms);
                if (!string.IsNullOrEmpty(TermsSQL))
                {
                    // We have an SQL AND clause to add after a WHERE
                    EventSQL += (" WHERE " + TermsSQL);
                }
            }
            else
            {
                filter_item.enumPredicate thepredicate;
                filter_item.enumOperator predicateop;
                filter_item.enumLogicalOperator logicop;
                event_field.enumFieldType fieldtype;

                // The table name and the ETID used for the column list both come from the first
                // item row, so the SELECT lists the columns of that item's event type.
                string tableName = Conversions.ToString(SafeCast(cItem.Rows[0][0], cItem.Rows[0].IsNull(0), "string"));
                StringBuilder columns = new StringBuilder();
                DataTable cColumn = new DataTable();
                // Same column-list query as the fallback branch, here keyed by the first item's
                // ETID (column 9).
                SQL = " SELECT SQLName, Replace(FieldName, ' ', '_') as FieldName " + " FROM EventField " + " WHERE ETID = @ETID ";
                prm.Clear();
                prm.Add("@ETID", Conversions.ToString(SafeCast(cItem.Rows[0][9], cItem.Rows[0].IsNull(9), "uint32")));
                try
                {
                    dbSystem.Exec(SQL, ref cColumn, prm);
                }
                catch (app_exception E)
                {
                    PushError(E);
                    table = null;
                    return 1;
                }

                for (R = 0; R <= cColumn.Rows.Count - 1; R++)
                {
                    if (!string.IsNullOrEmpty(columns.ToString()))
                    {
                        columns.Append(", ");
                    }
                    columns.Append(Conversions.ToString(SafeCast(cColumn.Rows[R][0], cColumn.Rows[R].IsNull(0), "string")));
                    columns.Append(" AS [");
                    columns.Append(Conversions.ToString(SafeCast(cColumn.Rows[R][1], cColumn.Rows[R].IsNull(1), "string")));
                    columns.Append("]");
                }
                cColumn = null;

                sqlFilterItems.Append("SELECT ");
                sqlFilterItems.Append(columns.ToString());
                sqlFilterItems.Append(" FROM ");
                sqlFilterItems.Append(tableName);
                // This parenthesis groups all item conditions. It is closed when EventSQL is
                // assigned, so the quick-filter AND applies to the whole group.
                sqlFilterItems.Append(" WHERE (");

                for (R = 0; R <= cItem.Rows.Count - 1; R++)
                {
                    // Column indexes: 8 field data type, 3 predicate, 4 comparison operator, 5
                    // logical operator, then 6 and 7 hold the value and the second BETWEEN value.
                    fieldtype = (event_field.enumFieldType)Conversions.ToInteger(SafeCast(cItem.Rows[R][8], cItem.Rows[R].IsNull(8), "uint32"));
                    thepredicate = (filter_item.enumPredicate)Conversions.ToInteger(SafeCast(cItem.Rows[R][3], cItem.Rows[R].IsNull(3), "uint32"));
                    predicateop = (filter_item.enumOperator)Conversions.ToInteger(SafeCast(cItem.Rows[R][4], cItem.Rows[R].IsNull(4), "uint32"));
                    logicop = (filter_item.enumLogicalOperator)Conversions.ToInteger(SafeCast(cItem.Rows[R][5], cItem.Rows[R].IsNull(5), "uint32"));

                    // Each item becomes its own parenthesised condition, optionally negated inside
                    // the parentheses.
                    sqlFilterItems.Append("(");
                    if (thepredicate == filter_item.enumPredicate.predIsNot)
                    {
                        sqlFilterItems.Append("NOT ");
                    }

                    sqlFilterItems.Append(Conversions.ToString(SafeCast(cItem.Rows[R][2], cItem.Rows[R].IsNull(2), "string")));

                    // An operator with no case here leaves just the column name in the condition.
                    // opNull needs no value, and opBetween uses both value columns.
                    switch (predicateop)
                    {
                        case filter_item.enumOperator.opBetween:
                            {
                                sqlFilterItems.Append(" BETWEEN ");
                                // Values are formatted by field type: integers pass through when
                                // numeric-looking, everything else is quoted.
                                sqlFilterItems.Append(SQLiteDT(Conversions.ToString(SafeCast(cItem.Rows[R][6], cItem.Rows[R].IsNull(6), "string")), fieldtype));
                                sqlFilterItems.Append(" AND ");
                                sqlFilterItems.Append(SQLiteDT(Conversions.ToString(SafeCast(cItem.Rows[R][7], cItem.Rows[R].IsNull(7), "string")), fieldtype));
                                break;
                            }

                        case filter_item.enumOperator.opEqualTo:
                            {
                                sqlFilterItems.Append(" = ");
                                sqlFilterItems.Append(SQLiteDT(Conversions.ToString(SafeCast(cItem.Rows[R][6], cItem.Rows[R].IsNull(6), "string")), fieldtype));
                                break;
                            }

                        case filter_item.enumOperator.opGreaterThan:
                            {
                                sqlFilterItems.Append(" > ");
                                sqlFilterItems.Append(SQLiteDT(Conversions.ToString(SafeCast(cItem.Rows[R][6], cItem.Rows[R].IsNull(6), "string")), fieldtype));
                                break;
                            }

                        case filter_item.enumOperator.opGreaterThanOrEqualTo:
                            {
                                sqlFilterItems.Append(" >= ");
                                sqlFilterItems.Append(SQLiteDT(Conversions.ToString(SafeCast(cItem.Rows[R][6], cItem.Rows[R].IsNull(6), "string")), fieldtype));
                                break;
                            }

                        case filter_item.enumOperator.opInTheList:
                            {
                                sqlFilterItems.Append(" IN(");
                                // An integer list such as "1, 2, 3" passes SQLiteDT unquoted,
                                // giving "IN(1, 2, 3) ".
                                sqlFilterItems.Append(SQLiteDT(Conversions.ToString(SafeCast(cItem.Rows[R][6], cItem.Rows[R].IsNull(6), "string")), fieldtype));
                                sqlFilterItems.Append(") ");
                                break;
                            }

                        case filter_item.enumOperator.opLessThan:
                            {
                                sqlFilterItems.Append(" < ");
                                sqlFilterItems.Append(SQLiteDT(Conversions.ToString(SafeCast(cItem.Rows[R][6], cItem.Rows[R].IsNull(6), "string")), fieldtype));
                                break;
                            }

                        case filter_item.enumOperator.opLessThanOrEqualTo:
                            {
                                sqlFilterItems.Append(" <= ");
                                sqlFilterItems.Append(SQLiteDT(Conversions.ToString(SafeCast(cItem.Rows[R][6], cItem.Rows[R].IsNull(6), "string")), fieldtype));
                                break;
                            }

                        case filter_item.enumOperator.opLike:
                            {
                                sqlFilterItems.Append(" LIKE ");
                                // The value is escaped and wrapped in % first, and only then
                                // quoted. The backslash escapes it adds match the ESCAPE clause on
                                // the next line.
                                sqlFilterItems.Append(SQLiteDT(SQLiteEscLike(Conversions.ToString(SafeCast(cItem.Rows[R][6], cItem.Rows[R].IsNull(6), "string"))), fieldtype));
                                sqlFilterItems.Append(" ESCAPE '\\' ");
                                break;
                            }

                        case filter_item.enumOperator.opNull:
                            {
                                sqlFilterItems.Append(" IS NULL ");
                                break;
                            }
                    }

                    sqlFilterItems.Append(") ");

                    // Each item's logical operator joins it to the following item. For example,
                    // field Sev with opGreaterThan, value 3, integer type and lgopAnd appends
                    // "(Sev > 3) AND ".
                    switch (logicop)
                    {
                        case filter_item.enumLogicalOperator.lgopAnd:
                            {
                                sqlFilterItems.Append("AND ");
                                break;
                            }

                        case filter_item.enumLogicalOperator.lgopOr:
                            {
                                sqlFilterItems.Append("OR ");
                                break;
                            }
                    }
                }

                string sql = sqlFilterItems.ToString();
                sqlFilterItems = null;
                EventName = tableName;
                // Adds the parenthesis that closes the group opened after WHERE.
                EventSQL = sql + ")";
                var filterTermsSQL = GetQuickFilterTermsSQL(Convert.ToUInt32(SafeCast(table.Rows[0][2], table.Rows[0].IsNull(2), "uint32")), QuickFilterTerms);
                if (!string.IsNullOrEmpty(filterTermsSQL))
                {
                    // The item branch already has a WHERE, so extra terms are joined with AND
                    // instead.
                    EventSQL += (" AND " + filterTermsSQL);
                }
            }           
            return functionReturnValue;
        }



        /// <summary>
        /// Does not search for SearchTerm. After the initialization check it only sets NewPageIndex
        /// to the page before CurrentPageIndex, for example 4 becomes 3.
        /// </summary>
        public uint FindPrevious(int CurrentPageIndex, string SearchTerm, ref int NewPageIndex)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1;
            }
            NewPageIndex = CurrentPageIndex - 1;
            return 0;
        }

        /// <summary>
        /// Overload taking the type keyword by reference; it forwards to the by-value version and
        /// leaves the argument unchanged.
        /// </summary>
        private object SafeCast(object item, bool item_null, ref string to_type) => SafeCast(item, item_null, to_type);

        /// <summary>
        /// Converts a DataRow cell by keyword. A null flag wins over every keyword. Each conversion
        /// tries Conversions first and then a direct cast, returning null if both fail, so callers
        /// see null rather than an exception. Unknown keywords return the item as it is.
        /// </summary>
        private object SafeCast(object item, bool item_null, string to_type)
        {
            if (item_null)
            {
                return null;
            }

            switch (to_type)
            {
                case "string":
                    {
                        try
                        {
                            return Conversions.ToString(item);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                return (string)item;
                            }
                            catch (InvalidCastException exINV)
                            {
                                return null;
                            }
                        }
                    }

                case "uint32":
                    {
                        try
                        {
                            // The "uint32" keyword yields a boxed int, not a uint. Callers convert
                            // again with Convert.ToUInt32 or Conversions.ToInteger.
                            return Conversions.ToInteger(item);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                return (int)item;
                            }
                            catch (InvalidCastException exINV)
                            {
                                return null;
                            }
                        }
                    }

                case "boolean":
                    {
                        try
                        {
                            return Conversions.ToBoolean(item);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                return (bool)item;
                            }
                            catch (InvalidCastException exINV)
                            {
                                return null;
                            }
                        }
                    }
                // Dates and times come back as formatted text, such as "2000-01-31" and
                // "13:05:00". A cell that is not a DateTime gives null.
                case "date":
                    {
                        try
                        {
                            var c = (DateTime)item;
                            return c.ToString("yyyy-MM-dd");
                        }
                        catch (Exception ex)
                        {
                            return null;
                        }
                    }
                case "time":
                    {
                        try
                        {
                            var d = (DateTime)item;
                            return d.ToString("HH:mm:ss");
                        }
                        catch (Exception ex)
                        {
                            return null;
                        }
                    }
                default:
                    {
                        return item;
                    }
            }
        }

        /// <summary>
        /// Formats a filter value as an SQL literal for a field type. For dbInteger, text made only
        /// of digits, whitespace, commas, dots and signs is inserted unquoted, such as "-5" or "1,
        /// 2". Anything else of that type, and every other type, is quoted by SQLText. A null
        /// integer value returns null, and StringBuilder.Append then adds nothing.
        /// </summary>
        private string SQLiteDT(string s, event_field.enumFieldType t)
        {
            switch (t)
            {
                case event_field.enumFieldType.dbInteger:
                    {
                        if (s == null || System.Text.RegularExpressions.Regex.IsMatch(s, "^[0-9\\s,.+-]*$"))
                        {
                            return s;
                        }
                        return SQLText(s);
                    }

                default:
                    {
                        return SQLText(s);
                    }
            }
        }
        /// <summary>
        /// Prepares a contains-match pattern. Backslashes are doubled before percent signs are
        /// escaped, so the added escapes are not doubled again. For example "50%" becomes "%50\%%".
        /// </summary>
        private string SQLiteEscLike(string s)
        {
            string stokenstring = s.Replace("\\", "\\\\");
            stokenstring = stokenstring.Replace("%", "\\%");
            return "%" + stokenstring + "%";
        }

        //Convert Text to SQL Escaped Text suitable for including in an SQL line
        private string SQLText(string sText)
        {
            // A null value becomes an empty string literal, so the SQL stays well-formed.
            if (sText is null)
            {
                return "''";
            }
            else
            {
                // Doubling embedded quotes keeps the value inside one literal, for example O'Brien
                // becomes 'O''Brien'.
                return "'" + sText.Replace("'", "''") + "'";
            }
        }

        /// <summary>
        /// Looks up a setting by its exact Name. A missing row is not an error: the default is
        /// returned with status 0. On a query failure the default is also assigned, but the status
        /// is 1.
        /// </summary>
        public uint ReadSetting(string WebSettingName, ref string WebSettingValue, string DefaultValue)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1;
            }
            DataTable settingInfo = new DataTable();
            string SQL = " SELECT [Value] " + "  FROM [WebSettings]" + " WHERE [Name] = @Name ";
            Dictionary<string, string> prm = new Dictionary<string, string> { { "@Name", WebSettingName } };
            try
            {
                dbSystem.Exec(SQL, ref settingInfo, prm);
            }
            catch (app_exception E)
            {
                PushError(E);
                WebSettingValue = DefaultValue;
                settingInfo = null;
                return 1;
            }
            if (settingInfo.Rows.Count == 0)
            {
                WebSettingValue = DefaultValue;
                settingInfo = null;
                return 0;
            }

            WebSettingValue = Conversions.ToString(SafeCast(settingInfo.Rows[0][0], settingInfo.Rows[0].IsNull(0), "string"));
            settingInfo = null;
            return 0;
        }

        /// <summary>
        /// Inserts the setting when no row has exactly this Name, and otherwise updates it. The
        /// lookup uses an exact name, but the UPDATE matches names after removing underscores,
        /// upper-casing and trimming. So writing "Page_Size" also updates a row named "PAGESIZE".
        /// </summary>
        public uint WriteSetting(string WebSettingName, string WebSettingValue)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1;
            }

            DataTable setting = new DataTable();
            string SQL = " SELECT [Value] " + "  FROM [WebSettings]" + " WHERE [Name] = @Name ";
            Dictionary<string, string> prm = new Dictionary<string, string> { { "@Name", WebSettingName } };
            try
            {
                dbSystem.Exec(SQL, ref setting, prm);
            }
            catch (app_exception E)
            {
                PushError(E);
                setting = null;
                return 1;
            }
            if (setting.Rows.Count == 0)
            {
                // The insert uses the name exactly as passed, without the normalization the UPDATE
                // applies.
                SQL = " INSERT INTO [WebSettings] ([Name], [Value]) " +
                    " VALUES (@WebSettingName, @WebSettingValue)";
                prm.Clear();
                prm.Add("@WebSettingName", WebSettingName);
                prm.Add("@WebSettingValue", WebSettingValue);
                try
                {
                    dbSystem.Exec(SQL, prm);
                }
                catch (app_exception E)
                {
                    PushError(E);
                    setting = null;
                    return 1;
                }
            }

            else
            {
                SQL = "UPDATE [WebSettings] " +
                       " SET [Value] = @WebSettingValue " +
                       " WHERE TRIM(UPPER(REPLACE([Name],'_','')))=TRIM(UPPER(REPLACE(@WebSettingName,'_',''))) ";

                prm.Clear();
                prm.Add("@WebSettingValue", WebSettingValue);
                prm.Add("@WebSettingName", WebSettingName);
                try
                {
                    dbSystem.Exec(SQL, prm);
                }
                catch (app_exception E)
                {
                    PushError(E);
                    setting = null;
                    return 1;
                }
            }
            setting = null;
            return 0;
        }

        /// <summary>
        /// IsAdmin becomes IS_ADMIN when a row exists for this UID with UGID 1, and 0 when none
        /// does. Both outcomes return 0; only a query failure returns 1, with IsAdmin set to 0.
        /// </summary>
        public uint IsAdminUsers(uint UID, ref uint IsAdmin)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1;
            }
            DataTable table = new DataTable();
            string SQL = " SELECT [UID] " + "   FROM [User]" + "  WHERE [UID] = @UID AND [UGID]=1";
            Dictionary<string, string> prm = new Dictionary<string, string> { { "@UID", Conversions.ToString(UID) } };

            try
            {
                dbSystem.Exec(SQL, ref table, prm);
            }
            catch (app_exception E)
            {
                PushError(E);
                IsAdmin = 0;
                table = null;
                return 1;
            }

            if (table.Rows.Count == 0)
            {
                IsAdmin = 0;
                table = null;
                return 0;
            }
            else
            {
                IsAdmin = IS_ADMIN;
                table = null;
            }
            return 0;
        }
                       
        /// <summary>
        /// Applies the password policy. Group 1 needs at least 15 characters and every other group
        /// at least 8. The password must differ from the user name, compared ordinally and so
        /// case-sensitively, and must contain an ASCII upper-case letter, a lower-case letter, a
        /// digit and any other character. For example "Summer2024!" (11 characters) passes for
        /// group 2 but fails for group 1.
        /// </summary>
        private uint CheckPassword(int UserGroupID, string UserName, string Password, ref string ErrorDesc)
        {
            System.Text.RegularExpressions.Regex contain_uppercase_letter = new System.Text.RegularExpressions.Regex("[A-Z]");
            System.Text.RegularExpressions.Regex contain_lowercase_letter = new System.Text.RegularExpressions.Regex("[a-z]");
            System.Text.RegularExpressions.Regex contain_number = new System.Text.RegularExpressions.Regex("[0-9]");
            // Any character outside ASCII letters and digits counts as special, including spaces
            // and non-ASCII letters.
            System.Text.RegularExpressions.Regex contain_special_symbol = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9]");
            // The non-short-circuit | and & operators evaluate every test, and failing any one of
            // them fails the whole check.
            if ((UserGroupID == 1 & Strings.Len(Password) < 15) |
                (UserGroupID != 1 & Password.Length < 8) |
                string.CompareOrdinal(UserName, Password) == 0 |
                contain_uppercase_letter.Matches(Password).Count < 1 |
                contain_lowercase_letter.Matches(Password).Count < 1 |
                contain_number.Matches(Password).Count < 1 |
                contain_special_symbol.Matches(Password).Count < 1
                )
            {
                // The message always lists every rule, not just the failed ones. Its <p>
                // separators are meant for display as HTML.
                ErrorDesc = "Password policy requirements:<p>1. Password should not be the same as user name;" +
                            "<p>2. Password should contain at least one upper case character;" +
                            "<p>3. Password should contain at least one lower case character;" +
                            "<p>4. Password should contain at least one number;" +
                            "<p>5. Password should contain at least one special symbol";
                // The length rule in the message follows the same group test as the check above.
                if (UserGroupID == 1)
                {
                    ErrorDesc += ";<p>6. Password for Administrator account should be not less than 15 characters.";
                }
                else
                {
                    ErrorDesc += ";<p>6. Password for Standard User account should be not less than 8 characters.";
                }
                return PWD_CHECK_NOT_PASSED;

            }
            return 0;
        }

        /// <summary>
        /// Severity codes local to app_Core; this file's own errors use app_exception.errSeverity
        /// instead.
        /// </summary>
        public enum errSeverity : int
        {
            Informational = 1,
            Debug = 2,
            Warning = 16,
            Critical = 28,
        }

    }
}
