/*
 * Turns a JSON object declared as ConditionBase into the concrete condition class named by its
 * Type property. ReadJson loads the object, finds the property ignoring case, parses its text to
 * ConditionType and looks the class up in typeMap. It then creates that class with its
 * parameterless constructor and populates it from the same JSON, so {"type":"Registry"} yields a
 * populated RegistryCondition. Writing is left to the serializer's default handling.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValteMex.ReleaseManagement.Model.JsonConverters
{
    public class ConditionTypeConverter : JsonConverter
    {
        private const string ConditionTypePropertyName = "Type";

        /// <summary>
        /// Invalid has no entry, so a condition of that type, or any parsed value not listed here,
        /// deserializes to null.
        /// </summary>
        private static readonly Dictionary<ConditionType, Type> typeMap =
            new Dictionary<ConditionType, Type>
            {
                [ConditionType.InstallationType] = typeof(InstallationTypeCondition),
                [ConditionType.Registry] = typeof(RegistryCondition),
                [ConditionType.Platform] = typeof(PlatformCondition),
                [ConditionType.FileVersion] = typeof(FileVersionCondition),
                [ConditionType.OperatingSystem] = typeof(OperatingSystemCondition),
                [ConditionType.InstallationWorkflowType] = typeof(InstallationWorkflowTypeCondition),
                [ConditionType.SqlQuery] = typeof(SqlQueryCondition),
                [ConditionType.SqlVersion] = typeof(SqlVersionCondition),
                [ConditionType.SocMode] = typeof(SocModeCondition),
            };

        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// Only the exact base type matches; properties typed as a concrete condition class are
        /// read normally.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ConditionBase);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);

            if (!obj.TryGetValue(ConditionTypePropertyName, StringComparison.InvariantCultureIgnoreCase, out var value))
            {
                return null;
            }

            if (!Enum.TryParse(value.ToString(), out ConditionType type) || !typeMap.TryGetValue(type, out Type valueType))
            {
                return null;
            }

            object newObject = Activator.CreateInstance(valueType);
            serializer.Populate(obj.CreateReader(), newObject);
            return newObject;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
