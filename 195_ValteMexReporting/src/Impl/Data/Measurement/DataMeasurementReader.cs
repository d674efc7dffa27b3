/*
 * Deserializes a DataMeasurement from an XML element, using a DataContractSerializer that is built
 * once per reader instance and reused for every Read call.
 */
using System.Xml.Linq;
using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Measurement Reader
    /// </summary>
    public class DataMeasurementReader
    {
        private readonly DataContractSerializer _dcs = new DataContractSerializer(typeof (DataMeasurement));

        /// <summary>
        /// Read from element
        /// </summary>
        /// <param name="elm"></param>
        /// <returns></returns>
        public DataMeasurement Read(XElement elm)
        {
            using (var rdr = elm.CreateReader())
            {
                // The element's name and namespace must match the DataMeasurement data contract,
                // otherwise ReadObject throws.
                return (DataMeasurement)_dcs.ReadObject(rdr);
            }
        }
    }
}
