using System.Xml.Linq;
using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Reporting.Impl.Data.Transform
{
    /// <summary>
    /// reader for DataTransformer. A morpher maps values via a set of inputs and configuration.
    /// </summary>
    public class DataTransformReader
    {
        /// <summary>
        /// The serializer is built once per reader and reused for every Read.
        /// </summary>
        private readonly DataContractSerializer _dcs = new DataContractSerializer(typeof (DataTransformer));

        /// <summary>
        /// read from element
        /// </summary>
        /// <param name="elm"></param>
        /// <returns></returns>
        public DataTransformer Read(XElement elm)
        {
            // The element must be a serialized DataTransformer; other shapes throw from
            // ReadObject.
            using (var rdr = elm.CreateReader())
            {
                return (DataTransformer)_dcs.ReadObject(rdr);
            }
        }
    }
}
