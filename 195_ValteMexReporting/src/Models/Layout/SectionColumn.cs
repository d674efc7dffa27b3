/*
 * Serializable description of one column in a section: optional pixel or percent width, border
 * styling, gutter, title, subtitle and the cells it contains.
 */
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Layout
{
    /// <summary>
    /// Column in a section, see <see cref="SectionMarker.Columns"/>
    /// </summary>
    [DataContract]
    public class SectionColumn
    {
        [DataMember]
        public System.Guid RefId { get; set; }

        /// <summary>
        /// Both width properties are nullable, so either, both or neither may be given.
        /// </summary>
        [DataMember]
        public int? PixelWidth { get; set; }

        /// <summary>
        /// Col.class="Width26%" => 26
        /// </summary>
        [DataMember]
        public int? PercentWidth { get; set; }

        [DataMember]
        public Styles.BorderStyling BorderStyle { get; set; }

        [DataMember]
        public int? ColumnGutter { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Subtitle { get; set; }

        /// <summary>
        /// Left null when deserialized data has no cells.
        /// </summary>
        [DataMember]
        public SectionCell[] Cells { get; set; }
    }
}
