namespace ValteMex.Orion.FluentSqlClientProxy
{
	using System;
	using System.Data;

	/// <summary>
	/// Extensions method for <see cref="IDataReader" />.
	/// </summary>
    public static class DataReaderExtensions
    {
		/// <summary>
		/// Returns whether the database value at the given zero-based index is null.
		/// </summary>
		/// <param name="dataReader">Data reader.</param>
		/// <param name="name">Name of column.</param>
		/// <returns>true if given column does contain DBNull, false otherwise.</returns>
		public static bool IsDBNull(this IDataReader dataReader, string name)
		{
			// GetOrdinal throws if no column has this name, so a missing column is an error here
			// rather than a false result.
			return dataReader.IsDBNull(dataReader.GetOrdinal(name));
		}

		/// <summary>
		/// Gets object and casts it to the provided type. If result is <see cref="DBNull"/>.<see cref="DBNull.Value"/>
		/// null is assigned in case <typeparamref name="T"/> is reference type.
		/// <see cref="InvalidCastException"/> is thrown in case <typeparamref name="T"/> is value type.
		/// </summary>
		/// <typeparam name="T">Result type</typeparam>
		/// <param name="dataReader">Data reader.</param>
		/// <param name="i">Column index.</param>
		/// <returns>Object casted to given type.</returns>
		/// <exception cref="InvalidCastException">In case result is <see cref="DBNull"/>.<see cref="DBNull.Value"/> and given type is value type (not nullable).</exception>
		public static T GetValue<T>(this IDataReader dataReader, int i)
		{
			var value = dataReader.GetValue(i);

			// DBNull.Value is a singleton, so Equals matches only a database null and leaves an
			// ordinary null reference to fall through to the cast.
			if (DBNull.Value.Equals(value))
			{
				var type = typeof(T);

				// Nullable<T> counts as a value type, so it is checked on its own; without that
				// check int? would throw instead of coming back as null.
				if (!type.IsValueType || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)))
				{
					// we have reference type or nullable type => return null as T
					value = null;
				}
				else
				{
					throw new InvalidCastException(string.Format("Couldn't cast DBNull value to value type {0}", type));
				}
			}

			// This is an unboxing cast and does not convert: a boxed int read as long throws
			// InvalidCastException even though the numbers would fit.
			return (T)value;
		}

		/// <summary>
		/// Gets object and casts it to the provided type. If result is <see cref="DBNull"/>.<see cref="DBNull.Value"/>
		/// null is assigned in case <typeparamref name="T"/> is reference type.
		/// <see cref="InvalidCastException"/> is thrown in case <typeparamref name="T"/> is value type.
		/// </summary>
		/// <typeparam name="T">Result type</typeparam>
		/// <param name="dataReader">Data reader.</param>
		/// <param name="name">Column name.</param>
		/// <returns>Object casted to given type.</returns>
		/// <exception cref="InvalidCastException">In case result is <see cref="DBNull"/>.<see cref="DBNull.Value"/> and given type is value type (not nullable).</exception>
		public static T GetValue<T>(this IDataReader dataReader, string name)
		{
			// Looks up the ordinal on every call; in a loop over many rows, resolving the ordinal
			// once and calling the index overload saves the lookup.
			return dataReader.GetValue<T>(dataReader.GetOrdinal(name));
		}

		/// <summary>
		/// Gets object and casts it to the provided type. If result is <see cref="DBNull"/>.<see cref="DBNull.Value"/>
		/// null is assigned in case <typeparamref name="T"/> is reference type.
		/// If result is <see cref="DBNull"/>.<see cref="DBNull.Value"/> and value type <typeparamref name="T"/> is
		/// give defaultValue is returned.
		/// </summary>
		/// <typeparam name="T">Result type</typeparam>
		/// <param name="dataReader">Data reader.</param>
		/// <param name="i">Column index.</param>
		/// <param name="defaultValue">Default value which is returned in case of <see cref="DBNull"/>.<see cref="DBNull.Value"/> and value type.</param>
		/// <returns>Object casted to given type or defaultValue.</returns>
		public static T GetValueOrDefault<T>(this IDataReader dataReader, int i, T defaultValue)
		{
			var value = dataReader.GetValue(i);

			// Unlike GetValue<T>, a database null returns defaultValue for reference types too, so
			// a caller passing null for a string gets null back.
			if (DBNull.Value.Equals(value))
			{
				return defaultValue;
			}

			// A non-null value goes through the same unboxing cast as GetValue<T>, so defaultValue
			// never covers a type mismatch.
			return (T)value;
		}

		/// <summary>
		/// Gets object and casts it to the provided type. If result is <see cref="DBNull"/>.<see cref="DBNull.Value"/>
		/// null is assigned in case <typeparamref name="T"/> is reference type.
		/// If result is <see cref="DBNull"/>.<see cref="DBNull.Value"/> and value type <typeparamref name="T"/> is
		/// give defaultValue is returned.
		/// </summary>
		/// <typeparam name="T">Result type</typeparam>
		/// <param name="dataReader">Data reader.</param>
		/// <param name="name">Column name.</param>
		/// <param name="defaultValue">Default value which is returned in case of <see cref="DBNull"/>.<see cref="DBNull.Value"/> and value type.</param>
		/// <returns>Object casted to given type or defaultValue.</returns>
		public static T GetValueOrDefault<T>(this IDataReader dataReader, string name, T defaultValue)
		{
			return dataReader.GetValueOrDefault<T>(dataReader.GetOrdinal(name), defaultValue);
		}
    }
}
