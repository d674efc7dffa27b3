using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace ValteMex.Database.Client.Internals
{
	/// <summary>
	/// Exposes any IDataReader as a DbDataReader by forwarding every member to Reader, which
	/// subclasses may swap (for example for a disposed placeholder).
	/// </summary>
	[BehaviorAPI("DbReaderAdapter")]
	public abstract class DbReaderAdapter : DbDataReader
	{
		protected IDataReader Reader { get; set; }

		protected DbReaderAdapter(IDataReader reader)
		{
			this.Reader = reader ?? throw new ArgumentNullException(nameof(reader));
		}

		public override int Depth => this.Reader.Depth;
		public override int FieldCount => this.Reader.FieldCount;
		public override bool IsClosed => this.Reader.IsClosed;
		public override int RecordsAffected => this.Reader.RecordsAffected;
		public override object this[int ordinal] => this.Reader[ordinal];
		public override object this[string name] => this.Reader[name];

		public override void Close() => this.Reader.Close();
		public override DataTable GetSchemaTable() => this.Reader.GetSchemaTable();
		public override bool NextResult() => this.Reader.NextResult();
		public override bool Read() => this.Reader.Read();
		public override IEnumerator GetEnumerator() => new DbEnumerator(this.Reader);

		public override bool GetBoolean(int ordinal) => this.Reader.GetBoolean(ordinal);
		public override byte GetByte(int ordinal) => this.Reader.GetByte(ordinal);
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => this.Reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		public override char GetChar(int ordinal) => this.Reader.GetChar(ordinal);
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => this.Reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		public override string GetDataTypeName(int ordinal) => this.Reader.GetDataTypeName(ordinal);
		public override DateTime GetDateTime(int ordinal) => this.Reader.GetDateTime(ordinal);
		public override decimal GetDecimal(int ordinal) => this.Reader.GetDecimal(ordinal);
		public override double GetDouble(int ordinal) => this.Reader.GetDouble(ordinal);
		public override Type GetFieldType(int ordinal) => this.Reader.GetFieldType(ordinal);
		public override float GetFloat(int ordinal) => this.Reader.GetFloat(ordinal);
		public override Guid GetGuid(int ordinal) => this.Reader.GetGuid(ordinal);
		public override short GetInt16(int ordinal) => this.Reader.GetInt16(ordinal);
		public override int GetInt32(int ordinal) => this.Reader.GetInt32(ordinal);
		public override long GetInt64(int ordinal) => this.Reader.GetInt64(ordinal);
		public override string GetName(int ordinal) => this.Reader.GetName(ordinal);
		public override int GetOrdinal(string name) => this.Reader.GetOrdinal(name);
		public override string GetString(int ordinal) => this.Reader.GetString(ordinal);
		public override object GetValue(int ordinal) => this.Reader.GetValue(ordinal);
		public override int GetValues(object[] values) => this.Reader.GetValues(values);
		public override bool IsDBNull(int ordinal) => this.Reader.IsDBNull(ordinal);
	}
}
