/*
 * Converts a DataTable to and from a JSON object with an optional TableName, a Columns array of
 * {Name, Type, optional DateTimeMode} objects, and an optional Rows array that holds one value
 * array per row in column order. WriteJson emits this shape. ReadJson walks the token stream in
 * the same fixed order, so properties that arrive out of order end in the final end-of-object
 * check. Columns must come before Rows because each row value is deserialized by its column's
 * DataType. When reading into a table that already has columns, incoming columns are checked
 * against them by position instead of being added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Newtonsoft.Json;

namespace ValteMex.Serialization.Json.Converters
{
    /// <summary>
    /// Extension to Newtonsoft.Json allowing to serialize/deserialize DataTable
    /// </summary>
    public class DataTableConverter : JsonConverter
    {
        /// <summary>
        /// Property names shared by writing and reading; ReadJson matches them with exact,
        /// case-sensitive string.Equals, so changing one side breaks round-tripping.
        /// </summary>
        private const string TableName = "TableName";
        private const string Columns = "Columns";
        private const string ColumnName = "Name";
        private const string ColumnType = "Type";
        private const string ColumnDateTypeMode = "DateTimeMode";
        private const string Rows = "Rows";

        /// <summary>
        /// Serializes DataTable into JSON table
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dataTable = (DataTable)value;
            writer.WriteStartObject();

            // A null or empty name is omitted, and ReadJson then goes straight on to the Columns
            // property.
            if (!string.IsNullOrEmpty(dataTable.TableName))
            {
                writer.WritePropertyName(TableName);
                writer.WriteValue(dataTable.TableName);
            }

            writer.WritePropertyName(Columns);
            writer.WriteStartArray();
            foreach (DataColumn dataTableColumn in dataTable.Columns)
            {
                writer.WriteStartObject();

                writer.WritePropertyName(ColumnName);
                serializer.Serialize(writer, dataTableColumn.ColumnName);

                writer.WritePropertyName(ColumnType);
                var t = dataTableColumn.DataType;
                // DateTime columns also carry their DateTimeMode, for example Utc, so ReadJson can
                // restore it on the new column.
                if (t == typeof(DateTime))
                {
                    // write date time type together with its date time mode to restore it on reading
                    serializer.Serialize(writer, dataTableColumn.DataType.FullName);
                    writer.WritePropertyName(ColumnDateTypeMode);
                    writer.WriteValue(dataTableColumn.DateTimeMode.ToString());
                }
                else if (t.Assembly == typeof(object).Assembly)
                {
                    // Core-library types are written by FullName, for example "System.Int32",
                    // which Type.GetType resolves without an assembly name; other types need the
                    // assembly-qualified name written below.
                    serializer.Serialize(writer, dataTableColumn.DataType.FullName);
                }
                else
                {
                    serializer.Serialize(writer, dataTableColumn.DataType.AssemblyQualifiedName);
                }

                writer.WriteEndObject();
            }
            writer.WriteEndArray();

            // Empty tables write no Rows property, and ReadJson accepts its absence.
            if (dataTable.Rows.Count > 0)
            {
                writer.WritePropertyName(Rows);
                writer.WriteStartArray();
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    writer.WriteStartArray();
                    foreach (object o in dataRow.ItemArray)
                    {
                        serializer.Serialize(writer, o);
                    }

                    writer.WriteEndArray();
                }

                writer.WriteEndArray();
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Deserializes DataTable
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields a null table instead of an empty one.
            if (reader.TokenType == JsonToken.Null)
                return null;

            // A supplied existingValue is filled in place, so rows are appended to it; otherwise
            // objectType, which may be a subclass, is created through its parameterless
            // constructor.
            var dataTable = (DataTable)(existingValue ?? Activator.CreateInstance(objectType));

            // Moves from the table's StartObject to its first property.
            reader.Read();
            if (reader.TokenType == JsonToken.PropertyName && TableName.Equals(reader.Value))
            {
                reader.Read();
                dataTable.TableName = (string)reader.Value;
                reader.Read();
            }

            // An already-defined table is validated rather than extended; existingColumnIndex
            // counts incoming columns to pair each with the existing column at the same position.
            var hasExistingColumns = dataTable.Columns.Count > 0;
            var existingColumnIndex = 0;
            if (reader.TokenType == JsonToken.PropertyName && Columns.Equals(reader.Value))
            {
                reader.Read();

                // After the column array closes, the read below moves on to the next property, so
                // this loop normally runs once.
                while (reader.TokenType == JsonToken.StartArray)
                {
                    reader.Read();
                    // Each pass starts on a column's StartObject; the following Read moves to its
                    // first property.
                    while (reader.TokenType != JsonToken.EndArray)
                    {
                        // reading column info into temp variables
                        reader.Read();
                        string columnName = null;
                        Type columnType = null;
                        DataSetDateTime? columnDateTimeMode = null;

                        if (reader.TokenType == JsonToken.PropertyName && ColumnName.Equals(reader.Value))
                        {
                            reader.Read();
                            columnName = reader.Value as string;
                            reader.Read();
                        }

                        // Name is required and must be the column object's first property.
                        if (columnName == null)
                        {
                            throw new JsonReaderException(
                                string.Format(CultureInfo.InvariantCulture, "Missing column name. Path: {0}",
                                    reader.Path));
                        }

                        if (reader.TokenType == JsonToken.PropertyName && ColumnType.Equals(reader.Value))
                        {
                            reader.Read();

                            string columnTypeText = reader.Value as string;
                            if (columnTypeText != null)
                            {
                                // An unresolvable or non-string type value leaves columnType null
                                // and raises the error below.
                                columnType = Type.GetType(columnTypeText);
                            }

                            if (columnType == null)
                            {
                                throw new JsonReaderException(
                                    string.Format(CultureInfo.InvariantCulture, "Unable to resolve type '{0}' for column '{1}'. Path: {2}", reader.Value, columnName, reader.Path));
                            }

                            // Moves past the type value to either DateTimeMode or the column's
                            // EndObject.
                            reader.Read();
                            // DateTimeMode is honoured only for DateTime columns; it is parsed
                            // case-insensitively, and an unknown name makes Enum.Parse throw.
                            if (columnType == typeof(DateTime) && reader.TokenType == JsonToken.PropertyName && ColumnDateTypeMode.Equals(reader.Value))
                            {
                                // read date time mode when type is DateTime 
                                var dataSetDateTimeMode = (DataSetDateTime) Enum.Parse(typeof (DataSetDateTime), reader.ReadAsString(), true);
                                columnDateTimeMode = dataSetDateTimeMode;
                                reader.Read();
                            }
                        }
                        else
                        {
                            throw new JsonReaderException(
                                string.Format(CultureInfo.InvariantCulture,
                                    "Missing type for column '{0}'. Path: {1}", columnName, reader.Path));
                        }

                        // converting to column
                        var column = new DataColumn(columnName, columnType);
                        if (columnDateTimeMode.HasValue)
                        {
                            column.DateTimeMode = columnDateTimeMode.Value;
                        }

                        // checking for existing columns
                        if (hasExistingColumns)
                        {
                            var existing = dataTable.Columns[existingColumnIndex];
                            // Types must match exactly, while names match case-insensitively, so
                            // an existing "id" Int32 column accepts an incoming "ID" of type
                            // System.Int32.
                            if (existing.DataType != column.DataType ||
                                !string.Equals(existing.ColumnName, column.ColumnName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                throw new JsonReaderException(
                                    string.Format(CultureInfo.InvariantCulture,
                                        "Table column definition mismatch at index {0} (column '{1}'). Path: {2}", 
                                        existingColumnIndex, columnName, reader.Path));
                            }
                        }
                        else
                        {
                            dataTable.Columns.Add(column);
                        }

                        // Moves past the column's EndObject to the next column's StartObject or to
                        // the array's EndArray.
                        reader.Read(); // end of column description

                        existingColumnIndex++;
                    }

                    reader.Read();
                }
            }

            // Rows are read against whatever columns the table has now, whether pre-existing or
            // just added.
            if (reader.TokenType == JsonToken.PropertyName && Rows.Equals(reader.Value))
            {
                reader.Read();

                if (reader.TokenType == JsonToken.StartArray)
                {
                    reader.Read();
                    while (reader.TokenType == JsonToken.StartArray)
                    {
                        reader.Read();
                        var values = new List<object>();

                        // Exactly Columns.Count values are read per row; a row that ends early
                        // throws.
                        for (var index = 0; index < dataTable.Columns.Count; index++)
                        {
                            if (reader.TokenType == JsonToken.EndArray)
                            {
                                throw new JsonReaderException(
                                    string.Format(CultureInfo.InvariantCulture,
                                        "Unexpected end of data row. Path: {0}",
                                        reader.Path));
                            }

                            // Null tokens become DBNull.Value. StartObject also has a null Value
                            // but starts a real value, so it goes to the serializer.
                            if (reader.Value == null && reader.TokenType != JsonToken.StartObject)
                            {
                                values.Add(DBNull.Value);
                            }
                            else
                            {
                                // deserialize value according to data column type
                                var type = dataTable.Columns[index].DataType;
                                // Converts the token by the column type, for example a date string
                                // into DateTime for a DateTime column; the reader is left on the
                                // value's last token, hence the Read that follows.
                                object value = serializer.Deserialize(reader, type);
                                values.Add(value);
                            }

                            reader.Read();
                        }

                        // Values are in column order, matching what WriteJson produced from
                        // ItemArray.
                        dataTable.Rows.Add(values.ToArray());

                        // Moves past the row's EndArray to the next row's StartArray or the outer
                        // EndArray.
                        reader.Read();
                    }
                }
                // Steps past the end of the Rows value so the reader reaches the table's
                // EndObject.
                reader.Read();
            }

            // Any unknown, repeated or out-of-order property ends up here and is rejected.
            if (reader.TokenType != JsonToken.EndObject)
            {
                throw new JsonReaderException(
                    string.Format(CultureInfo.InvariantCulture,
                        "Unexpected token type ({0}) at the end of table. Path: {1}",
                        reader.TokenType, reader.Path));
            }

            return dataTable;
        }

        /// <summary>
        /// Returns true for DataTable and sub-types
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            // Subclasses are accepted as well; ReadJson instantiates the requested subtype when no
            // existing value is supplied.
            return typeof (DataTable).IsAssignableFrom(objectType);
        }
    }
}
