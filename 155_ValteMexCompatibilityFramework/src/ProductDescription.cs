/*
 * Describes a product by id, version and a free-form property bag, and can be built from JSON
 * through JsonProductConfiguration.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using ValteMex.Compatibility.Framework.Configuration;

namespace ValteMex.Compatibility.Framework
{
    [DataContract]
    public class ProductDescription
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public ProductVersion Version { get; set; }

        [DataMember]
        public Dictionary<string, object> PropertyBag { get; set; }

        /// <summary>
        /// Both constructors leave PropertyBag as an empty dictionary, so callers and subclasses
        /// can add entries without a null check; DataContractSerializer runs no constructors, so
        /// after that kind of deserialization PropertyBag holds only what the data supplied.
        /// </summary>
        public ProductDescription()
        {
            PropertyBag = new Dictionary<string, object>();
        }
        public ProductDescription(string productId, ProductVersion version) 
        {
            Id = productId;
            Version = version;
            PropertyBag = new Dictionary<string, object>();
        }

        public static ProductDescription CreateFromJson(string jsonDescription)
        {
            var serializer = new JavaScriptSerializer();
            JsonProductConfiguration config = serializer.Deserialize<JsonProductConfiguration>(jsonDescription);

            // A null deserialization result means the text held no product object, and the
            // exception message includes the input text.
            if (config == null)
                throw new InvalidDataException(
                    string.Format("Provided json does not describe any product. Json value: {0}", jsonDescription));

            // Version is parsed from the JSON string by ProductVersion, and the deserialized
            // dictionary itself becomes this description's PropertyBag.
            return new ProductDescription
            {
                Id = config.ProductId, 
                Version = new ProductVersion(config.Version), 
                PropertyBag = config.PropertyBag
            };
        }
    }
}
