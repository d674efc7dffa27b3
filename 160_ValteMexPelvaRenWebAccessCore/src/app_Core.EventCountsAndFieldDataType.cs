/*
 * Answers counting and type questions about stored event filters and event fields, using two
 * databases: dbSystem holds the Filter, FilterItem, EventField, EventFieldEnum and EventType
 * metadata and is queried with named parameters, while dbEvent holds the event rows that are
 * counted. Each method first checks bInitialized, reports every failure it detects through
 * PushError and returns 1, and hands its answer back through a ref parameter. Column values are
 * read by setting castType to a type name and passing the cell and its null flag to SafeCast
 * before converting. GetEventCount turns a filter into one COUNT(*) statement, and the
 * quick-filter terms from GetQuickFilterTermsSQL are appended to it on every path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ValteMex.PelvaRen.WebAccess.Data;

namespace ValteMex.PelvaRen.WebAccess.Core
{
	public partial class app_Core
	{

		/// <summary>
		/// Counts the events matching filter FID of user UID plus the quick-filter terms. The
		/// Filter row's Custom flag picks the path: the saved custom SQL is reused, or the
		/// statement is built from FilterItem rows, or the whole DefaultETID table is counted when
		/// the filter has no items. On success the return value is whatever GetEventCountEx
		/// returns.
		/// </summary>
		public uint GetEventCount(uint UID, uint FID, ref uint EventCount, filter_quick QuickFilterTerms)
		{
			uint functionReturnValue;
			string castType;

			// EventCount is left untouched on this early exit, while every later failure sets it
			// to 0.
			if (!bInitialized)
			{
				PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core Not yet initialized.", app_exception.errSeverity.Critical));
				functionReturnValue = 1;
				return functionReturnValue;
			} // !bInitialized

			DataTable dtData = new DataTable();
			// Columns 0, 1 and 2 (Custom, CustomSQL, DefaultETID) are read by position further
			// down, so their order here matters.
			string SQL = " Select Custom, CustomSQL, DefaultETID " + " FROM Filter " + " WHERE UID = @UID " + "And FID = @FID ";
			var parameters = new Dictionary<string, string> { { "@UID", Conversions.ToString(UID) }, { "@FID", Conversions.ToString(FID) } };
			try
			{
				dbSystem.Exec(SQL, ref dtData, parameters);
			}
			catch (app_exception e)
			{
				PushError(e);
				dtData = null;
				EventCount = 0;
				functionReturnValue = 1;
				return functionReturnValue;
			}

			if (dtData.Rows.Count == 0)
			{
				// A missing filter is reported as error 5 with Critical severity.
				PushError(new app_exception(5, "Requested filter Not found.", app_exception.errSeverity.Critical, false, null));
				dtData = null;
				EventCount = 0;
				functionReturnValue = 1;
				return functionReturnValue;
			} // dtData.Rows.Count = 0

			castType = "Boolean";
            if (Conversions.ToBoolean(SafeCast(RuntimeHelpers.GetObjectValue(dtData.Rows[0][0]), dtData.Rows[0].IsNull(0), ref castType)))
			{ // Custom Filter
				string SQLFROM = "Custom Event";
				castType = "String";
                string CustomSQL = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtData.Rows[0][1]), dtData.Rows[0].IsNull(1), ref castType));
				castType = "uint32";
				string QuickTermSQL = GetQuickFilterTermsSQL(Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtData.Rows[0][2]), dtData.Rows[0].IsNull(2), ref castType)), QuickFilterTerms);
				// Operators.CompareString treats null as an empty string, so the WHERE clause is
				// added only when the quick-filter SQL is non-empty.
				if (Operators.CompareString(QuickTermSQL, null, false) != 0)
					CustomSQL += " WHERE " + QuickTermSQL;

				// Strip off the FROM clause
				uint found = 0;
				try
				{
					// The WHERE clause was appended before this cut, so it survives in the tail.
					// InStr is 1-based. For "SELECT * FROM Ev", " FROM " begins at 0-based index
					// 8, so found is 9 and Substring(14, 16 - 9 - 5 = 2) leaves "Ev", which
					// becomes "Select COUNT(*) FROM Ev".
					found = Conversions.ToUInteger(Strings.InStr(CustomSQL.ToUpper(), " FROM ", CompareMethod.Binary));
					CustomSQL = "Select COUNT(*) FROM " + CustomSQL.Substring(Conversions.ToInteger(found + 5), (int)(CustomSQL.Length - found - 5));
					functionReturnValue = dbEvent.GetEventCountEx(SQLFROM, CustomSQL, ref EventCount);
				}
				catch (Exception e)
				{
					Exception exc = e;
					PushError(new app_exception(53, "Unable To determine Event count.", app_exception.errSeverity.Warning));
					EventCount = 0;
					functionReturnValue = 1;
				}
			} // Custom Filter
			else
			{ // Normal Filter
				var sbSQL = new StringBuilder();
				DataTable dtFilterItem = new DataTable();
				// Joins each item to its field and event type. Columns 0 to 9 are read by position
				// below. Ordering by FIID keeps each item's logical operator between the same two
				// items every time the query is built.
				SQL =
					" Select EventType.SQLName, EventType.EventName, EventField.SQLName, FilterItem.ValuePredicate, FilterItem.ValueOperator, " +
					" FilterItem.LogicalOperator, FilterItem.Value, FilterItem.ValueEx, EventField.EFDTID, FilterItem.ETID " +
					" FROM FilterItem, EventField, EventType " +
					" WHERE FilterItem.UID = @UID " +
					" And FilterItem.FID = @FID " +
					" And FilterItem.ETID = EventField.ETID And " +
					" FilterItem.EFID = EventField.EFID And " +
					" EventField.ETID = EventType.ETID " +
					" ORDER BY FilterItem.FIID";

				try
				{
					dbSystem.Exec(SQL, ref dtFilterItem, parameters);
				}
				catch (app_exception e)
				{
					PushError(e);
					dtFilterItem = null;
					EventCount = 0;
					functionReturnValue = 1;
					return functionReturnValue;
				}

				string SQLFROM;
				// A filter with no items still counts events: the whole table of the filter's
				// DefaultETID is counted, limited only by the quick-filter terms.
				if (dtFilterItem.Rows.Count == 0)
				{
					castType = "uint32";
					int iETID = Conversions.ToInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtData.Rows[0][2]), dtData.Rows[0].IsNull(2), ref castType));
					var dtEventType = new DataTable();
					SQL = "Select SQLName FROM EventType WHERE ETID = @ETID ";
					parameters.Clear();
					parameters.Add("@ETID", Conversions.ToString(iETID));
					try
					{
						dbSystem.Exec(SQL, ref dtEventType, parameters);
					}
					catch (app_exception e)
					{
						PushError(e);
						dtEventType = null;
						EventCount = 0;
						functionReturnValue = 1;
						return functionReturnValue;
					}

					castType = "String";
					SQLFROM = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtEventType.Rows[0][0]), dtEventType.Rows[0].IsNull(0), ref castType));
					SQL = "Select Count(*) FROM " + SQLFROM;
					castType = "uint32";
                    string TERMSQL = GetQuickFilterTermsSQL(Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtData.Rows[0][2]), dtData.Rows[0].IsNull(2), ref castType)), QuickFilterTerms);
					if (Operators.CompareString(TERMSQL, null, false) != 0)
						SQL += " WHERE " + TERMSQL;
					functionReturnValue = dbEvent.GetEventCountEx(SQLFROM, SQL, ref EventCount);
				}
				else
				{
					castType = "string";
					// The table counted is taken from the first item's event type only, so the
					// items are read as conditions on that one table.
					SQLFROM = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[0][0]), dtFilterItem.Rows[0].IsNull(0), ref castType));
					filter_item.enumPredicate ValuePredicate;
					filter_item.enumOperator ValueOperator;
					filter_item.enumLogicalOperator LogicalOperator;
					event_field.enumFieldType ValueFormat;
					var sbFields = new StringBuilder();

						// Builds a "SQLName AS [Field_Name]" list for the event type of the first
						// item (column 9). The REPLACE in the SQL has already turned spaces in the
						// names into underscores.
						var dtEventField = new DataTable();
						SQL = " SELECT SQLName, Replace(FieldName, ' ', '_') as FieldName " + " FROM EventField " + " WHERE ETID = @ETID";
						parameters.Clear();
						castType = "uint32";
						parameters.Add("@ETID", Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[0][9]), dtFilterItem.Rows[0].IsNull(9), ref castType)));
						try
						{
							dbSystem.Exec(SQL, ref dtEventField, parameters);
						}
						catch (app_exception e)
						{
							PushError(e);
							dtData = null;
							EventCount = 0;
							functionReturnValue = 1;
							return functionReturnValue;
						}

						// Append them in
						int iFIEnd = dtEventField.Rows.Count - 1;
						for (int jj = 0; jj <= iFIEnd; jj++)
						{
							// An empty builder compares equal to null here, so the ", " separator
							// goes in front of every entry except the first.
							if (Operators.CompareString(sbFields.ToString(), null, false) != 0)
								sbFields.Append(", ");
							castType = "string";
							sbFields.Append(RuntimeHelpers.GetObjectValue(SafeCast(RuntimeHelpers.GetObjectValue(dtEventField.Rows[jj][0]), dtEventField.Rows[jj].IsNull(0), ref castType)));
							sbFields.Append(" AS [");
							castType = "string";
							sbFields.Append(RuntimeHelpers.GetObjectValue(SafeCast(RuntimeHelpers.GetObjectValue(dtEventField.Rows[jj][1]), dtEventField.Rows[jj].IsNull(1), ref castType)));
							sbFields.Append("]");
						} // jj
						dtEventField = null;

						// The statement has the form SELECT COUNT(*) FROM table WHERE ((item) op
						// (item) ...). The outer parenthesis is closed after the loop.
						sbSQL.Append("SELECT COUNT(*)");
						sbSQL.Append(" FROM ");
						sbSQL.Append(SQLFROM);
						sbSQL.Append(" WHERE (");

						// Create filter SQL
						int iFIIEnd = dtFilterItem.Rows.Count - 1;
						// Each item adds "(", an optional NOT, the field's SQL name, then the
						// operator and its formatted value, and ") ". Example: two items, Size = 5
						// with lgopAnd and Name LIKE 'a%', give "((Size = v) AND (Name LIKE v
						// ESCAPE '\') )", where v stands for whatever SQLiteDT returns for each
						// value.
						for (int jj = 0; jj <= iFIIEnd; jj++)
						{
							castType = "uint32";
							// EFDTID (column 8) is the field's data type. It is passed to SQLiteDT
							// so that each value is written in the form that type needs.
							ValueFormat = (event_field.enumFieldType)Conversions.ToInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][8]), dtFilterItem.Rows[jj].IsNull(8), ref castType));
							castType = "uint32";
							ValuePredicate = (filter_item.enumPredicate)Conversions.ToInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][3]), dtFilterItem.Rows[jj].IsNull(3), ref castType));
							castType = "uint32";
							ValueOperator = (filter_item.enumOperator)Conversions.ToInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][4]), dtFilterItem.Rows[jj].IsNull(4), ref castType));
							castType = "uint32";
							LogicalOperator = (filter_item.enumLogicalOperator)Conversions.ToInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][5]), dtFilterItem.Rows[jj].IsNull(5), ref castType));

							sbSQL.Append("(");

							// NOT is placed before the column name, inside the item's parentheses,
							// so it negates the whole comparison, including BETWEEN, IN and IS
							// NULL.
							if (ValuePredicate == filter_item.enumPredicate.predIsNot)
								sbSQL.Append("NOT ");

							castType = "string";
							sbSQL.Append(RuntimeHelpers.GetObjectValue(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][2]), dtFilterItem.Rows[jj].IsNull(2), ref castType)));

							switch (ValueOperator)
							{
								// BETWEEN is the only operator that uses ValueEx (column 7), which
								// becomes the upper bound; Value (column 6) is the lower bound.
								case filter_item.enumOperator.opBetween:
								{
									sbSQL.Append(" BETWEEN ");
									castType = "string";
									sbSQL.Append(SQLiteDT(Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][6]), dtFilterItem.Rows[jj].IsNull(6), ref castType)), ValueFormat));
									sbSQL.Append(" AND ");
									castType = "string";
									sbSQL.Append(SQLiteDT(Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][7]), dtFilterItem.Rows[jj].IsNull(7), ref castType)), ValueFormat));
									break;
								}
								case filter_item.enumOperator.opEqualTo:
								{
									sbSQL.Append(" = ");
									castType = "string";
									sbSQL.Append(SQLiteDT(Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][6]), dtFilterItem.Rows[jj].IsNull(6), ref castType)), ValueFormat));
									break;
								}
								case filter_item.enumOperator.opGreaterThan:
								{
									sbSQL.Append(" > ");
									castType = "string";
									sbSQL.Append(SQLiteDT(Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][6]), dtFilterItem.Rows[jj].IsNull(6), ref castType)), ValueFormat));
									break;
								}
								case filter_item.enumOperator.opGreaterThanOrEqualTo:
								{
									sbSQL.Append(" >= ");
									castType = "string";
									sbSQL.Append(SQLiteDT(Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][6]), dtFilterItem.Rows[jj].IsNull(6), ref castType)), ValueFormat));
									break;
								}
								case filter_item.enumOperator.opInTheList:
								{
									// The single Value string goes inside IN( ) as one piece, so
									// any list separators must already be in that string.
									sbSQL.Append(" IN(");
									castType = "string";
									sbSQL.Append(SQLiteDT(Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][6]), dtFilterItem.Rows[jj].IsNull(6), ref castType)), ValueFormat));
									sbSQL.Append(") ");
									break;
								}
								case filter_item.enumOperator.opLessThan:
								{
									sbSQL.Append(" < ");
									castType = "string";
									sbSQL.Append(SQLiteDT(Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][6]), dtFilterItem.Rows[jj].IsNull(6), ref castType)), ValueFormat));
									break;
								}
								case filter_item.enumOperator.opLessThanOrEqualTo:
								{
									sbSQL.Append(" <= ");
									castType = "string";
									sbSQL.Append(SQLiteDT(Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][6]), dtFilterItem.Rows[jj].IsNull(6), ref castType)), ValueFormat));
									break;
								}
								case filter_item.enumOperator.opLike:
								{
									sbSQL.Append(" LIKE ");
									castType = "string";
									// The value is escaped by SQLiteEscLike before it is
									// formatted, and ESCAPE '\' makes the database read backslash
									// as the escape character in the pattern.
									sbSQL.Append(SQLiteDT(SQLiteEscLike(Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtFilterItem.Rows[jj][6]), dtFilterItem.Rows[jj].IsNull(6), ref castType))), ValueFormat));
									sbSQL.Append(" ESCAPE '\\' ");
									break;
								}
								case filter_item.enumOperator.opNull:
								{
									// IS NULL reads neither Value nor ValueEx.
									sbSQL.Append(" IS NULL ");
									break;
								}
							}

							sbSQL.Append(") ");

							// The item's LogicalOperator is written after its closing parenthesis
							// to join it to the next item. Values other than lgopOr and lgopAnd
							// add nothing.
							switch (LogicalOperator)
							{
								case filter_item.enumLogicalOperator.lgopOr:
								{
									sbSQL.Append("OR ");
									break;
								}
								case filter_item.enumLogicalOperator.lgopAnd:
								{
									sbSQL.Append("AND ");
									break;
								}
							}
						} // jj

						string WHERE = sbSQL.ToString();
						WHERE += ")";

						castType = "uint32";
						string TERMSQL = GetQuickFilterTermsSQL(Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtData.Rows[0][2]), dtData.Rows[0].IsNull(2), ref castType)), QuickFilterTerms);
						// The quick-filter terms are ANDed outside the outer parentheses, so an OR
						// between items cannot pull them into one branch of the OR.
						if (Operators.CompareString(TERMSQL, null, false) != 0)
							WHERE += " AND " + TERMSQL;

						sbFields = null;
						sbSQL = null;
						// WHERE now holds the complete SELECT statement, not just a condition, and
						// it is passed to GetEventCountEx whole.
						functionReturnValue = dbEvent.GetEventCountEx(SQLFROM, WHERE, ref EventCount);
				}
			}

			return functionReturnValue;
		}

		/// <summary>
		/// Counts the lookup values available for field EFID of event type ETID. When the field's
		/// EFEnum flag is set, the count comes from EventFieldEnum in dbSystem; otherwise it is
		/// COUNT of the field's column in the event table in dbEvent. Every failed query has its
		/// SQL text added to the exception before it is pushed.
		/// </summary>
		public uint GetEventFieldLookupDataCount(uint ETID, uint EFID, ref uint iLookupCount)
		{
			uint functionReturnValue;
			string castType;

			if (!bInitialized)
			{
				PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
				functionReturnValue = 1;
				return functionReturnValue;
			} // bInitialized

			DataTable dtEventField = new DataTable();
			string SQL = " SELECT Replace(FieldName, ' ', '_') as FieldName, EFEnum, SQLName " + " FROM EventField " + " WHERE ETID = @ETID AND EFID = @EFID ";
			var parameters = new Dictionary<string, string> { { "@ETID", Conversions.ToString(ETID) }, { "@EFID", Conversions.ToString(EFID) } };
			try
			{
				dbSystem.Exec(SQL, ref dtEventField, parameters);
			}
			catch (app_exception e)
			{
				app_exception ex = e;
				// If the exception already has inner detail, the SQL is appended after it;
				// otherwise the flag is set and the SQL becomes the detail.
				if (ex.InnerErrorFlag)
					ex.InnerErrorDescription += " [SQL: " + SQL + "]";
				else
				{
					ex.InnerErrorFlag = true;
					ex.InnerErrorDescription = "[SQL: " + SQL + "]";
				}

				PushError(ex);
				iLookupCount = 0;
				dtEventField = null;
				functionReturnValue = 1;
				return functionReturnValue;
			}

			DataTable dtEventType = new DataTable();
			SQL = " SELECT SQLName " + " FROM EventType " + " WHERE ETID = @ETID ";
			parameters.Clear();
			parameters.Add("@ETID", Conversions.ToString(ETID));
			try
			{
				dbSystem.Exec(SQL, ref dtEventType, parameters);
			}
			catch (app_exception e)
			{
				app_exception ex = e;
				if (ex.InnerErrorFlag)
					ex.InnerErrorDescription += " [SQL: " + SQL + "]";
				else
				{
					ex.InnerErrorFlag = true;
					ex.InnerErrorDescription = "[SQL: " + SQL + "]";
				}

				PushError(ex);
				iLookupCount = 0;
				dtEventType = null;
				functionReturnValue = 1;
				return functionReturnValue;
			}

			// This check runs only after the EventType query, so that query's failure is reported
			// first. A field that is not found is reported as warning 41, and the method then
			// falls through to return 1.
			if (dtEventField.Rows.Count == 0)
			{
				PushError(new app_exception(41, "No events match the filter criteria.", app_exception.errSeverity.Warning));
				iLookupCount = 0;
				dtEventField = null;
				functionReturnValue = 1;
			}
			else
			{ // EFID query
				castType = "string";
				string FieldName = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtEventField.Rows[0][0]), dtEventField.Rows[0].IsNull(0), ref castType));
				castType = "string";
                string FieldSQLName = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtEventField.Rows[0][2]), dtEventField.Rows[0].IsNull(2), ref castType));
				castType = "string";
				string TABLE = Conversions.ToString(SafeCast(RuntimeHelpers.GetObjectValue(dtEventType.Rows[0][0]), dtEventType.Rows[0].IsNull(0), ref castType));
				castType = "boolean";
                // Column 1 (EFEnum) is read as a boolean and decides which of the two count
                // queries runs.
                bool UseEnum = Conversions.ToBoolean(SafeCast(RuntimeHelpers.GetObjectValue(dtEventField.Rows[0][1]), dtEventField.Rows[0].IsNull(1), ref castType));
				DataTable dtData = new DataTable();
				if (UseEnum)
				{
					SQL = " SELECT COUNT(EnumValue) " + " FROM EventFieldEnum " + " WHERE ETID = @ETID AND EFID = @EFID ";
					parameters.Clear();
					parameters.Add("@ETID", Conversions.ToString(ETID));
					parameters.Add("@EFID", Conversions.ToString(EFID));
					try
					{
						dbSystem.Exec(SQL, ref dtData, parameters);
					}
					catch (app_exception e)
					{
						app_exception ex = e;
						if (ex.InnerErrorFlag)
							ex.InnerErrorDescription += " [SQL: " + SQL + "]";
						else
						{
							ex.InnerErrorFlag = true;
							ex.InnerErrorDescription = "[SQL: " + SQL + "]";
						}

						PushError(ex);
						iLookupCount = 0;
						dtData = null;
						dtEventField = null;
						functionReturnValue = 1;
						return functionReturnValue;
					}

					castType = "uint32";
					// COUNT always returns one row, so Rows[0] holds the count, and 0 is returned
					// on this success path.
					iLookupCount = Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtData.Rows[0][0]), dtData.Rows[0].IsNull(0), ref castType));
					dtData = null;
					dtEventField = null;
					functionReturnValue = 0;
				}
				else
				{
					// The column and table names come from the metadata rows and are concatenated
					// into the statement, because SQL parameters cannot stand for identifiers.
					// COUNT(column) counts the non-null values, duplicates included.
					SQL = "SELECT COUNT(" + FieldSQLName + ") FROM " + TABLE;
					try
					{
						dbEvent.Exec(SQL, ref dtData);
					}
					catch (app_exception e)
					{
						app_exception ex = e;
						if (ex.InnerErrorFlag)
							ex.InnerErrorDescription += " [SQL: " + SQL + "]";
						else
						{
							ex.InnerErrorFlag = true;
							ex.InnerErrorDescription = "[SQL: " + SQL + "]";
						}

						PushError(ex);
						iLookupCount = 0;
						dtData = null;
						dtEventField = null;
						functionReturnValue = 1;
						return functionReturnValue;
					}
                    
					castType = "uint32";
					iLookupCount = Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtData.Rows[0][0]), dtData.Rows[0].IsNull(0), ref castType));
					dtData = null;
					dtEventField = null;
					functionReturnValue = 0;
				}
			} // EFID query

			return functionReturnValue;
		}

		/// <summary>
		/// Reads the data type id of one event field into EFDTID and returns 0, or returns 1 if the
		/// query throws. On that failure path and on the not-initialized path EFDTID keeps the
		/// caller's value.
		/// </summary>
		public uint GetEventFieldDataType(uint ETID, uint EFID, ref uint EFDTID)
		{
			uint functionReturnValue;

			if (!bInitialized)
			{
				PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
				functionReturnValue = 1;
				return functionReturnValue;
			} // bInitialized

			DataTable dtEventField = new DataTable();
			string SQL = " SELECT EFDTID  " + " FROM EventField " + " WHERE ETID = @ETID AND EFID = @EFID ";
			var parameters = new Dictionary<string, string> { { "@ETID", Conversions.ToString(ETID) }, { "@EFID", Conversions.ToString(EFID) } };
			try
			{
				dbSystem.Exec(SQL, ref dtEventField, parameters);
			}
			catch (app_exception e)
			{
				app_exception ex = e;
				if (ex.InnerErrorFlag)
					ex.InnerErrorDescription += " [SQL: " + SQL + "]";
				else
				{
					ex.InnerErrorFlag = true;
					ex.InnerErrorDescription = "[SQL: " + SQL + "]";
				}

				PushError(ex);
				dtEventField = null;
				functionReturnValue = 1;
				return functionReturnValue;
			}

			string castType = "uint32";
			// Only the first matching row is read.
			EFDTID = Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtEventField.Rows[0][0]), dtEventField.Rows[0].IsNull(0), ref castType));
			functionReturnValue = 0;

			return functionReturnValue;
		}
	}
}
