using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Custom properties: their definitions (CustomPropertyMeta: Table, Field, DataType, MaxLength,
	/// Description, TargetEntity, Mandatory, Default) and their values, kept as columns of the
	/// owning tables. Table and column names are checked against the definitions by the caller and
	/// are bracket-quoted here; values go in as parameters.
	/// </summary>
	public static class CustomPropertyDAL
	{
		public static IEnumerable<CustomProperty> GetCustomProperties()
		{
			var properties = new List<CustomProperty>();
			using (var command = SqlHelper.GetTextCommand("SELECT [Table], [Field], [DataType], [MaxLength], [Description], [TargetEntity], [Mandatory], [Default] FROM [dbo].[CustomPropertyMeta] WITH (NOLOCK)"))
			using (var reader = SqlHelper.ExecuteReader(command))
			{
				while (reader.Read())
				{
					properties.Add(new CustomProperty
					{
						Table = DatabaseFunctions.GetString(reader, "Table"),
						PropertyName = DatabaseFunctions.GetString(reader, "Field"),
						DatabaseColumnType = DatabaseFunctions.GetString(reader, "DataType"),
						DatabaseColumnLength = reader.IsDBNull(3) ? 0 : Convert.ToInt32(reader.GetValue(3)),
						Description = DatabaseFunctions.GetString(reader, "Description"),
						TargetEntity = DatabaseFunctions.GetString(reader, "TargetEntity"),
						Mandatory = !reader.IsDBNull(6) && Convert.ToBoolean(reader.GetValue(6)),
						Default = DatabaseFunctions.GetString(reader, "Default")
					});
				}
			}
			return properties;
		}

		/// <summary>
		/// The names of the columns the table has.
		/// </summary>
		public static IList<string> GetPropertyListFromTable(string tableName)
		{
			var columns = new List<string>();
			using (var command = SqlHelper.GetTextCommand("SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table"))
			{
				command.Parameters.AddWithValue("@table", tableName);
				using (var reader = SqlHelper.ExecuteReader(command))
				{
					while (reader.Read())
						columns.Add(reader.GetString(0));
				}
			}
			return columns;
		}

		public static string GetCustomPropertyValueForObject(string tableName, string propertyName, string idField, int objectID)
		{
			using (var command = SqlHelper.GetTextCommand(string.Format("SELECT {0} FROM {1} WHERE {2} = @id", Quote(propertyName), Quote(tableName), Quote(idField))))
			{
				command.Parameters.AddWithValue("@id", objectID);
				var value = SqlHelper.ExecuteScalar(command);
				return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value);
			}
		}

		public static void SetCustomPropertyValueForObject(string tableName, string propertyName, string idField, int objectID, object value, Type propertyType)
		{
			using (var command = SqlHelper.GetTextCommand(string.Format("UPDATE {1} SET {0} = @value WHERE {2} = @id", Quote(propertyName), Quote(tableName), Quote(idField))))
			{
				command.Parameters.AddWithValue("@value", ToColumnValue(value, propertyType));
				command.Parameters.AddWithValue("@id", objectID);
				SqlHelper.ExecuteNonQuery(command);
			}
		}

		private static object ToColumnValue(object value, Type propertyType)
		{
			if (value == null || value == DBNull.Value || (value is string text && text.Length == 0 && propertyType != typeof(string)))
				return DBNull.Value;
			return propertyType == null || propertyType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, propertyType);
		}

		private static string Quote(string identifier)
		{
			if (string.IsNullOrEmpty(identifier)) throw new ArgumentException("An identifier is required.", nameof(identifier));
			return "[" + identifier.Replace("]", "]]") + "]";
		}
	}
}
