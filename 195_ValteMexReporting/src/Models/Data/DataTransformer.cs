/*
 * Serializable description of a data transformer. Only the identifier, the two display tokens and
 * CodeBase carry DataMember, so DataContract serialization leaves out Config and
 * TransformProvider.
 */
using System.Xml.Linq;
using System.Runtime.Serialization;
using P = ValteMex.Reporting.Models.Presentation;

namespace ValteMex.Reporting.Models.Data
{
    /// <summary>
    /// Polymorphic class to define transformers
    /// </summary>
    [DataContract]
    public class DataTransformer
    {
        [DataMember]
        public string TransformId { get; set; }

        [DataMember]
        public string DisplayNameToken { get; set; }

        [DataMember]
        public string CategoryDisplayNameToken { get; set; }

        [DataMember]
        public string CodeBase { get; set; }

        public XElement Config { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly can attach the provider instance.
        /// </summary>
        public IDataTransformer TransformProvider { get; internal set; }
    }
}
