/*
 * Wraps DataContractJsonSerializer to convert between objects and UTF-8 JSON text. ToJSON turns
 * any failure into a null result, while FromJSON lets exceptions reach the caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace ValteMex.Orion.Core.Common
{
    public class OrionSerializationHelper
    {
        /// <summary>
        /// The serializer is built from the runtime type of value, so a derived object is written
        /// with its own contract. A null value and a failed serialization both return null, so the
        /// two cases cannot be told apart.
        /// </summary>
        public static string ToJSON(object value, params Type[] types)
        {
            if (value == null)
            {
                return null;
            }
            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(value.GetType());
                using (MemoryStream mStmJSONStream = new MemoryStream())
                {
                    serializer.WriteObject(mStmJSONStream, value);
                    string jsonstr = Encoding.UTF8.GetString(mStmJSONStream.ToArray());
                    mStmJSONStream.Close();
                    return jsonstr;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Null or empty text returns null before type is used; malformed JSON throws from
        /// ReadObject, and the caller must cast the returned object.
        /// </summary>
        public static object FromJSON(string jsonString, Type type)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                return null;
            }
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(type);
            return serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(jsonString)));
        }
    }
}
