/*
 * Publishes a System.InstanceModified indication when watched properties of an entity change
 * during a sync. Publish asks GetPropertiesToIndicate for the changed values among
 * PropertiesToCheck, lets the subclass add its mandatory properties, and reports the bag only when
 * it is not empty. Subclasses supply the watched names. Through the virtual members they can also
 * map alias names, skip names, or skip single changes.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Collector.Contract;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Indications;
using PropertyBag = ValteMex.InformationService.Contract2.PropertyBag;

namespace ValteMex.Orion.Collector.Plugins.PubSub
{
    public abstract class EntityChangePublisher
    {
        protected EntityChangePublisher()
        {
            publisher = new Publisher();
        }

        /// <summary>
        /// Same as the default constructor, except that the publisher reports through the given
        /// reporter.
        /// </summary>
        protected EntityChangePublisher(IIndicationReporter reporter)
        {
            publisher = new Publisher {Reporter = reporter};
        }

    	protected static readonly Log log = new Log();

        private readonly Publisher publisher;
        private readonly Dictionary<string, string[]> aliasPropertyMapping = new Dictionary<string, string[]>();
        private readonly IEnumerable<string> propertiesToIgnore = Enumerable.Empty<string>();

		protected abstract void AddMandatoryProperties(Entity entity, PropertyBag list);

	    public void Publish(Entity entity, ISyncEntityContext context)
        {
            PropertyBag properties = GetPropertiesToIndicate(entity, context, PropertiesToCheck);
            // An empty bag means nothing watched has changed, so no indication is sent and
            // AddMandatoryProperties is not called.
            if (properties.Count > 0)
            {
                AddMandatoryProperties(entity, properties);
                publisher.ReportIndication("System.InstanceModified", properties);
            }
        }

        public abstract IEnumerable<string> PropertiesToCheck { get; }

        public virtual IDictionary<string, string[]> AliasPropertyMapping
        {
            get { return aliasPropertyMapping; }
        }

        public virtual IEnumerable<string> PropertiesToIgnore
        {
            get { return propertiesToIgnore; }
        }

        protected virtual bool IsIgnored(Entity entity, EntityProperty changedProperty)
        {
            return false;
        }

        /// <summary>
        /// A property counts only if it is in propertiesToCheck, is present in the context's
        /// changed properties and is flagged Changed. The new value comes from the entity and the
        /// old one from the change's CookedValue. Old values are nested under PreviousProperties,
        /// which is added only when at least one old value was recorded.
        /// </summary>
        public virtual PropertyBag GetPropertiesToIndicate(Entity entity, ISyncEntityContext context, IEnumerable<string> propertiesToCheck)
        {
            IDictionary<string, EntityProperty> changedProperties = context.ChangedProperties;
            var dict = new PropertyBag();
            var prev = new PropertyBag();

            foreach (var propertyName in propertiesToCheck)
            {
                EntityProperty changedProp;
                if (changedProperties.TryGetValue(propertyName, out changedProp))
                {
                    if (changedProp.Changed)
                    {
                        object value = entity.GetPropertyValue(propertyName);
                        if (propertyName == "Status")
                        {
                            // Status is unboxed as an int and sent as its decimal text, so a value
                            // that is not a boxed int throws here.
                            value = ((int)value).ToString().Trim();
                        }
                        if (value is System.DateTime)
                        {
                            // DateTime.MinValue is sent as null rather than as a date.
                            if (value.Equals(System.DateTime.MinValue))
                            {
                                value = null;
                            }
                        }

                        if (PropertiesToIgnore == null || !PropertiesToIgnore.Contains(propertyName))
                        {
                            if (!IsIgnored(entity, changedProp))
                            {
                                dict.Add(propertyName, value);
                                prev.Add(propertyName, changedProp.CookedValue);
                            }
                        }

                        // Aliases are filled even when the property itself was skipped by
                        // PropertiesToIgnore or IsIgnored.
                        foreach (var alias in GetAliasProperties(propertyName))
                        {
                            dict.Add(alias, value);
                            prev.Add(alias, changedProp.CookedValue);
                        }
                    }
                }
            }
            if (prev.Count != 0)
            {
                dict.Add("PreviousProperties", prev);
            }

            return dict;
        }

        /// <summary>
        /// Returns the alias names mapped to the property, or an empty sequence when none are
        /// mapped.
        /// </summary>
        internal IEnumerable<string> GetAliasProperties(string propertyName)
        {
            if (propertyName == null)
            {
                throw new System.ArgumentNullException("propertyName");
            }

            string[] aliases = null;
            AliasPropertyMapping.TryGetValue(propertyName, out aliases);
            return aliases ?? Enumerable.Empty<string>();
        }
    }
}
