using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.Reporting.Models.Selection
{
    /// <summary>
    /// Expression and limit applied to a selection.
    /// </summary>
    [DataContract]
    public class Filter
    {
        [DataMember]
        public Expr Expression { get; set; }

        [DataMember]
        public Limit Limit { get; set; }

        /// <summary>
        /// Returns shallow copy of this instance
        /// </summary>
        /// <returns>shallow copy of this instance</returns>
        /// <exception cref="InvalidCastException">thrown when cast failed</exception>
        public Filter ShallowCopy()
        {
            // Expression and Limit are shared with the copy, so changing them changes both.
            return this.MemberwiseClone() as Filter;
        }
    }
}
