using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Runs a query and fills one entity per row: each column sets the writable property of the
	/// same name (case ignored); columns without a property are skipped, NULL leaves the default.
	/// </summary>
	public static class EntityHydrator
	{
		public static IList<T> PopulateCollectionFromSql<T>(string sql) where T : new()
		{
			using (var command = SqlHelper.GetTextCommand(sql))
				return PopulateCollectionFromSqlCommand<T>(command);
		}

		public static IList<T> PopulateCollectionFromSqlCommand<T>(this SqlCommand command) where T : new()
		{
			if (command == null) throw new ArgumentNullException(nameof(command));

			var items = new List<T>();
			using (var reader = SqlHelper.ExecuteReader(command))
			{
				var properties = new PropertyInfo[reader.FieldCount];
				for (int i = 0; i < reader.FieldCount; i++)
				{
					var property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
					properties[i] = property != null && property.CanWrite ? property : null;
				}

				while (reader.Read())
				{
					var item = new T();
					for (int i = 0; i < properties.Length; i++)
					{
						if (properties[i] == null || reader.IsDBNull(i))
							continue;
						properties[i].SetValue(item, ConvertValue(reader.GetValue(i), properties[i].PropertyType));
					}
					items.Add(item);
				}
			}
			return items;
		}

		private static object ConvertValue(object value, Type type)
		{
			var target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsInstanceOfType(value))
				return value;
			if (target.IsEnum)
				return value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
			return Convert.ChangeType(value, target);
		}
	}
}
