using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Data
{
    /// <summary>
    /// Model of report sub-context
    /// </summary>
    [DataContract]
    public class ReportSubContext
    {
        /// <summary>
        /// Name-Value context values
        /// </summary>
        [DataMember]
        public ContextValue[] Values { get; set; }
    }

    /// <summary>
    /// Model of report context key-value items
    /// </summary>
    [DataContract]
    public class ContextValue
    {
        /// <summary>
        /// Name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Value
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }
}
