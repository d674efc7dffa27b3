using System.Collections.Generic;

namespace ValteMex.MessageBus.Models
{
    /// <summary>
    /// Named values of a message-bus indication; ConvertTo copies them into another bag type
    /// (such as the information service's PropertyBag).
    /// </summary>
    public class PropertyBag : Dictionary<string, object>
    {
        public PropertyBag()
        {
        }

        public PropertyBag(IDictionary<string, object> properties) : base(properties)
        {
        }

        public static T ConvertTo<T>(IDictionary<string, object> properties)
            where T : IDictionary<string, object>, new()
        {
            var result = new T();
            foreach (KeyValuePair<string, object> pair in properties)
                result[pair.Key] = pair.Value;
            return result;
        }

        public T ConvertTo<T>()
            where T : IDictionary<string, object>, new()
        {
            return ConvertTo<T>(this);
        }
    }
}
