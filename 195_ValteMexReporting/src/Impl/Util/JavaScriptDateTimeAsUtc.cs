using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Script.Serialization;

namespace ValteMex.Reporting.Impl.Util
{
    /// <summary>
    /// Writes DateTime values of exported data as UTC: a value without a kind is taken to be UTC
    /// already (as the data source returns it), a local value is converted. A converter can only
    /// hand the serializer an object, so each value goes out as { "DateTime": "yyyy-MM-ddTHH:mm:ss.fffZ" }.
    /// </summary>
    public class JavaScriptDateTimeAsUtc : JavaScriptConverter
    {
        public override IEnumerable<Type> SupportedTypes
        {
            get { return new[] { typeof(DateTime) }; }
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            var value = (DateTime)obj;
            value = value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value.ToUniversalTime();
            return new Dictionary<string, object>
            {
                { "DateTime", value.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'", CultureInfo.InvariantCulture) }
            };
        }

        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            return DateTime.Parse((string)dictionary["DateTime"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }
    }
}
