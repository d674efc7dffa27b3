using ValteMex.NTM.NAIntegrationLogic.Helpers;

namespace ValteMex.NTM.Data
{
    /// <summary>
    /// Data contract XML of the objects kept as XML in the map file.
    /// </summary>
    public static class NtmSerializationHelper
    {
        public static string ToXmlString(this object graph)
        {
            return SerializationHelper.ToXmlString(graph);
        }

        public static T FromXmlString<T>(this string xml)
        {
            return SerializationHelper.FromXmlString<T>(xml);
        }

        public static T GetResultsFromXml<T>(string xml)
        {
            return SerializationHelper.FromXmlString<T>(xml);
        }
    }
}
