/*
 * Serves event-field lookup lists, paged event reads, filter SQL building and checking, and user
 * creation and listing on app_Core. Each public method first checks bInitialized. Failures are
 * reported by pushing an app_exception through PushError and returning 1, with 0 meaning success,
 * so callers read errors from that stack rather than from thrown exceptions. Table names, column
 * SQL names, data types and enum flags come from the EventType, EventField and EventFieldEnum
 * tables through dbSystem, while event rows are read through dbEvent. AddUser runs its insert and
 * default highlight creation inside one dbSystem transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;
using Microsoft.VisualBasic.CompilerServices;
using ValteMex.PelvaRen.WebAccess.Data;

namespace ValteMex.PelvaRen.WebAccess.Core
{
    public partial class app_Core
    {
        #region **Public Methods**

        // Get the lookup data for an EventField.  This could the value and text of
        // an enumeration, a set of assigned colour, or all the distinct values of
        // of a field
        public UInt32 GetEventFieldLookupData(uint ETID, uint EFID, uint offset, uint n, ref DataTable DTBL, ref UInt32 RecordCount)
        {
            // Guard repeated by each public method here: the method stops before any database
            // call, pushes a critical error and returns 1, leaving DTBL and RecordCount as they
            // were passed in.
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1;
            }

            DataTable dataTable = new DataTable();
            // Reads the field's metadata by position below: 0 is the display name, 1 is the enum
            // flag, 2 is the column's SQL name and 3 is its data type id. Spaces in FieldName
            // become underscores because the name is used as both the output table name and a
            // column name.
            string sql = " SELECT Replace(FieldName, ' ', '_') as FieldName, EFEnum, SQLName, EFDTID " +
                "  FROM EventField " +
                " WHERE ETID = @ETID " +
                "AND EFID = @EFID ";
            // Both ids are passed as strings keyed by placeholder, which is the dictionary form
            // dbSystem.Exec takes; the dictionary is cleared and reused for the next lookup.
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                {"@ETID", ETID.ToString()},
                {"@EFID", EFID.ToString()}
            };

            try
            {
                dbSystem.Exec(sql, ref dataTable, parameters);
            }
            catch (app_exception ex)
            {
                // Before the exception is pushed, the failing SQL text is attached to it. If an
                // inner description already exists, the text is appended to it; otherwise it
                // becomes the first description and the flag is raised. This lets the error stack
                // show which statement failed.
                app_exception appException = ex;
                if (appException.InnerErrorFlag)
                    appException.InnerErrorDescription += " [SQL: " + sql + "]";
                else
                {
                    appException.InnerErrorFlag = true;
                    appException.InnerErrorDescription = "[SQL: " + sql + "]";
                }

                PushError(appException);
                // On failure DTBL is null, so callers must check the return code before using it.
                DTBL = null;
                dataTable = null;
                return 1;
            }

            DataTable eventDT = new DataTable();
            // The event type's SQLName is the physical table holding its events; only the
            // non-enumerated branch below uses it, to build its SELECT.
            sql = " SELECT SQLName " +
                " FROM EventType " +
                " WHERE ETID = @ETID ";

            parameters.Clear();
            parameters.Add("@ETID", ETID.ToString());

            try
            {
                dbSystem.Exec(sql, ref eventDT, parameters);
            }
            catch (app_exception ex)
            {
                app_exception appException = ex;
                if (appException.InnerErrorFlag)
                    appException.InnerErrorDescription += " [SQL: " + sql + "]";
                else
                {
                    appException.InnerErrorFlag = true;
                    appException.InnerErrorDescription = "[SQL: " + sql + "]";
                }

                PushError(appException);
                DTBL = null;
                eventDT = null;
                return 1;
            }

            // An unknown field id ends the call with warning 41, a null DTBL and return 1, before
            // any row is read by index.
            if (dataTable.Rows.Count == 0)
            {
                app_exception appException = new app_exception(41, "No events match the filter criteria.", app_exception.errSeverity.Warning);
                DTBL = null;
                dataTable = null;

                PushError(appException);
                return 1;
            }

            string typeName = "string";
            string fieldName = Conversions.ToString(SafeCast(dataTable.Rows[0][0], dataTable.Rows[0].IsNull(0), ref typeName));
            typeName = "string";
            string fieldSQLName = Conversions.ToString(SafeCast(dataTable.Rows[0][2], dataTable.Rows[0].IsNull(2), ref typeName));
            typeName = "string";
            string eventSQLName = Conversions.ToString(SafeCast(eventDT.Rows[0][0], eventDT.Rows[0].IsNull(0), ref typeName));
            typeName = "boolean";
            bool enumerated = Conversions.ToBoolean(SafeCast(dataTable.Rows[0][1], dataTable.Rows[0].IsNull(1), ref typeName));
            typeName = "uint32";
            Conversions.ToUInteger(SafeCast(dataTable.Rows[0][3], dataTable.Rows[0].IsNull(3), ref typeName));

            // The result always has two string columns: "Value" for the stored value and one
            // titled with the field name for the text shown. For example, a field named "Host
            // Name" gives a table and a column both called Host_Name.
            DataTable outputTable = new DataTable(fieldName);
            outputTable.Columns.Add("Value", Type.GetType("System.String"));
            outputTable.Columns.Add(fieldName, Type.GetType("System.String"));

            // r counts reader positions, including skipped rows, so after the loops it holds the
            // position reached rather than the number of rows returned.
            uint r = 0; //record counter
            if (enumerated)
            {
                // find the enum list for the field 
                try
                {
                    // For enumerated fields the list comes from EventFieldEnum: each row pairs a
                    // stored value with its display text, and these fill the two output columns in
                    // that order.
                    sql = " SELECT EnumValue, EnumText " +
                        " FROM EventFieldEnum " +
                        " WHERE ETID = @ETID " +
                        "AND EFID = @EFID ";

                    // This query bypasses dbSystem.Exec and reads rows one at a time from a data
                    // reader on dbSystem.m_db, so the offset can be skipped and the page counted.
                    SQLiteCommand cmd = new SQLiteCommand(sql, dbSystem.m_db);
                    cmd.Parameters.AddWithValue("@ETID", ETID);
                    cmd.Parameters.AddWithValue("@EFID", EFID);

                    SQLiteDataReader dr = cmd.ExecuteReader();
                    bool dataReady;

                    // skip the offset lines
                    if (offset > 0)
                    {
                        // Reads and discards rows until offset rows are consumed or the reader
                        // runs out; r also counts the final read that found nothing. Example:
                        // offset 10 over 50 enum rows leaves r at 10 with the next read returning
                        // row 11.
                        do
                        {
                            dataReady = dr.Read();
                            r++;
                        } while (dataReady && r != offset);
                    }

                    object[] valuesArray = new object[1];
                    // If nothing remains after skipping, a single placeholder row is returned with
                    // text only in the Value column. This still counts as success (0), with
                    // RecordCount set to r + 1.
                    if (!dr.Read())
                    {
                        valuesArray[0] = "No events found.";
                        outputTable.Rows.Add(valuesArray);

                        DTBL = outputTable;
                        RecordCount = r + 1;
                        return 0;
                    }

                    // Counts the first row of the page, which the check above has already read.
                    r++;

                    // The array length equals the reader's field count, which is two here and
                    // matches both output columns. Rows.Add copies the values into a new row, so
                    // the same array is refilled for every row.
                    valuesArray = new object[dr.FieldCount - 1 + 1];
                    {
                        dr.GetValues(valuesArray);
                        outputTable.Rows.Add(valuesArray);
                    }

                    // Reading continues until r reaches offset + n. Example: offset 10 and n 5
                    // give r 11 after the first row, then rows up to r 15 are added, so five rows
                    // are returned and RecordCount is 15. With n 0 the first row is still
                    // returned. Because & does not short-circuit, dr.Read() still runs once the
                    // limit is hit; the row it lands on is not added.
                    while ((r < (offset + n)) & dr.Read())
                    {
                        r++;
                        {
                            dr.GetValues(valuesArray);
                            outputTable.Rows.Add(valuesArray);
                        }
                    }
                    RecordCount = r;
                }
                catch (app_exception ex)
                {
                    app_exception appException = ex;
                    if (appException.InnerErrorFlag)
                        appException.InnerErrorDescription += " [SQL: " + sql + "]";
                    else
                    {
                        appException.InnerErrorFlag = true;
                        appException.InnerErrorDescription = "[SQL: " + sql + "]";
                    }

                    PushError(appException);
                    DTBL = null;
                    dataTable = null;
                    return 1;
                }

                // On success the caller receives the freshly built two-column table.
                DTBL = outputTable;
                dataTable = null;
                return 0;
            }
            else
            {
                try
                {
                    // Plain fields take their list from the event table itself: the field's column
                    // is selected from the event type's table. The names come straight from
                    // EventField and EventType, and the page is fetched through
                    // dbEvent.GetEventsEx with the same offset and n.
                    sql = "SELECT " + fieldSQLName + " FROM " + eventSQLName;

                    // DTBL is given an empty table for GetEventsEx to fill. RecordCount is
                    // whatever GetEventsEx reports, not a count made here.
                    DTBL = GetEmptyDataTable();
                    // Both sides of | are evaluated. A non-zero code and an empty page each give
                    // warning 73 and return 1, and here DTBL is set to an empty table rather than
                    // null, unlike the other failure paths in this method.
                    if ((dbEvent.GetEventsEx(eventSQLName, sql, offset, n, ref DTBL, ref RecordCount) != 0) | (DTBL.Rows.Count < 1))
                    {
                        PushError(new app_exception(73, "No events found.", app_exception.errSeverity.Warning));
                        outputTable = null;

                        DTBL = GetEmptyDataTable();
                        return 1;
                    }

                    // Only the first column of each fetched row is used. It is copied into both
                    // Value and the display column, because plain values have no separate text.
                    // With the single selected column, the array length Columns.Count + 1 is two.
                    object[] valuesArray = new object[DTBL.Columns.Count + 1];
                    {
                        foreach (DataRow row in DTBL.Rows)
                        {
                            valuesArray[0] = row[0];
                            valuesArray[1] = row[0];
                            outputTable.Rows.Add(valuesArray);
                        }
                    }
                }
                catch (app_exception ex)
                {
                    app_exception appException = ex;
                    if (appException.InnerErrorFlag)
                        appException.InnerErrorDescription += " [SQL: " + sql + "]";
                    else
                    {
                        appException.InnerErrorFlag = true;
                        appException.InnerErrorDescription = "[SQL: " + sql + "]";
                    }

                    PushError(appException);
                    DTBL = null;
                    dataTable = null;
                    return 1;
                }

                // DTBL is switched from the GetEventsEx table to the two-column output built from
                // it.
                DTBL = outputTable;
                dataTable = null;
                return 0;
            }
        }

        // Get the events
        public UInt32 GetEvents(uint UID, uint FID, uint offset, uint n, ref DataTable DTBL, ref UInt32 RecordCount, filter_quick quickFilterTerms)
        {
            if (!bInitialized) 
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1;
            }

            string sql = null;
            string tbl = null;

            // GetEventSQL produces both the query text and the table name from the user, the
            // stored filter FID and the quick-filter terms. If it fails, the caller gets an empty
            // table, not null, and 1.
            if (GetEventSQL(UID, FID, ref sql, ref tbl, quickFilterTerms) != 0)
            {
                DTBL = GetEmptyDataTable();
                return 1;
            }

            // Paging and RecordCount come entirely from dbEvent.GetEventsEx, and its return code
            // is passed back unchanged.
            return dbEvent.GetEventsEx(tbl, sql, offset, n, ref DTBL, ref RecordCount);
        }

        /// <summary>
        /// Builds the SQL a filter would run and has dbEvent.TestFilter check it. On success
        /// sResult gets the SQL and the method returns 0. If a metadata lookup fails, sResult gets
        /// a short message; if the test fails, sResult keeps its old value and warning 80 is
        /// pushed.
        /// </summary>
        public UInt32 TestFilter(uint UID, filter FLT, ref string sResult)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1;
            }

            uint iFID = FLT.FID;

            System.Text.StringBuilder sSQL = new System.Text.StringBuilder();
            // For custom filters the stored CustomSQL is used exactly as given, with no table or
            // field lookups.
            if (FLT.Custom)
            {
                // note the input for a custom filter is already validated so why bother with all the parameter and quoting stuff
                    string sTableName = "Custom Event";

                sSQL.Append(FLT.CustomSQL);
            }
            else
            {
                // NOTE it is important that the fields appear in the same order they did in the initial view
                // as this affects Show Changes

                string sTableName;
                // One parameter dictionary is shared by every lookup below and cleared before each
                // use.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                string sql;
                string typeName;
                // Without items, the filter selects every field of the default event type under
                // its readable name, with no WHERE clause.
                if (FLT.items.Count == 0)
                {
                    // build to SELECT *
                    uint iDefaultETID = FLT.DefaultETID;

                    // get the table name
                    DataTable eventDT = new DataTable();

                    // Looks up the physical table name of the default event type; it becomes the
                    // FROM target.
                    sql = " SELECT SQLName " +
                        " FROM EventType " +
                        " WHERE ETID = @ETID ";

                    parameters.Clear();
                    parameters.Add("@ETID", iDefaultETID.ToString());

                    try
                    {
                        dbSystem.Exec(sql, ref eventDT, parameters);
                    }
                    catch ( app_exception ex)
                    {
                        PushError(ex);
                        sResult = "Could not obtain event type name.";
                        eventDT = null;

                        return 1;
                    }

                    typeName = "string";
                    sTableName = Conversions.ToString(SafeCast(eventDT.Rows[0][0], eventDT.Rows[0].IsNull(0), ref typeName));

                    // retrive all the fields for the event delimited by ',' and aliased to "Field Name"
                    System.Text.StringBuilder fields = new System.Text.StringBuilder();

                    eventDT = new DataTable();

                    // Each EventField row yields a column SQL name and an underscored display
                    // name. Columns appear in whatever order this query returns them, and that
                    // order becomes the order of the SELECT list.
                    sql = " SELECT SQLName, Replace(FieldName, ' ', '_') as FieldName " +
                        " FROM EventField " +
                        " WHERE ETID = " + iDefaultETID.ToString();

                    parameters.Clear();
                    parameters.Add("@ETID", iDefaultETID.ToString());

                    try
                    {
                        dbSystem.Exec(sql, ref eventDT, parameters);
                    }
                    catch ( app_exception ex)
                    {
                        PushError(ex);
                        eventDT = null;
                        sResult = "Could not obtain event field names.";

                        return 1;
                    }

                    int r;
                    int upperBound = eventDT.Rows.Count - 1;
                    // Operators.CompareString treats null as an empty string, so ", " goes before
                    // every piece except the first. Example: rows (Msg, Message_Text) and (Host,
                    // Host) build "Msg AS [Message_Text], Host AS [Host]".
                    for (r = 0; r <= upperBound; r++)
                    {
                        // add the Field Name
                        if (Operators.CompareString(fields.ToString(), null, false) != 0)
                            fields.Append(", ");

                        typeName = "string";
                        fields.Append(Conversions.ToString(SafeCast(eventDT.Rows[r][0], eventDT.Rows[r].IsNull(0), ref typeName)));
                        fields.Append(" AS [");
                        typeName = "string";
                        fields.Append(Conversions.ToString(SafeCast(eventDT.Rows[r][1], eventDT.Rows[r].IsNull(1), ref typeName)));
                        fields.Append("]");
                    }

                    eventDT = null;

                    // The finished form is "SELECT <aliased fields> FROM <table>", with no
                    // ordering or condition.
                    sSQL.Append("SELECT " + fields.ToString() + " FROM " + sTableName);
                }
                else
                {
                    // build the SELECT xxx (with the meaningfull names) FROM xxx WHERE xxx

                    uint iDefaultETID = FLT.DefaultETID;
                    
                    // get the table name
                    DataTable eventDT = new DataTable();

                    // With items, the same aliased SELECT list is built for the default event
                    // type, and then each item adds one bracketed condition to a WHERE clause.
                    sql = " SELECT SQLName " +
                        " FROM EventType " +
                        " WHERE ETID = @ETID ";

                    parameters.Clear();
                    parameters.Add("@ETID", iDefaultETID.ToString());

                    try
                    {
                        dbSystem.Exec(sql, ref eventDT, parameters);
                    }
                    catch (app_exception ex)
                    {
                        PushError(ex);
                        sResult = "Could not obtain event type name.";
                        eventDT = null;

                        return 1;
                    }

                    typeName = "string";
                    sTableName = Conversions.ToString(SafeCast(eventDT.Rows[0][0], eventDT.Rows[0].IsNull(0), ref typeName));

                    // retrive all the fields for the event delimited by ',' and aliased to "Field Name"
                    System.Text.StringBuilder fields = new System.Text.StringBuilder();

                    eventDT = new DataTable();

                    sql = " SELECT SQLName, Replace(FieldName, ' ', '_') as FieldName " +
                        " FROM EventField " +
                        " WHERE ETID = " + iDefaultETID.ToString();

                    parameters.Clear();
                    parameters.Add("@ETID", iDefaultETID.ToString());

                    try
                    {
                        dbSystem.Exec(sql, ref eventDT, parameters);
                    }
                    catch ( app_exception ex)
                    {
                        PushError(ex);
                        eventDT = null;
                        sResult = "Could not obtain event field names.";

                        return 1;
                    }

                    int r;
                    int upperBound = eventDT.Rows.Count - 1;
                    for (r = 0; r <= upperBound; r++)
                    {
                        // add the Field Name
                        if (Operators.CompareString(fields.ToString(), null, false) != 0)
                            fields.Append(", ");

                        typeName = "string";
                        fields.Append(Conversions.ToString(SafeCast(eventDT.Rows[r][0], eventDT.Rows[r].IsNull(0), ref typeName)));
                        fields.Append(" AS [");
                        typeName = "string";
                        fields.Append(Conversions.ToString(SafeCast(eventDT.Rows[r][1], eventDT.Rows[r].IsNull(1), ref typeName)));
                        fields.Append("]");
                    }

                    eventDT = null;

                    // The SELECT and FROM parts end with " WHERE ", so at least one item must
                    // append a condition for the text to be complete.
                    sSQL.Append("SELECT ");
                    sSQL.Append(fields.ToString());
                    sSQL.Append(" FROM ");
                    sSQL.Append(sTableName);
                    sSQL.Append(" WHERE ");

                    filter_item.enumPredicate predicate;
                    filter_item.enumOperator @operator;
                    filter_item.enumLogicalOperator logicalOperator;
                    event_field.enumFieldType fieldType;
                    // The same statement runs once per item with that item's own ETID and EFID.
                    // EFDTID decides how SQLiteDT formats the value, and SQLName gives the column
                    // to test.
                    sql =   " SELECT EFDTID, SQLName " +
                            " FROM EventField " +
                            " WHERE ETID = @ETID " +
                            "AND EFID = @EFID ";
                    
                    foreach (filter_item item in FLT.items)
                    {
                        // get the SQL name of the field and the EFDTID
                        DataTable fieldDT = new DataTable();
                        parameters.Clear();
                        parameters.Add("@ETID", item.ETID.ToString());
                        parameters.Add("@EFID", item.EFID.ToString());

                        try
                        {
                            dbSystem.Exec(sql, ref fieldDT, parameters);
                        }
                        catch ( app_exception ex)
                        {
                            PushError(ex);
                            fieldDT = null;
                            sResult = "Could not obtain event field names.";

                            return 1;
                        }

                        typeName = "uint32";
                        // The data type id is cast to enumFieldType and handed to SQLiteDT with
                        // every value this item writes.
                        fieldType = (event_field.enumFieldType)Conversions.ToInteger(SafeCast(fieldDT.Rows[0][0], fieldDT.Rows[0].IsNull(0), ref typeName));

                        predicate = item.ValuePredicate;
                        @operator = item.ValueOperator;
                        logicalOperator = item.LogicalOperator;
                       
                        // add the opening bracket for this field and the SQL name of the field
                        sSQL.Append("(");
                        // NOT is placed right after the opening bracket, so it negates the whole
                        // comparison, e.g. "(NOT Host = x) ", including IS NULL tests.
                        if (predicate == filter_item.enumPredicate.predIsNot)
                            sSQL.Append("NOT ");

                        typeName = "string";
                        sSQL.Append(Conversions.ToString(SafeCast(fieldDT.Rows[0][1], fieldDT.Rows[0].IsNull(1), ref typeName)));

                        // Each operator writes its own SQL. opBetween uses Value and ValueEx as
                        // the lower and upper bounds, opInTheList puts Value inside IN( ), and
                        // opNull uses no value at all. An operator with no case here writes
                        // nothing after the column name.
                        switch (@operator)
                        {
                            case filter_item.enumOperator.opBetween:
                            {
                                sSQL.Append(" BETWEEN ");
                                sSQL.Append(SQLiteDT(item.Value, fieldType));
                                sSQL.Append(" AND ");
                                sSQL.Append(SQLiteDT(item.ValueEx, fieldType));

                                break;
                            }

                            case filter_item.enumOperator.opEqualTo:
                            {
                                sSQL.Append(" = ");
                                sSQL.Append(SQLiteDT(item.Value, fieldType));
                                break;
                            }

                            case filter_item.enumOperator.opGreaterThan:
                            {
                                sSQL.Append(" > ");
                                sSQL.Append(SQLiteDT(item.Value, fieldType));
                                break;
                            }

                            case filter_item.enumOperator.opGreaterThanOrEqualTo:
                            {
                                sSQL.Append(" >= ");
                                sSQL.Append(SQLiteDT(item.Value, fieldType));
                                break;
                            }

                            case filter_item.enumOperator.opInTheList:
                            {
                                sSQL.Append(" IN(");
                                sSQL.Append(SQLiteDT(item.Value, fieldType));
                                sSQL.Append(") ");
                                break;
                            }

                            case filter_item.enumOperator.opLessThan:
                            {
                                sSQL.Append(" < ");
                                sSQL.Append(SQLiteDT(item.Value, fieldType));
                                break;
                            }

                            case filter_item.enumOperator.opLessThanOrEqualTo:
                            {
                                sSQL.Append(" <= ");
                                sSQL.Append(SQLiteDT(item.Value, fieldType));
                                break;
                            }

                            case filter_item.enumOperator.opLike:
                            {
                                sSQL.Append(" LIKE ");
                                // Value first goes through SQLiteEscLike, then SQLiteDT, and the
                                // ESCAPE clause makes backslash the escape character inside the
                                // resulting pattern.
                                sSQL.Append(SQLiteDT(SQLiteEscLike(item.Value), fieldType));
                                sSQL.Append(" ESCAPE '\\' ");
                                break;
                            }

                            case filter_item.enumOperator.opNull:
                            {
                                sSQL.Append(" IS NULL ");
                                break;
                            }
                        }

                        sSQL.Append(") ");

                        // The connector is written after the item, from that item's
                        // LogicalOperator, so it joins the item to the next one; any other value
                        // writes nothing. Example: first item And gives "(A = 1) AND (B > 2) ".
                        if (logicalOperator == filter_item.enumLogicalOperator.lgopOr)
                            sSQL.Append("OR ");
                        else if (logicalOperator == filter_item.enumLogicalOperator.lgopAnd)
                            sSQL.Append("AND ");
                    }
                }
            }

            // The built text is checked by dbEvent.TestFilter before it is handed back. Any
            // non-zero result gives warning 80 and return 1.
            if ( dbEvent.TestFilter(sSQL.ToString())!= 0)
            {
                PushError( new app_exception(80, "SQL error in query.", app_exception.errSeverity.Warning));
                return 1;
            }

            sResult = sSQL.ToString();
            return 0;
        }

        // Add a new user
        //
        // User.Name
        // User.Password            - stored as a SHA1 hash, 40 char
        // User.LastFID
        // User.RefreshRate
        // User.RowsPerPage
        // User.URLSense
        // User.DefaultFont
        // User.DefaultSize
        public UInt32 AddUser(ref user USR, bool bChkPwd = true)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1;
            }

            // A null user is rejected with error 48 before any database work.
            if (USR == null)
            {
                PushError(new app_exception(48, "Cannot add user.  Invalid user error.", app_exception.errSeverity.Critical));
                return 1;
            }

            // check password
            string sMessage = string.Empty;
            // == and != bind tighter than &, and & does not short-circuit, so CheckPassword always
            // runs on the group id, name and password. Its failure blocks the add only when
            // bChkPwd is true, and sMessage then becomes the error text.
            if (bChkPwd & (CheckPassword((int)USR.UGID, USR.Name, USR.Password, ref sMessage)) != 0)
            {
                PushError(new app_exception(48, sMessage, app_exception.errSeverity.Critical));
                return 1;
            }
            

            // get a UID
            UInt32 UID;
            DataTable _UIDDT = new DataTable();

            try
            {
                // The new UID is chosen before the transaction begins, as one more than the
                // current largest UID.
                dbSystem.Exec("SELECT Max(UID) FROM [User]", ref _UIDDT, null);
            }
            catch ( app_exception ex)
            {
                PushError(ex);
                USR = null;
                _UIDDT = null;

                return 1;
            }

            // No row or a NULL maximum, as in an empty table, starts numbering at 1; otherwise
            // AddObject adds 1 to the stored value, so a maximum of 7 gives UID 8.
            if (_UIDDT.Rows.Count == 0 || _UIDDT.Rows[0].IsNull(0))
                UID = 1u;
            else
                UID = Conversions.ToUInteger(Operators.AddObject(_UIDDT.Rows[0][0], 1));

            _UIDDT = null;

            {
                // check for non-unique user name
                string sql = " SELECT Name   FROM [User]  WHERE lower(Name)=lower(@Name)";
                // The name check is case-insensitive because both sides go through lower(), so
                // "Admin" clashes with "admin". Any match gives error 49 and sets USR to null.
                Dictionary<string, string> parameters = new Dictionary<string, string> { { "@Name", USR.Name } };

                DataTable _UDT = new DataTable();

                try
                {
                    dbSystem.Exec(sql, ref _UDT, parameters);
                }
                catch ( app_exception ex)
                {
                    PushError(ex);
                    USR = null;
                    _UDT = null;

                    return 1;
                }

                if (_UDT.Rows.Count != 0)
                {
                    PushError(new app_exception(49, "Cannot add user.  User name already exists.", app_exception.errSeverity.Critical));
                    USR = null;
                    _UDT = null;

                    return 1;
                }
                
                _UDT = null;
            }

            // wrap this all up in a transaction
            try
            {
                // Everything from here to the commit, the insert and the default highlights,
                // shares one transaction. If BeginTrans fails, the method returns 1 and leaves USR
                // untouched.
                dbSystem.BeginTrans();
            }
            catch ( app_exception ex)
            {
                PushError(ex);

                return 1;
            }
            // create a hashed version of the password
            string sPwdHash;
            // The stored password is the SHA-1 of the UTF-8 bytes, written as two uppercase hex
            // digits ("X2") per byte, so 20 bytes give 40 characters. A null password is stored as
            // null.
            if (USR.Password != null)
            {
                System.Security.Cryptography.SHA1CryptoServiceProvider objSHA1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();

                string sValue = USR.Password;
                byte[] baValueBytes = new UTF8Encoding().GetBytes(sValue);
                byte[] baHashBytes = objSHA1.ComputeHash(baValueBytes);

                int i;
                string sHash = "";
                string sHex = "";
                int upperBound = baHashBytes.Length - 1;
                for (i = 0; i <= upperBound; i++)
                {
                    sHex = baHashBytes[i].ToString("X2");
                    sHash = sHash + sHex;
                }
                sPwdHash = sHash;

            }
            else
                sPwdHash = null;

            // insert the user into the user table
            string sSQL = " INSERT INTO [User] (UID, UGID, Name, Password, LastFID, RefreshRate, RowsPerPage, URLSense, DefaultFont, DefaultSize) " +
                " VALUES (@UID, @UGID, @Name, @Password, @LastFID, @RefreshRate, @RowsPerPage, @URLSense, @DefaultFont, @DefaultSize)";

            // Numeric fields are converted to strings to match the dictionary; Name, LastFID,
            // DefaultFont and DefaultSize are passed as they are.
            Dictionary<string, string> _parameters = new Dictionary<string, string>();
            {
                _parameters.Add("@UID", UID.ToString());
                _parameters.Add("@UGID", USR.UGID.ToString());
                _parameters.Add("@Name", USR.Name);
                _parameters.Add("@Password", sPwdHash);
                _parameters.Add("@LastFID", USR.LastFID);
                _parameters.Add("@RefreshRate", USR.RefreshRate.ToString());
                _parameters.Add("@RowsPerPage", USR.RowsPerPage.ToString());
                _parameters.Add("@URLSense", USR.URLSense.ToString());
                _parameters.Add("@DefaultFont", USR.DefaultFont);
                _parameters.Add("@DefaultSize", USR.DefaultSize);
            }

            try
            {
                // If the insert fails, RollbackAddUser undoes the transaction, USR is set to null
                // and the method returns 1.
                dbSystem.Exec(sSQL, _parameters);
            }
            catch ( app_exception ex)
            {
                PushError(ex);
                USR = null;
                RollbackAddUser();

                return 1;
            }

            highlight USRHighlight = new highlight();
            // Eight default highlight rules are built. The loop gives every slot the same target
            // and style, and the blocks below add each slot's match text and colours.
            highlight_item[] USRHighlightItem = new highlight_item[8];

            int j = 0;
            do
            {
                // Each rule targets ETID 1 and EFID 4, matches plain text without regex and
                // ignoring case, uses Arial at size 11 with no bold, italic or underline, and does
                // not colour the whole row.
                USRHighlightItem[j] = new highlight_item
                {
                    EFID = 4, // Label
                    ETID = 1, // SyslogMessage
                    Enabled = true, 
                    RegEx = false,
                    IgnoreCase = true,
                    fxFont = "Arial",
                    fxSize = "11",
                    fxBold = false,
                    fxItalic = false,
                    fxUnderline = false,
                    WholeRow = false
                };

                j++;
            }
            while (j <= 7);

            // Slots 0 to 7 each get one severity keyword with a foreground and background colour,
            // in the array order handed to CreateDefaultHighlight.
            USRHighlightItem[0].StringMatch = "emerg";
            USRHighlightItem[0].fxForeColor = "#FFFFCC";
            USRHighlightItem[0].fxBackColor = "#991B1A";

            USRHighlightItem[1].StringMatch = "critical";
            USRHighlightItem[1].fxForeColor = "#FFFFFF";
            USRHighlightItem[1].fxBackColor = "#D2703B";

            USRHighlightItem[2].StringMatch = "alert";
            USRHighlightItem[2].fxForeColor = "#000033";
            USRHighlightItem[2].fxBackColor = "#FFD225";

            USRHighlightItem[3].StringMatch = "warning";
            USRHighlightItem[3].fxForeColor = "#000000";
            USRHighlightItem[3].fxBackColor = "#6BB76D";

            USRHighlightItem[4].StringMatch = "error";
            USRHighlightItem[4].fxForeColor = "#000033";
            USRHighlightItem[4].fxBackColor = "#57ACC3";

            USRHighlightItem[5].StringMatch = "notice";
            USRHighlightItem[5].fxForeColor = "#000033";
            USRHighlightItem[5].fxBackColor = "#A5AEC3";

            USRHighlightItem[6].StringMatch = "info";
            USRHighlightItem[6].fxForeColor = "#000000";
            USRHighlightItem[6].fxBackColor = "#D8D8D8";

            USRHighlightItem[7].StringMatch = "debug";
            USRHighlightItem[7].fxForeColor = "#000000";
            USRHighlightItem[7].fxBackColor = "#FFFFFF";

            // The highlight set belongs only to the new user and is not shared publicly.
            USRHighlight.PublicShared = false;
            USRHighlight.items = USRHighlightItem;
            
            // add some default highlights
            if (CreateDefaultHighlight(UID, ref USRHighlight) != 0)
            {
                // CreateDefaultHighlight uses the new UID inside the open transaction, so if it
                // fails the user row is rolled back as well. On this path USR is left as it was
                // passed in.
                RollbackAddUser();
                return 1;
            }

            try
            {
                // If the commit fails, a rollback is attempted. If the rollback also fails,
                // dbSystem.Reset is tried. Every error along the way is pushed, and each of these
                // outcomes returns 1.
                dbSystem.CommitTrans();
            }
            catch ( app_exception ex)
            {
                PushError(ex);

                try
                {
                    dbSystem.RollbackTrans();
                }
                catch ( app_exception ex1)
                {
                    PushError(ex1);

                    try
                    {
                        dbSystem.Reset();
                    }
                    catch ( app_exception ex2)
                    {
                        PushError(ex2);

                        return 1;
                    }

                    return 1;
                }

                return 1;
            }

            // The caller's user receives its UID only after a successful commit.
            USR.UID = UID;
            return 0;
        }

        /// <summary>
        /// Rollback failures go onto the error stack instead of propagating, so each AddUser
        /// failure path can call this and then simply return 1.
        /// </summary>
        private void RollbackAddUser()
        {
            try
            {
                dbSystem.RollbackTrans();
            }
            catch (app_exception ex)
            {
                PushError(ex);
            }
        }

        /// <summary>
        /// Returns every UID in the User table, in the order the query yields them. An empty table
        /// gives warning 50, a null array and return 1.
        /// </summary>
        public UInt32 GetUserList(ref UInt32[] UID)
        {
            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                return 1;
            }

            DataTable _dT = new DataTable();

            try
            {
                dbSystem.Exec("SELECT UID FROM [User]", ref _dT, null);
            }
            catch (app_exception ex)
            {
                PushError(ex);
                UID = null;
                _dT = null;

                return 1;
            }

            if (_dT.Rows.Count == 0)
            {
                PushError(new app_exception(50, "No users found.", app_exception.errSeverity.Warning));
                UID = null;
                _dT = null;

                return 1;
            }

            // The array length equals the row count, since Count - 1 + 1 is just Count.
            UInt32[] _UID = new UInt32[_dT.Rows.Count - 1 + 1];
            {
                UInt32 i = 0;
                // Count is at least 1 here because of the empty-table return above, so the
                // unsigned Count - 1 stays in range. Example: 3 rows give upperBound 2 and indexes
                // 0 to 2.
                UInt32 upperBound = (uint)_dT.Rows.Count - 1;
                for (i = 0; i <= upperBound; i++)
                {
                        // Each UID cell is converted to UInt32 through the VB runtime conversion
                        // and stored at the same index as its row.
                        _UID[(int)i] = Conversions.ToUInteger(_dT.Rows[(int)i][0]);
                }
            }

            UID = _UID;
            _dT = null;

            return 0;
        }

        #endregion
    }
}
