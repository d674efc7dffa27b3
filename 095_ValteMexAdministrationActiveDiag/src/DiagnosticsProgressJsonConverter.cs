/*
 * Reads a DiagnosticsProgress from JSON for Json.NET, which cannot build the ICustomerIssue array
 * on its own. The base Progress fields are deserialized through the same serializer, and the two
 * flags are read straight from the object. Each element of customerIssues is deserialized as the
 * concrete CustomerIssue type. The converter only reads; writing is left to Json.NET's default
 * handling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public class DiagnosticsProgressJsonConverter : JsonConverter
    {
        private const string CustomerIssuesPropertyName = "customerIssues";

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DiagnosticsProgress);
        }

        /// <summary>
        /// Returning false tells Json.NET not to call WriteJson, so serialization uses the default
        /// contract.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jObject = JObject.Load(reader);
            var diagnosticsProgress = new DiagnosticsProgress();
            // Deserializing as Progress rather than DiagnosticsProgress avoids re-entering this
            // converter, because CanConvert matches only the exact DiagnosticsProgress type.
            var progress = DeserializeFromString<Progress>(jObject.ToString(), serializer);
            diagnosticsProgress.Status = progress.Status;
            diagnosticsProgress.Message = progress.Message;
            diagnosticsProgress.Percent = progress.Percent;
            diagnosticsProgress.IsGlobalIssue = jObject.Value<bool>("isGlobalIssue");
            diagnosticsProgress.IsMainPollerIssue = jObject.Value<bool>("isMainPollerIssue");
            // A missing customerIssues key yields an empty array, not null. ToArray runs the lazy
            // iterator once.
            diagnosticsProgress.CustomerIssues = DeserializeCustomerIssues(serializer, jObject).ToArray();
            return diagnosticsProgress;
        }

        private static IEnumerable<ICustomerIssue> DeserializeCustomerIssues(JsonSerializer serializer, JObject jObject)
        {
            JToken customerIssuesArray = jObject[CustomerIssuesPropertyName];
            if (customerIssuesArray == null)
            {
                yield break;
            }

            List<JToken> jTokens = customerIssuesArray.Children().ToList();
            foreach (var jToken in jTokens)
            {
                string json = jToken.ToString();
                yield return DeserializeFromString<CustomerIssue>(json, serializer);
            }
        }

        /// <summary>
        /// Goes through a fresh reader so that the caller's serializer settings and converters also
        /// apply to the sub-object.
        /// </summary>
        private static T DeserializeFromString<T>(string json, JsonSerializer serializer)
        {
            using (var stringReader = new StringReader(json))
            using (var jsonTextReader = new JsonTextReader(stringReader))
            {
                return serializer.Deserialize<T>(jsonTextReader);
            }
        }
    }
}
