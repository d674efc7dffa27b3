using System;
using System.Data;
using Newtonsoft.Json;

namespace ValteMex.Serialization.Json.Converters
{
    /// <summary>
    /// Extension to Newtonsoft.Json allowing to serialize/deserialize DataSet as a JSON object
    /// holding one property per table, each written by the DataTable converter in use.
    /// </summary>
    public class DataSetConverter : JsonConverter
    {
        /// <summary>
        /// Serializes DataSet into JSON object {"TableName": table, ...}
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dataSet = (DataSet)value;
            var converter = GetTableConverter(serializer);

            writer.WriteStartObject();
            foreach (DataTable table in dataSet.Tables)
            {
                writer.WritePropertyName(table.TableName);
                converter.WriteJson(writer, table, serializer);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Deserializes DataSet; tables already in an existing DataSet are filled by name.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            var dataSet = (DataSet)(existingValue ?? Activator.CreateInstance(objectType));
            var converter = GetTableConverter(serializer);

            reader.Read();
            while (reader.TokenType == JsonToken.PropertyName)
            {
                var tableName = (string)reader.Value;
                var table = dataSet.Tables[tableName];
                var exists = table != null;

                reader.Read();
                table = (DataTable)converter.ReadJson(reader, typeof(DataTable), table, serializer);
                if (table != null && !exists)
                {
                    if (string.IsNullOrEmpty(table.TableName))
                        table.TableName = tableName;
                    dataSet.Tables.Add(table);
                }

                reader.Read();
            }

            if (reader.TokenType != JsonToken.EndObject)
                throw NewtonsoftJsonInternals.JsonSerializationException_Create(reader,
                    $"Unexpected token when reading DataSet: {reader.TokenType}.");

            return dataSet;
        }

        /// <summary>
        /// Returns true for DataSet and sub-types
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(DataSet).IsAssignableFrom(objectType);
        }

        private static JsonConverter GetTableConverter(JsonSerializer serializer)
        {
            // The table converter registered with the serializer wins, else ours.
            return NewtonsoftJsonInternals.JsonSerializer_GetMatchingConverter(serializer.Converters, typeof(DataTable))
                   ?? new DataTableConverter();
        }
    }
}
