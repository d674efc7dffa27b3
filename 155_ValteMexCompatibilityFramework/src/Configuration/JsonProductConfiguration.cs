/*
 * Mirrors the JSON read by ProductDescription.CreateFromJson; PropertyBag starts empty so it is
 * non-null when the JSON omits it.
 */
using System.Collections.Generic;

namespace ValteMex.Compatibility.Framework.Configuration
{
    public class JsonProductConfiguration
    {
        public string ProductId { get; set; }
        public string Version { get; set; }
        public Dictionary<string, object> PropertyBag { get; set; }

        public JsonProductConfiguration()
        {
            PropertyBag = new Dictionary<string, object>();
        }
    }
}
