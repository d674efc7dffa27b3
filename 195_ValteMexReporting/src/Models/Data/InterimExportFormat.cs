using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Data
{
    /// <summary>
    /// This class is used to send data as JSON from ValteMexEntities to Orion Website
    /// </summary>
    [DataContract]
    public class InterimExportFormat
    {
        /// <summary>
        /// Properties which are set on data Form
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Properties { get; set; }

        /// <summary>
        /// Column captions, in the same order as the values in each row.
        /// </summary>
        [DataMember]
        public string[] Headers { get; set; }

        /// <summary>
        /// Contains rows of format: [property_1, property_2, .... property_hideen_1, property_2, hidden_3...]
        ///  PresentationHint contains information about the lengths of displayed range and its offset
        /// </summary>
        [DataMember]
        public List<object[]> Rows { get; set; }

        public static class PropertyNames
        {
            // DataTable Properties
            public const string Title = "Title";
            public const string Subtitle = "Subtitle";
        }
    }
}
