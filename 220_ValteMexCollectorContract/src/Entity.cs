using System;
using System.Collections.Generic;
using ValteMex.Collector.Contract.PollingTags;

namespace ValteMex.Collector.Contract
{
    /// <summary>
    /// A polled object of the collector's inventory ("N:5" is node 5): its id, type, parent, status
    /// and agent on the entity itself, every other value in its named properties.
    /// </summary>
    [Serializable]
    public class Entity
    {
        private readonly Dictionary<string, EntityProperty> properties = new Dictionary<string, EntityProperty>();

        public Entity()
        {
            UnlicensedPollingTags = new List<PollingTag>();
        }

        public int Id { get; set; }

        public string NetObjectType { get; set; }

        public string ParentEntityIdentifier { get; set; }

        public int Status { get; set; }

        public string AgentAddress { get; set; }

        public List<PollingTag> UnlicensedPollingTags { get; set; }

        public void SetPropertyValue(string name, object value)
        {
            EntityProperty property;
            if (properties.TryGetValue(name, out property))
                property.Value = value;
            else
                properties.Add(name, new EntityProperty { Name = name, Value = value });
        }

        /// <summary>
        /// The value, or null when the entity has no such property.
        /// </summary>
        public object GetPropertyValue(string name)
        {
            EntityProperty property;
            return properties.TryGetValue(name, out property) ? property.Value : null;
        }

        /// <summary>
        /// GetPropertyValue: null when the entity has no such property.
        /// </summary>
        public object TryGetPropertyValue(string name)
        {
            return GetPropertyValue(name);
        }

        /// <summary>
        /// False (and the type's default) when the entity has no such property; a stored value of
        /// another type is converted to T.
        /// </summary>
        public bool TryGetPropertyValue<T>(string name, out T value)
        {
            value = default(T);
            EntityProperty property;
            if (!properties.TryGetValue(name, out property))
                return false;
            if (property.Value is T)
                value = (T)property.Value;
            else if (property.Value != null && property.Value != DBNull.Value)
                value = (T)Convert.ChangeType(property.Value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
            return true;
        }

        public bool ExistsProperty(string name)
        {
            return properties.ContainsKey(name);
        }

        public IEnumerable<EntityProperty> GetProperties()
        {
            return properties.Values;
        }
    }

    /// <summary>
    /// One named value of an entity; a synchronisation marks it Changed and keeps the value it had
    /// before as CookedValue.
    /// </summary>
    [Serializable]
    public class EntityProperty
    {
        public string Name { get; set; }

        public object Value { get; set; }

        public object CookedValue { get; set; }

        public bool Changed { get; set; }
    }
}
