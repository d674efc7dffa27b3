/*
 * Streams query results from a service message body as rows, exposing them through the
 * DbDataReader interface. The outer XML is a <stream> element holding a <header> of <column name
 * type> entries and a <body> of <slice> elements. The text or CDATA of each slice is itself
 * markup: <rows> containing <r> rows of <c> cells. The constructor reads the header into Columns.
 * Each Read first drains the current slice through a second reader built over that slice's text.
 * When the slice is drained, it moves the outer reader to the next slice, and it returns false
 * once </body> is consumed.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Xml;

namespace ValteMex.Netflow.FastBit.Client
{
    class DataRecordsBodyReader : DbDataReader, IDataReader
    {
        /// <summary>
        /// Nesting flags set by ProcessXmlNode: whether the outer reader is inside &lt;body&gt; and
        /// inside &lt;slice&gt;, and whether the current slice reader is inside &lt;rows&gt;.
        /// </summary>
        bool insideBody, insideSlice, insideCDATA;

        /// <summary>
        /// Outer reader over the message body; Close closes it and sets it to null.
        /// </summary>
        XmlReader reader;

        /// <summary>
        /// Reader over the markup held in the current slice's text node; null before the first
        /// slice and between slices.
        /// </summary>
        XmlReader sliceReader;

        /// <summary>
        /// Holds the current row and is overwritten in place by each Read; cells are matched to
        /// columns by position, so its length equals the column count.
        /// </summary>
        object[] values;

        public DataColumn[] Columns { get; private set; }

        internal DataRecordsBodyReader(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            this.reader = reader;

            // The body must start with a <stream> element; anything else is rejected before the
            // header is parsed.
            if (this.reader.MoveToContent() != XmlNodeType.Element || this.reader.Name != "stream")
                throw new Exception("Missing <stream/> envelope element.");

            this.reader.ReadStartElement("stream");


            var columns = new System.Collections.Generic.List<DataColumn>();
            // Builds the columns in header order, each with the CLR type resolved from its type
            // attribute.
            var isDeclResolved = TryReadXmlHeaderContent(reader,
                    (ordinal, name, type) => columns.Add(new DataColumn(name, type)));

            if (!isDeclResolved)
                throw new Exception("Unexpected xml data. Header wasn't recognized.");

            this.Columns = columns.ToArray();

            // Allocated once here; every later row reuses this array.
            this.values = new object[this.Columns.Length];
        }

        public override bool Read()
        {
            // Rows from the current slice are served first; the outer reader moves only after that
            // slice runs out.
            if (sliceReader != null)
            {
                if (TryReadXmlRowContent(sliceReader, ref insideCDATA, Columns, ref values))
                    return true;

                // The slice reader is still inside <rows>, but the next node is not an <r>, so the
                // slice content is malformed. This also throws for a <rows> that holds no <r> at
                // all.
                if (insideCDATA)
                    throw new Exception("Unexpected row data.");

                // Closing and clearing the slice reader makes the next Read go back to the
                // envelope handling below.
                sliceReader.Close();
                sliceReader = null;
            }

            // Positions the outer reader on the next slice's content, or returns false once
            // </body> has been consumed.
            if (!ProcessXmlBodyEnvelopes(this.reader, ref insideBody, ref insideSlice))
                return false; //end of xml stream

            var nodeType = reader.MoveToContent();
            if (nodeType != XmlNodeType.CDATA && nodeType != XmlNodeType.Text)
                throw new Exception("Expected <rows/> element as cdata or text node type.");

            var content = reader.Value;

            // The slice text is parsed as its own document, with DTD processing prohibited and no
            // external resolver.
            this.sliceReader = new XmlTextReader(new StringReader(content)) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

            // Steps past the text node so the next envelope pass finds </slice>.
            this.reader.Read();

            // Recurses to return the first row of the new slice; each slice transition adds one
            // level of recursion.
            return Read(); //continue processing
        }

        /// <summary>
        /// Closes the slice reader and then the outer reader. Both fields are set to null, so a
        /// second call does nothing.
        /// </summary>
        public override void Close()
        {
            if (this.sliceReader != null)
            {
                this.sliceReader.Close();
                this.sliceReader = null;
            }

            if (this.reader != null)
            {
                this.reader.Close();
                this.reader = null;
            }
        }



        public override int FieldCount { get { return this.Columns.Length; } }
        public override string GetName(int ordinal) { return this.Columns[ordinal].ColumnName; }
        public override Type GetFieldType(int ordinal) { return this.Columns[ordinal].DataType; }
        /// <summary>
        /// Returns the current row's cell. Before the first Read the entries are null; after a
        /// Read, a null cell holds DBNull.Value.
        /// </summary>
        public override object GetValue(int ordinal)
        {
            if (this.values == null)
                return null;

            return this.values[ordinal];
        }

        #region not implemented

        /// <summary>
        /// Every member in this region throws NotImplementedException, so typed access has to go
        /// through GetValue.
        /// </summary>
        public override int Depth { get { throw new NotImplementedException(); } }
        public override bool GetBoolean(int ordinal) { throw new NotImplementedException(); }
        public override byte GetByte(int ordinal) { throw new NotImplementedException(); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { throw new NotImplementedException(); }
        public override char GetChar(int ordinal) { throw new NotImplementedException(); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { throw new NotImplementedException(); }
        public override string GetDataTypeName(int ordinal) { throw new NotImplementedException(); }
        public override DateTime GetDateTime(int ordinal) { throw new NotImplementedException(); }
        public override decimal GetDecimal(int ordinal) { throw new NotImplementedException(); }
        public override double GetDouble(int ordinal) { throw new NotImplementedException(); }
        public override IEnumerator GetEnumerator() { throw new NotImplementedException(); }
        public override float GetFloat(int ordinal) { throw new NotImplementedException(); }
        public override Guid GetGuid(int ordinal) { throw new NotImplementedException(); }
        public override short GetInt16(int ordinal) { throw new NotImplementedException(); }
        public override int GetInt32(int ordinal) { throw new NotImplementedException(); }
        public override long GetInt64(int ordinal) { throw new NotImplementedException(); }
        public override int GetOrdinal(string name) { throw new NotImplementedException(); }
        public override DataTable GetSchemaTable() { throw new NotImplementedException(); }
        public override string GetString(int ordinal) { throw new NotImplementedException(); }
        public override int GetValues(object[] values) { throw new NotImplementedException(); }
        public override bool HasRows { get { throw new NotImplementedException(); } }
        public override bool IsClosed { get { throw new NotImplementedException(); } }
        public override bool IsDBNull(int ordinal) { throw new NotImplementedException(); }
        public override bool NextResult() { throw new NotImplementedException(); }
        public override int RecordsAffected { get { throw new NotImplementedException(); } }

        public override object this[string name] { get { throw new NotImplementedException(); } }
        public override object this[int ordinal] { get { throw new NotImplementedException(); } }

        #endregion



        /// <summary>
        /// Returns false without consuming anything when the reader is not on &lt;header&gt;.
        /// Otherwise it calls columnFn once per &lt;column&gt;, in document order, and leaves the
        /// reader just past &lt;/header&gt;.
        /// </summary>
        public static bool TryReadXmlHeaderContent(XmlReader reader, Action<int, string, Type> columnFn)
        {
            if (reader.MoveToContent() != XmlNodeType.Element ||
                    reader.Name != "header")
                return false;

            reader.ReadStartElement("header");

            int column = 0;
            while (reader.MoveToContent() == XmlNodeType.Element &&
                    reader.Name == "column")
            {

                var name = reader.GetAttribute("name");
                var typeName = reader.GetAttribute("type");

                // Moves past the column start tag. For an empty <column/> this already lands on
                // the next sibling.
                reader.Read();

                columnFn(column, name, Type.GetType(typeName));

                // Consumes an explicit </column> when the element was written with an end tag, so
                // both forms are accepted.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "column")
                    reader.ReadEndElement();
            }

            reader.ReadEndElement();

            return true;
        }

        /// <summary>
        /// Walks the &lt;body&gt; and &lt;slice&gt; tags around slice content. It returns true when
        /// the reader sits inside a slice, and false once &lt;/body&gt; is consumed.
        /// </summary>
        internal static bool ProcessXmlBodyEnvelopes(XmlReader reader, ref bool insideBody, ref bool insideSlice)
        {
            if (!ProcessXmlNode(reader, "body", ref insideBody))
                return false; //end of xml stream

            if (!insideBody)
                throw new Exception("Missing <body/> envelope element.");

            // ProcessXmlNode returns false only after consuming a </slice>, so this loop closes
            // the finished slice and then enters the next <slice> if one follows. Example: on
            // "</slice><slice>" the first pass consumes </slice> and the second enters <slice>.
            do { } while (!ProcessXmlNode(reader, "slice", ref insideSlice));

            // If no <slice> was entered, a closing </body> here ends the data and returns false.
            if (!insideSlice)
            {
                if (!ProcessXmlNode(reader, "body", ref insideBody))
                    return false; //end of xml stream

                if (!insideBody)
                    throw new Exception("Unexpected xml document data.");
            }

            return true;
        }

        /// <summary>
        /// Returns false only after consuming a matching end tag, which also clears the flag, and
        /// throws if the flag was not set. On a matching start tag it enters the element and sets
        /// the flag. On any other node it leaves the reader where it is and returns true.
        /// </summary>
        internal static bool ProcessXmlNode(XmlReader reader, string tag, ref bool inside)
        {
            if (reader.MoveToContent() == XmlNodeType.EndElement && reader.Name == tag)
            {
                if (!inside)
                    throw new Exception("Unexpected end of <" + tag + "/> element.");

                reader.ReadEndElement();
                inside = false;

                return false;
            }
            else if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == tag)
            {
                reader.ReadStartElement(tag);
                inside = true;
            }

            return true;
        }

        /// <summary>
        /// Reads one &lt;r&gt; into values. It returns false at &lt;/rows&gt;, which clears
        /// insideCDATA, and also when the next node is not an &lt;r&gt;.
        /// </summary>
        internal static bool TryReadXmlRowContent(XmlReader reader, ref bool insideCDATA, DataColumn[] columns, ref object[] values)
        {
            if (!ProcessXmlNode(reader, "rows", ref insideCDATA))
                return false;

            if (reader.MoveToContent() != XmlNodeType.Element || reader.Name != "r")
                return false;

            reader.ReadStartElement("r");

            int column = 0;
            while (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "c")
            {
                // Any non-empty null attribute marks the cell as null, whatever its value.
                var isNullAttribute = reader.GetAttribute("null");

                if (String.IsNullOrEmpty(isNullAttribute))
                {
                    reader.ReadStartElement("c");
                    // Parses the cell text as the column's declared type, so a cell whose text
                    // doesn't fit that type throws here.
                    values[column] = reader.ReadContentAs(columns[column].DataType, null);
                    reader.ReadEndElement();
                }
                else
                {
                    // Only the start tag is read, so null cells are expected as empty elements
                    // such as <c null="1"/>.
                    reader.ReadStartElement("c");
                    values[column] = DBNull.Value;
                }

                column++;
            }

            // Consumes </r>, leaving the reader on the next row or on </rows>.
            reader.ReadEndElement();

            return true;
        }
    }
}
