using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Core.Common.Data
{
	/// <summary>
	/// Streams an IEnumerable as an IDataReader for bulk loads, optionally split into portions and
	/// capped at a total count; only the members a bulk copy needs are implemented.
	/// </summary>
	public class EnumerableDataReader<T> : IDataReader, IDataRecord
	{
		private readonly PropertyAccessorBase<T> accessor;

		private readonly IEnumerator<T> enumerator;

		private readonly int maximumPortion;

		private readonly int maximumCount;

		private int currentPosition;

		private bool moreData;

		private bool isClosed;

		private bool nextPortionStart = true;

		public EnumerableDataReader(PropertyAccessorBase<T> accessor, IEnumerable<T> enumerable)
			: this(accessor, enumerable, 0)
		{
		}

		public EnumerableDataReader(PropertyAccessorBase<T> accessor, IEnumerable<T> enumerable, int maximumPortion)
			: this(accessor, enumerable, maximumPortion, 0)
		{
		}

		/// <summary>
		/// The enumerator is advanced once here, so the first Read consumes that item instead of
		/// moving again.
		/// </summary>
		public EnumerableDataReader(PropertyAccessorBase<T> accessor, IEnumerable<T> enumerable, int maximumPortion, int maximumCount)
		{
			this.accessor = accessor;
			if (accessor == null)
			{
				throw new ArgumentNullException("accessor");
			}
			if (enumerable == null)
			{
				throw new ArgumentNullException("enumerable");
			}
			enumerator = enumerable.GetEnumerator();
			this.maximumPortion = maximumPortion;
			this.maximumCount = maximumCount;
			moreData = enumerator.MoveNext();
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Close();
		}

		public int FieldCount => accessor.Columns.Length;

		public string GetName(int index)
		{
			if (index < 0 || index >= accessor.Columns.Length)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return accessor.Columns[index];
		}

		public Type GetFieldType(int index)
		{
			// A single-column accessor is taken to expose the item itself, so the field type is T.
			if (accessor.Columns.Length == 1)
			{
				return typeof(T);
			}
			string name = GetName(index);
			return typeof(T).GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).PropertyType;
		}

		public object GetValue(int i)
		{
			return accessor.GetValue(enumerator.Current, i);
		}

		public int GetValues(object[] values)
		{
			throw new NotImplementedException();
		}

		public string GetDataTypeName(int index)
		{
			return GetFieldType(index).FullName;
		}

		public int GetOrdinal(string name)
		{
			// Returns -1 for an unknown name, which the string indexer then passes on as an index.
			return Array.IndexOf(accessor.Columns, name);
		}

		public bool GetBoolean(int i)
		{
			return (bool)((IDataRecord)this)[i];
		}

		public byte GetByte(int i)
		{
			return (byte)((IDataRecord)this)[i];
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		public char GetChar(int i)
		{
			return (char)((IDataRecord)this)[i];
		}

		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		public Guid GetGuid(int i)
		{
			return (Guid)((IDataRecord)this)[i];
		}

		public short GetInt16(int i)
		{
			return (short)((IDataRecord)this)[i];
		}

		public int GetInt32(int i)
		{
			return (int)((IDataRecord)this)[i];
		}

		public long GetInt64(int i)
		{
			return (long)((IDataRecord)this)[i];
		}

		public float GetFloat(int i)
		{
			return (float)((IDataRecord)this)[i];
		}

		public double GetDouble(int i)
		{
			return (double)((IDataRecord)this)[i];
		}

		public string GetString(int i)
		{
			return (string)((IDataRecord)this)[i];
		}

		public decimal GetDecimal(int i)
		{
			return (decimal)((IDataRecord)this)[i];
		}

		public DateTime GetDateTime(int i)
		{
			return (DateTime)((IDataRecord)this)[i];
		}

		public IDataReader GetData(int i)
		{
			throw new NotImplementedException();
		}

		public bool IsDBNull(int i)
		{
			throw new NotImplementedException();
		}

		object IDataRecord.this[int index]
		{
			get
			{
				T current = enumerator.Current;
				return accessor.GetValue(current, index);
			}
		}

		object IDataRecord.this[string name]
		{
			get
			{
				T current = enumerator.Current;
				int index = GetOrdinal(name);
				return accessor.GetValue(current, index);
			}
		}

		public void Close()
		{
			isClosed = true;
		}

		public DataTable GetSchemaTable()
		{
			throw new NotImplementedException();
		}

		public bool NextResult()
		{
			return false;
		}

		/// <summary>
		/// With MaximumPortion 3, Read returns true for items 1 to 3 and then false at position 3
		/// until NextPortion is called; position counts across portions.
		/// </summary>
		public bool Read()
		{
			if (!nextPortionStart && MaximumPortion != 0 && currentPosition % MaximumPortion == 0)
			{
				return false;
			}
			if (nextPortionStart)
			{
				nextPortionStart = false;
			}
			else
			{
				moreData = enumerator.MoveNext();
			}
			currentPosition++;
			// maximumCount 0 means no cap; once past the cap moreData stays false.
			if (maximumCount != 0 && currentPosition > maximumCount)
			{
				moreData = false;
			}
			return moreData;
		}

		public int Depth => 0;

		public bool IsClosed => isClosed;

		public int RecordsAffected => -1;

		public int MaximumPortion => maximumPortion;

		/// <summary>
		/// Moves to the next item and makes the following Read use it without moving again; returns
		/// false once the source or the cap is exhausted.
		/// </summary>
		public bool NextPortion()
		{
			nextPortionStart = true;
			return moreData && enumerator.MoveNext();
		}
	}
}
