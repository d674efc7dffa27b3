/*
 * Reads a JSON array of objects with Key and Value properties, such as [{"Key":"a","Value":"1"}],
 * into a new StringDictionary; ReadJson ignores existingValue and never calls Create.
 */
using System;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace ValteMex.Serialization.Json.Converters
{
    public class StringDictionaryConverter : CustomCreationConverter<StringDictionary>
    {
        public override StringDictionary Create(Type objectType)
        {
            return new StringDictionary();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jArray = JArray.Load(reader);
            var result = new StringDictionary();

            foreach (var jToken in jArray)
            {
                // StringDictionary keys ignore letter case, so "A" and "a" collide and Add throws.
                result.Add(jToken.Value<string>("Key"), jToken.Value<string>("Value"));
            }

            return result;
        }
    }
}
