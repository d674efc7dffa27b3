using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace ValteMex.SyslogServer.BulkInsert.Utility
{
    /// <summary>
    /// Forward-only <see cref="IDataReader"/> over a batch of entities, one column per public field
    /// of <typeparamref name="T"/> in declaration order, so the bulk copy maps columns by position.
    /// </summary>
    public class GenericDataReader<T> : IDataReader
    {
        private static readonly FieldInfo[] Fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);

        private readonly IEnumerator<T> items;
        private bool closed;

        public GenericDataReader(IEnumerable<T> items)
        {
            this.items = (items ?? throw new ArgumentNullException(nameof(items))).GetEnumerator();
        }

        public int FieldCount => Fields.Length;
        public int Depth => 0;
        public bool IsClosed => this.closed;
        public int RecordsAffected => -1;
        public object this[int i] => GetValue(i);
        public object this[string name] => GetValue(GetOrdinal(name));

        public bool Read() => !this.closed && this.items.MoveNext();
        public bool NextResult() => false;
        public void Close() => this.closed = true;
        public void Dispose() { Close(); this.items.Dispose(); }

        public string GetName(int i) => Fields[i].Name;
        public int GetOrdinal(string name) => Array.FindIndex(Fields, f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        public Type GetFieldType(int i) => Fields[i].FieldType;
        public string GetDataTypeName(int i) => GetFieldType(i).Name;
        public object GetValue(int i) => Fields[i].GetValue(this.items.Current) ?? DBNull.Value;
        public bool IsDBNull(int i) => GetValue(i) == DBNull.Value;

        public int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
            {
                values[i] = GetValue(i);
            }
            return count;
        }

        public DataTable GetSchemaTable() => throw new NotSupportedException();

        public bool GetBoolean(int i) => (bool)GetValue(i);
        public byte GetByte(int i) => (byte)GetValue(i);
        public char GetChar(int i) => (char)GetValue(i);
        public DateTime GetDateTime(int i) => (DateTime)GetValue(i);
        public decimal GetDecimal(int i) => (decimal)GetValue(i);
        public double GetDouble(int i) => (double)GetValue(i);
        public float GetFloat(int i) => (float)GetValue(i);
        public Guid GetGuid(int i) => (Guid)GetValue(i);
        public short GetInt16(int i) => (short)GetValue(i);
        public int GetInt32(int i) => (int)GetValue(i);
        public long GetInt64(int i) => (long)GetValue(i);
        public string GetString(int i) => (string)GetValue(i);
        public IDataReader GetData(int i) => throw new NotSupportedException();
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
    }
}
