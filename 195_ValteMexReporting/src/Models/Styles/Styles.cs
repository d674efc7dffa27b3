/*
 * Serializable style records for report rendering: font styling, per-side padding, and cell
 * styling that combines borders, padding, font, text alignment and background colors. Nullable
 * numbers and flags let an unset value stay distinct from zero or false.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Styles
{
    [DataContractAttribute]
    public class FontStyling
    {
        [DataMemberAttribute]
        public Guid       RefId { get; set; }
        [DataMemberAttribute]
        public String DisplayName { get; set; }
        [DataMemberAttribute]
        public String FontName { get; set; }
        [DataMemberAttribute]
        public String Color { get; set; }

        [DataMemberAttribute]
        public Int32? PxHeight  { get; set; }
        [DataMemberAttribute]
        public Boolean? Boldface { get; set; }
        [DataMemberAttribute]
        public Boolean? Italics  { get; set; }
    }

    /// <summary>
    /// Lacks the data contract attribute, so data contract serialization handles it as a plain type
    /// and writes each public read-write property.
    /// </summary>
    public class PaddingStyling
    {
        [DataMemberAttribute]
        public Int32? Top { get; set; }
        [DataMemberAttribute]
        public Int32? Right { get; set; }
        [DataMemberAttribute]
        public Int32? Bottom { get; set; }
        [DataMemberAttribute]
        public Int32? Left { get; set; }
    }

    [DataContractAttribute]
    public class CellStyling
    {
        [DataMemberAttribute]
        public Guid       RefId { get; set; }
        [DataMemberAttribute]
        public String DisplayName { get; set; }
        [DataMemberAttribute]
        public BorderStyling Borders { get; set; }
        [DataMemberAttribute]
        public PaddingStyling Padding { get; set; }
        [DataMemberAttribute]
        public FontStyling Font { get; set; }
        [DataMemberAttribute]
        public TextAlignment TextAlign { get; set; }
        /// <summary>
        /// Colors are kept as strings and are not parsed here.
        /// </summary>
        [DataMemberAttribute]
        public String BackgroundColor      { get; set; }
        [DataMemberAttribute]
        public String ZebraBackgroundColor { get; set; }
    }
}
