using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Data
{
    /// <summary>
    /// A numeric value together with the unit it is expressed in.
    /// </summary>
    [DataContract]
    public class DataObservation
    {
        [DataMember]
        public double Value { get; set; }

        /// <summary>
        /// Must correspond to either the Unit.UnitIdSuffix property or DataMeasurementType.UnitIdPrefix - UnitIdSuffix
        /// </summary>
        [DataMember]
        public string DataUnitId { get; set; }
    }
}
