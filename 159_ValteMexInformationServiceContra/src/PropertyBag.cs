using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Named values passed to and from the information service: entity properties to create or
    /// update, query parameters, and the properties of an indication.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice")]
    public class PropertyBag : Dictionary<string, object>
    {
        public PropertyBag()
        {
        }

        /// <summary>
        /// Copies the given properties; later changes to either side do not show in the other.
        /// </summary>
        public PropertyBag(IDictionary<string, object> properties) : base(properties)
        {
        }

        protected PropertyBag(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
