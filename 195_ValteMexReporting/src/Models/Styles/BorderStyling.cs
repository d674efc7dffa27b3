using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Styles
{
    /// <summary>
    /// Border widths in px per edge, with one colour for all edges; a null edge is left unset.
    /// </summary>
    [DataContractAttribute]
    public class BorderStyling
    {
        [DataMemberAttribute]
        public String Color { get; set; }
        [DataMemberAttribute]
        public Int32? Top { get; set; }
        [DataMemberAttribute]
        public Int32? Right { get; set; }
        [DataMemberAttribute]
        public Int32? Bottom { get; set; }
        [DataMemberAttribute]
        public Int32? Left { get; set; }
    }
}
