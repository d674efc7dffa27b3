/*
 * Describes a change to a web resource placed on a view. Both constructors reject null arguments
 * and flatten the resource and its view into one bag; only the second also builds an old bag.
 * CheckProperties lists the changed keys for Updated indications. GetSourceInstanceProperties
 * returns the resource and view identity plus those changes, and adds PreviousProperties only when
 * at least one key changed.
 */
using System;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class ResourceIndication : Indication
    {
        public PropertyBag ResourceProperties { get; private set; }

        public PropertyBag OldResourceProperties { get; private set; }

        public PropertyBag ChangedProperties { get; private set; }

        public ResourceIndication(IndicationType indicationType, WebResource resource, WebView view)
            : base(indicationType)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            // No old bag exists here, so an Updated indication built this way treats every
            // property as changed, each with a null previous value.
            ResourceProperties = GetResourceProperties(resource, view);
            ChangedProperties = CheckProperties();
        }

        public ResourceIndication(IndicationType indicationType, WebResource resource, WebResource oldResource, WebView view, WebView oldView)
            : base(indicationType)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            if (oldResource == null)
            {
                throw new ArgumentNullException(nameof(oldResource));
            }

            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            if (oldView == null)
            {
                throw new ArgumentNullException(nameof(oldView));
            }

            ResourceProperties = GetResourceProperties(resource, view);
            OldResourceProperties = GetResourceProperties(oldResource, oldView);
            ChangedProperties = CheckProperties();
        }

        public override PropertyBag GetSourceInstanceProperties()
        {
            PropertyBag basicProperties = new PropertyBag();

            basicProperties.Add("InstanceType", "Orion.Resources");

            // Always true for instances made by these constructors, and the indexers read keys
            // that GetResourceProperties always adds.
            if (ResourceProperties != null)
            {
                basicProperties.Add("ResourceID", ResourceProperties["ResourceID"]);
                basicProperties.Add("ResourceTitle", ResourceProperties["ResourceTitle"]);
                basicProperties.Add("ViewID", ResourceProperties["ViewID"]);
                basicProperties.Add("ViewTitle", ResourceProperties["ViewTitle"]);
            }

           // ChangedProperties is never null at this point because both constructors call
           // CheckProperties.
           PropertyBag previousProperties = new PropertyBag();

            // set the real change
            foreach (var property in ChangedProperties)
            {
                if (!basicProperties.ContainsKey(property.Key))
                {
                    basicProperties.Add(property.Key, property.Value);
                }

                if (OldResourceProperties == null) previousProperties.Add(property.Key, null);
                else previousProperties.Add(property.Key, OldResourceProperties.ContainsKey(property.Key) ? OldResourceProperties[property.Key] : null);
            }

            // Example: a resource moved from column 1 to column 2 gives ViewColumn 2 in the result
            // and PreviousProperties {ViewColumn: 1}; with no change the key is left out.
            if (previousProperties.Count > 0)
            {
                basicProperties.Add("PreviousProperties", previousProperties);
            }

            return basicProperties;
        }

        /// <summary>
        /// The view contributes its ID and full title, and the resource contributes its ID, titles,
        /// position and column, the column under the key ViewColumn.
        /// </summary>
        private PropertyBag GetResourceProperties(WebResource resource, WebView view)
        {
            PropertyBag properties = new PropertyBag();

            properties.Add("ResourceID", resource.ID);
            properties.Add("ResourceTitle", resource.Title);
            properties.Add("ResourceSubTitle", resource.SubTitle);
            properties.Add("ViewID", view.ID);
            properties.Add("ViewTitle", view.ViewFullTitle);
            properties.Add("Position", resource.Position);
            properties.Add("ViewColumn", resource.Column);

            return properties;
        }

        /// <summary>
        /// Returns an empty bag unless the type is Updated. In that case a current key is changed
        /// when the old bag is null, lacks the key, or holds a value that is unequal by Equals.
        /// </summary>
        private PropertyBag CheckProperties()
        {
            PropertyBag result = new PropertyBag();

            if (indicationType == Indications.IndicationType.Updated && ResourceProperties != null)
            {
                foreach (var property in ResourceProperties)
                {
                    if (OldResourceProperties == null || !OldResourceProperties.ContainsKey(property.Key) || (property.Value == null && OldResourceProperties[property.Key] != null) || (property.Value != null && !property.Value.Equals(OldResourceProperties[property.Key])))
                    {
                        result.Add(property.Key, property.Value);
                    }
                }
            }

            return result;
        }
    }
}
