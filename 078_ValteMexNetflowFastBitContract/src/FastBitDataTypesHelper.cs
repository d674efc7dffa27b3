using System;
using System.Data;

namespace ValteMex.Netflow.FastBit.Contract
{
	public static class FastBitDataTypesHelper
	{
		/// <summary>
		/// Returns number of seconds since Unix epoch calculated from a given DateTime.
		/// All times with less than 1 s precision are discarded, as FastBit itself doesn't use them.
		/// </summary>
		/// <param name="dateTime">DateTime instance representing the time.</param>
		/// <returns>Unix timestamp.</returns>
		public static uint GetTimeStampFromDateTime(DateTime dateTime)
		{
			// This epoch has DateTimeKind.Unspecified, so the subtraction uses raw ticks against
			// the UTC value with no further conversion.
			DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0);
			// Fractional seconds are dropped by the cast, e.g. 1.9 s becomes 1; dates before 1970
			// or after 2106 do not fit a uint.
			return (uint)(dateTime.ToUniversalTime() - unixEpoch).TotalSeconds;
		}

		/// <summary>
		/// Returns DateTime value from FastBit timestamp represented as unixTimestamp.
		/// </summary>
		/// <param name="fastBitTimeStamp">Timestamp to transform.</param>
		/// <returns>DateTime value of FastBit UNIX timestamp.</returns>
		public static DateTime GetDateTimeFromTimeStamp(int fastBitTimeStamp)
		{
			DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// A negative timestamp gives a date before 1970.
			return unixEpoch.AddSeconds(fastBitTimeStamp);
		}

		/// <summary>
		/// Converts two characters stored in a string to value of UInt16
		/// </summary>
		/// <param name="twoCharsString">String containing two chars.</param>
		/// <returns>Converted value</returns>
		public static UInt16 GetUint16FromTwoChars(string twoCharsString)
		{
			if (twoCharsString.Length != 2)
			{
				throw new ArgumentException("twoCharsString has to contains two characters.");
			}
			// The first character fills the high byte, e.g. "AB" (65, 66) gives 0x4142 = 16706;
			// characters above 0xFF spill into the high byte.
			return (UInt16) ((twoCharsString[0] << 8) | (twoCharsString[1]));
		}

		/// <summary>
		/// Converts UInt16 value to a two character long string:
		///  decodedString[0] - first part of UInt16 (sixteen of UInt16)
		///  decodedString[1] - second part of UInt16 (sixteen of UInt16)
		/// </summary>
		/// <param name="twoCharsInNumber">Value to encode.</param>
		/// <returns>Value decoded into two-char string</returns>
		public static string GetTwoCharsFromUint16(UInt16 twoCharsInNumber)
		{
			var decodedString = new char[2];
			decodedString[0] = (char) (twoCharsInNumber >> 8);
			// The inverse only holds for characters up to 0xFF, e.g. 16706 gives back "AB".
			decodedString[1] = (char) (twoCharsInNumber & 0xFF);
			return new string(decodedString);
		}

		/// <summary>
		/// Converts System.Data.Datatable into a format in which it could be send to FastBit.
		/// Every table column is represented as one array.
		/// </summary>
		/// <param name="table">Datatable to convert</param>
		/// <param name="columnNames">Names of every column (Datatable.Name)</param>
		/// <returns>Array of DataColumns each represented as a System.Array.</returns>
		public static Array[] GetFastBitDataFromDataTable(DataTable table, out string[] columnNames)
		{
			// One array per column, each as long as the row count; an empty table gives empty
			// arrays.
			Array [] returnValue = new Array[table.Columns.Count];
			columnNames = new string[table.Columns.Count];

			// For each table column
			for (int column = 0; column < table.Columns.Count; column++)
			{
				DataColumn tableColumn = table.Columns[column];
				columnNames[column] = tableColumn.ColumnName;

				// DateTime columns become uint arrays holding Unix seconds.
				Type fastBitType = tableColumn.DataType == typeof (DateTime) ? typeof(uint) : tableColumn.DataType;

				// Create a one instance of a FastBitColumn
				Array fastBitData = Array.CreateInstance(fastBitType, table.Rows.Count);

				// For each table row
				for (int row = 0; row < table.Rows.Count; row++)
				{
					DataRow tableRow = table.Rows[row];
					object fastBitValue;

					if (tableColumn.DataType == typeof(DateTime) && !(tableRow[tableColumn] is DBNull) )
					{
						// We are repacking DateTime to a number of seconds from
						// Unix epoch (uint). All times with less then 1s precision
						// gets discarded - FastBit itself can't store less precise
						// values.
						fastBitValue = FastBitDataTypesHelper.GetTimeStampFromDateTime(Convert.ToDateTime(tableRow[tableColumn]));
					}
					// Work around FastBit issue with null values
					else if (tableColumn.DataType == typeof(string) && tableRow[tableColumn] is DBNull)
					{
						// A null placed in a value-type array by SetValue leaves the default
						// value; string arrays keep the null.
						fastBitValue = null;
					}
					else
					{
						// Non-string columns shouldn't contains any null values
						// (but we are still explicitly converting null to 0)
						fastBitValue = tableRow[tableColumn] is DBNull ? Convert.ChangeType(0, fastBitType) : tableRow[tableColumn];
					}

					fastBitData.SetValue(fastBitValue, row);
				}

				returnValue[column] = fastBitData;
			}

			return returnValue;
		}
	}
}
