/*
 * Serializes any value to compact, single-line JSON that carries no type names and omits
 * properties whose value is null.
 */
namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    using Newtonsoft.Json;

    public static class SerializationHelper
    {
        /// <summary>
        /// TypeNameAssemblyFormatHandling has no effect while TypeNameHandling is None.
        /// </summary>
        internal static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings()
        {
            Formatting = Formatting.None,
            TypeNameHandling = TypeNameHandling.None,
            TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
            NullValueHandling = NullValueHandling.Ignore
        };

        public static string ToJsonWithoutTypes<T>(this T value) => JsonConvert.SerializeObject(value, typeof(T), SerializerSettings);
    }
}
