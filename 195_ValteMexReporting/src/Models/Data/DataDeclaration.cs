using Data = ValteMex.Reporting.Models.Data; // Nested class reference
using S = ValteMex.Reporting.Models.Selection;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization; // Different use of XML in classes. It was used during c# to java conversion

namespace ValteMex.Reporting.Models.Data
{
    /// <summary>
    /// Declaration of data types and related UI is mostly used to
    ///  build proper user interface on browsing datasource values
    /// </summary>
    [DataContract]
    public class DataDeclaration
    {
        /// <summary>
        /// Primary .NET storage data type. Used instead of DeclType for fields of complexer
        ///  type information than this enum can describe. For example, enum fields or fields
        ///  of composite data type
        /// </summary>
        [DataMember]
        public DataType DataType { get; set; }

        /// <summary>
        /// Base data type that also defines appropriate UI for data.
        ///  Used with simple fields that do not have enums or other
        ///  custom UI specifications
        /// </summary>
        [DataMember]
        public DataDeclarationType DeclType { get; set; }

        /// <summary>
        /// Application specific field name.
        /// </summary>
        [DataMember]
        public string ApplicationType { get; set; }

        /// <summary>
        /// Default transformer for fields like DateTime, ... 
        ///  which have localizable representation
        /// </summary>
        [DataMember]
        public string DefaultTransformId { get; set; }

        /// <summary>
        /// Default measurement unit for this data declaration
        /// </summary>
        [DataMember]
        public string DefaultDataUnitId { get; set; }

        /// <summary>
        /// Default aggregation operator for this data declaration (i.e. field)
        /// </summary>
        [DataMember]
        public S.Aggregate DefaultAggregation { get; set; }

        /// <summary>
        /// Fields marked IsStatistics are such whose values change over time, examples include
        ///  stats (Node|CPU Load) or ChartDataResult (Node|CustomProperty|Some Counter).
        /// </summary>
        [DataMember]
        public bool? IsStatistic { get; set; }

        /// <summary>
        /// Fields marked IsManaged is created, managed and used only by Web UI or Core - e.g. Node.DiskIOCounter
        ///  or Node.MemoryBufferCounter
        /// </summary>
        [DataMember]
        public bool? IsManaged { get; set; }

        /// <summary>
        /// Field marked with IsFilterBy can be used when identifying one particular
        ///  row of an indexed object. Ex: Node.ID for a Chart of node ID
        /// </summary>
        [DataMember]
        public bool? IsFilterBy { get; set; }

        /// <summary>
        /// Field marked with IsGroupBy can be used when grouping rows for aggregation
        /// </summary>
        [DataMember]
        public bool? IsGroupBy { get; set; }

        [DataMember]
        public bool? IsInherited { get; set; }

        /// <summary>
        /// Human readable description, e.g. Data.Field.description in DDS
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Native data units, e.g. %, bits/sec
        /// </summary>
        [DataMember]
        public string Units { get; set; }

        [DataMember]
        public bool? IsFavorite { get; set; }

        /// <summary>
        /// Flags if local time isn't UTC
        /// Now used when column has Day of the week transformer to translate the column correctly
        /// </summary>
        [DataMember]
        public bool? UtcTimeIsInLocalTime { get; set; }

        /// <summary>
        /// Default Preview value for filter's condition.
        /// Used in cases when we don't want to compute some complex expression to show ex. preview text for filter
        /// </summary>
        [DataMember]
        public string PreviewValue { get; set; }

        /// <summary>
        /// A subset of supported values of this field. This could be possible values
        ///  of an enumeration type, or a subset of supported unit identifiers. It is
        ///  expected that client coordinates language and culture so that display
        ///  names of these values can be found from local resources.
        /// </summary>
        public string[] Values { get; set; }

        /// <summary>
        /// Supported maximum value
        /// </summary>
        public string MaxValue { get; set; }

        /// <summary>
        /// Supported minimum value
        /// </summary>
        public string MinValue { get; set; }

        /// <summary>
        /// Sample value. A valid value that could be used to
        ///  populate external test data or application user interfaces.
        /// </summary>
        public string SampleValue { get; set; }
    }
}
