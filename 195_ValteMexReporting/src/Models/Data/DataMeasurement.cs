using System.Xml.Linq;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization; // Different use of XML in classes. It was used during c# to java conversion
using P = ValteMex.Reporting.Models.Presentation;

namespace ValteMex.Reporting.Models.Data
{
    /// <summary>
    /// One kind of measurement, such as data size or time, with the units it can be shown in.
    /// </summary>
    [DataContract]
    public class DataMeasurement
    {
        /// <summary>
        /// Full unit id is prefix, separator and suffix; for example, prefix "data" and suffix "b"
        /// give "data/b".
        /// </summary>
        public const char UnitIdSeparator = '/';

        /// <summary>
        /// Unique identifier for the measurement type, e.g. "data", "time" or "speed". Should be fully qualified
        ///  with a global namespace unless implemented by core code.
        /// </summary>
        [DataMember]
        public string UnitIdPrefix { get; set; }

        /// <summary>
        /// Name of observable type, e.g. "DD.Measurement_DataSize_DisplayName"
        /// </summary>
        [DataMember]
        public string DisplayNameToken { get; set; }

        /// <summary>
        /// String that identifies an external class from which an instance can be created.
        ///  The form is AssemblyFilename#TypeString, for example "test.dll#test.TestMeasurer"
        /// </summary>
        [DataMember]
        public string CodeBase { get; set; }

        /// <summary>
        /// Each unit's Threshold picks the preferred unit for a value.
        /// </summary>
        [DataMember]
        public DataUnit[] Units { get; set; }

        /// <summary>
        /// XML element for storing configuration for the provider
        /// </summary>
        public XElement Config { get; set; }

        /// <summary>
        /// Actual implementation instance. This is null if <see cref="CodeBase"/> cannot be instantiated
        /// </summary>
        public IMeasurementScale ScaleProvider { get; internal set; }
    }

    [DataContract]
    public class DataUnit
    {
        /// <summary>
        /// Portion of symbol unique identifierfor the descendant of a particular measurement type,
        ///  e.g. "b" (bytes), "s" (seconds), or "m" (meter).
        /// </summary>
        [DataMember]
        public string UnitIdSuffix { get; set; }

        /// <summary>
        /// For example, "DD.Unit.Seconds.DisplayName". This name token is resolved to a specific resource string
        /// </summary>
        [DataMember]
        public string DisplayNameToken { get; set; }

        /// <summary>
        /// For example, "f2" C# format token for floating-point with 2 decimal places
        /// </summary>
        [DataMember]
        public string FormatToken { get; set; }

        /// <summary>
        /// If absolute value of data used with this unit is greater or equal to this threshold,
        ///   this unit is to be preferred
        /// </summary>
        [DataMember]
        public double Threshold { get; set; }
    }
}
