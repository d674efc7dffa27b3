using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using ValteMex.InformationService.Contract2;

namespace ValteMex.InformationService.InformationServiceClient
{
    /// <summary>
    /// Reads the rows of a query reply (the format QueryXmlRequest describes); a fault reply is
    /// thrown as the service's fault.
    /// </summary>
    public class InformationServiceDataReader : DbDataReader
    {
        private readonly string[] names;
        private readonly Type[] types;
        private readonly List<object[]> rows = new List<object[]>();
        private int position = -1;
        private bool closed;

        internal InformationServiceDataReader(Message reply)
        {
            XElement result = ReadResult(reply);
            XElement[] columns = result.Elements().Where(e => e.Name.LocalName == "template").Elements().ToArray();
            names = columns.Select(c => (string)c.Attribute("name")).ToArray();
            types = columns.Select(c => Type.GetType((string)c.Attribute("type") ?? "System.String", false) ?? typeof(string)).ToArray();
            foreach (XElement row in result.Elements().Where(e => e.Name.LocalName == "data").Elements())
            {
                XElement[] cells = row.Elements().ToArray();
                rows.Add(Enumerable.Range(0, names.Length).Select(i => ParseValue(i < cells.Length ? cells[i] : null, types[i])).ToArray());
            }
        }

        internal event EventHandler Closed;

        internal static XElement ReadResult(Message reply)
        {
            using (reply)
            {
                if (reply.IsFault)
                {
                    MessageFault fault = MessageFault.CreateFault(reply, int.MaxValue);
                    if (fault.HasDetail)
                        throw new FaultException<InfoServiceFaultContract>(fault.GetDetail<InfoServiceFaultContract>(), fault.Reason, fault.Code);
                    throw new FaultException(fault);
                }
                using (XmlDictionaryReader body = reply.GetReaderAtBodyContents())
                {
                    body.MoveToContent();
                    return (XElement)XNode.ReadFrom(body);
                }
            }
        }

        private static object ParseValue(XElement cell, Type type)
        {
            if (cell == null || cell.Attributes().Any(a => a.Name.LocalName == "nil" && a.Value == "true"))
                return DBNull.Value;
            string text = cell.Value;
            if (type == typeof(string))
                return text;
            if (type == typeof(Guid))
                return XmlConvert.ToGuid(text);
            if (type == typeof(byte[]))
                return Convert.FromBase64String(text);
            if (type == typeof(DateTime))
                return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            if (type == typeof(TimeSpan))
                return XmlConvert.ToTimeSpan(text);
            if (type == typeof(bool))
                return XmlConvert.ToBoolean(text);
            return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public override int FieldCount => names.Length;
        public override bool HasRows => rows.Count > 0;
        public override bool IsClosed => closed;
        public override int RecordsAffected => -1;
        public override int Depth => 0;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));

        public override bool Read()
        {
            if (position < rows.Count)
                position++;
            return position < rows.Count;
        }

        public override bool NextResult() => false;

        public override void Close()
        {
            if (!closed)
            {
                closed = true;
                Closed?.Invoke(this, EventArgs.Empty);
            }
        }

        public override string GetName(int ordinal) => names[ordinal];
        public override Type GetFieldType(int ordinal) => types[ordinal];
        public override string GetDataTypeName(int ordinal) => types[ordinal].Name;

        public override int GetOrdinal(string name)
        {
            int index = Array.FindIndex(names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                throw new IndexOutOfRangeException(name);
            return index;
        }

        public override object GetValue(int ordinal)
        {
            if (position < 0 || position >= rows.Count)
                throw new InvalidOperationException("No current row.");
            return rows[position][ordinal];
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override bool IsDBNull(int ordinal) => GetValue(ordinal) == DBNull.Value;
        public override bool GetBoolean(int ordinal) => (bool)GetValue(ordinal);
        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
        public override char GetChar(int ordinal) => Convert.ToChar(GetValue(ordinal));
        public override DateTime GetDateTime(int ordinal) => (DateTime)GetValue(ordinal);
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
        public override Guid GetGuid(int ordinal) => (Guid)GetValue(ordinal);
        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
        public override string GetString(int ordinal) => (string)GetValue(ordinal);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var bytes = (byte[])GetValue(ordinal);
            if (buffer == null)
                return bytes.Length;
            int count = (int)Math.Min(length, bytes.Length - dataOffset);
            Array.Copy(bytes, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string text = GetString(ordinal);
            if (buffer == null)
                return text.Length;
            int count = (int)Math.Min(length, text.Length - dataOffset);
            text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
    }
}
