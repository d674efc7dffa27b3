/*
 * Placeholder data reader for a reader that is gone: almost every member throws the exception
 * built by the inherited Disposed(). The exceptions are Close, which does nothing, IsClosed, which
 * reports true, and ToString. Record and result enumerators assign the shared instance in place of
 * a real reader, so any field read, Read or NextResult after disposal fails instead of touching
 * released resources.
 */
using System;
using System.Data;

namespace ValteMex.Database.Client.Internals
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage, BehaviorAPI("DisposedReader")]
    internal sealed class DisposedReader : DisposedAny, IDataReader
    {
        /// <summary>
        /// One shared instance serves every use, since the reader keeps no state.
        /// </summary>
        public static readonly IDataReader Instance = new DisposedReader();

        /// <summary>
        /// Each typed getter from here down throws, so a stale record reference cannot return
        /// values.
        /// </summary>
        public string GetName(int i)
        {
            throw Disposed();
        }

        public string GetDataTypeName(int i)
        {
            throw Disposed();
        }

        public Type GetFieldType(int i)
        {
            throw Disposed();
        }

        public object GetValue(int i)
        {
            throw Disposed();
        }

        public int GetValues(object[] values)
        {
            throw Disposed();
        }

        public int GetOrdinal(string name)
        {
            throw Disposed();
        }

        public bool GetBoolean(int i)
        {
            throw Disposed();
        }

        public byte GetByte(int i)
        {
            throw Disposed();
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw Disposed();
        }

        public char GetChar(int i)
        {
            throw Disposed();
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw Disposed();
        }

        public Guid GetGuid(int i)
        {
            throw Disposed();
        }

        public short GetInt16(int i)
        {
            throw Disposed();
        }

        public int GetInt32(int i)
        {
            throw Disposed();
        }

        public long GetInt64(int i)
        {
            throw Disposed();
        }

        public float GetFloat(int i)
        {
            throw Disposed();
        }

        public double GetDouble(int i)
        {
            throw Disposed();
        }

        public string GetString(int i)
        {
            throw Disposed();
        }

        public decimal GetDecimal(int i)
        {
            throw Disposed();
        }

        public DateTime GetDateTime(int i)
        {
            throw Disposed();
        }

        public IDataReader GetData(int i)
        {
            throw Disposed();
        }

        public bool IsDBNull(int i)
        {
            throw Disposed();
        }

        /// <summary>
        /// The extra setters on these properties also throw; only their getters are part of
        /// IDataReader.
        /// </summary>
        public int FieldCount
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        public object this[int i]
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        public object this[string name]
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        /// <summary>
        /// Closing again is allowed and does nothing, so cleanup code that closes unconditionally
        /// does not fail.
        /// </summary>
        public void Close()
        {
        }

        public DataTable GetSchemaTable()
        {
            throw Disposed();
        }

        public bool NextResult()
        {
            throw Disposed();
        }

        public bool Read()
        {
            throw Disposed();
        }

        public int Depth
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        public bool IsClosed
        {
            // Reports closed without throwing, so callers can test the state before using the
            // reader.
            get => true;
            set => throw Disposed();
        }

        public int RecordsAffected
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        public override string ToString()
        {
            return "(Disposed IDataReader)";
        }
    }
}
