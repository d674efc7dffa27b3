using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Database.Shared.Helpers
{
    /// <summary>
    /// Forward-only reader over rows given as value lists, for SqlBulkCopy: column i of each row is
    /// named columnNames[i]; a null value is read as DBNull.
    /// </summary>
    internal sealed class DataInsertorDataReader : IDataReader
    {
        private readonly IReadOnlyList<string> _columnNames;
        private readonly IEnumerator<IReadOnlyList<object>> _rows;
        private bool _closed;

        public DataInsertorDataReader(IReadOnlyList<string> columnNames, IEnumerable<IReadOnlyList<object>> data)
        {
            _columnNames = Check.NotNull(columnNames, nameof(columnNames));
            _rows = Check.NotNull(data, nameof(data)).GetEnumerator();
        }

        public int FieldCount => _columnNames.Count;

        public bool Read()
        {
            if (_closed || !_rows.MoveNext())
                return false;
            if (_rows.Current == null || _rows.Current.Count != _columnNames.Count)
                throw new InvalidOperationException($"Row does not have the expected {_columnNames.Count} values.");
            return true;
        }

        public object GetValue(int i) => _rows.Current[i] ?? DBNull.Value;

        public int GetValues(object[] values)
        {
            var count = Math.Min(values.Length, FieldCount);
            for (var i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public string GetName(int i) => _columnNames[i];

        public int GetOrdinal(string name)
        {
            for (var i = 0; i < _columnNames.Count; i++)
                if (string.Equals(_columnNames[i], name, StringComparison.OrdinalIgnoreCase))
                    return i;
            throw new IndexOutOfRangeException(name);
        }

        public bool IsDBNull(int i) => GetValue(i) == DBNull.Value;
        public Type GetFieldType(int i) => _rows.Current?[i]?.GetType() ?? typeof(object);
        public string GetDataTypeName(int i) => GetFieldType(i).Name;
        public object this[int i] => GetValue(i);
        public object this[string name] => GetValue(GetOrdinal(name));
        public bool GetBoolean(int i) => (bool)GetValue(i);
        public byte GetByte(int i) => (byte)GetValue(i);
        public char GetChar(int i) => (char)GetValue(i);
        public Guid GetGuid(int i) => (Guid)GetValue(i);
        public short GetInt16(int i) => (short)GetValue(i);
        public int GetInt32(int i) => (int)GetValue(i);
        public long GetInt64(int i) => (long)GetValue(i);
        public float GetFloat(int i) => (float)GetValue(i);
        public double GetDouble(int i) => (double)GetValue(i);
        public string GetString(int i) => (string)GetValue(i);
        public decimal GetDecimal(int i) => (decimal)GetValue(i);
        public DateTime GetDateTime(int i) => (DateTime)GetValue(i);
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
        public IDataReader GetData(int i) => throw new NotSupportedException();
        public DataTable GetSchemaTable() => null;
        public bool NextResult() => false;
        public int Depth => 0;
        public bool IsClosed => _closed;
        public int RecordsAffected => -1;
        public void Close() => _closed = true;

        public void Dispose()
        {
            _closed = true;
            _rows.Dispose();
        }
    }
}
