using S = ValteMex.Reporting.Models.Selection;
using Styles = ValteMex.Reporting.Models.Styles;
using P = ValteMex.Reporting.Models.Presentation;
using System;
using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Reporting.Models.Tables
{
    /// <summary>
    /// One column of a report table; how it is sized and which value it shows depend on which of
    /// its optional members are set.
    /// </summary>
    [DataContract]
    public class TableColumn
    {
        [DataMember]
        public Guid RefId { get; set; }

        [DataMember]
        public S.Field Field { get; set; }

        /// <summary>
        /// Name of datasource property
        ///  If filled, its used as default for Field
        /// </summary>
        [DataMember]
        public string PropertyName { get; set; }

        /// <summary>
        /// Display name string, same as BK.Field would have.
        /// Unlike the BK.Field type, we can't change reference to the static
        ///  caption type since the BK has procedural runtime references. Instead,
        ///  serialize the actual needed caption.
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// If set, used instead of percent width define width of column.
        /// </summary>
        [DataMember]
        public int? FixedWidth { get; set; }

        /// <summary>
        /// If set, used as percent of whole width to define width of column.
        /// </summary>        
        [DataMember]
        public double? PercentWidth { get; set; }

        [DataMember]
        public Styles.CellStyling CellStyle { get; set; }
        
        [DataMember]
        public Styles.CellStyling HeaderStyle { get; set; }

        /// <summary>
        /// Null means the column has no summary cell.
        /// </summary>
        [DataMember]
        public TableColumnSummary Summary { get; set; }

        /// <summary>
        /// Identifier of the transformer applied to the column values before they are presented.
        /// </summary>
        [DataMember]
        public string TransformId { get; set; }

        [DataMember]
        public bool IsHidden { get; set; }

        [DataMember]
        public bool IsHTMLTagsAllowed { get; set; }

        /// <summary>
        /// Values out of range in output can be considered as wrong by client
        /// </summary>
        [DataMember]
        public ValidRange ValidRange { get; set; }

        /// <summary>
        /// Column name in DataSource e.g. Nodes_NodeName, Alerts_AlertName. If set it's used instead of Field, PropertyName, FixedWidth & PercentWidth
        /// </summary>
        [DataMember]
        public string DataColumnName { get; set; }
        
        /// <summary>
        /// Presenters are applied to the cell value; each reference may override the presenter's
        /// default configuration.
        /// </summary>
        [DataMember]
        public P.PresenterRef[] Presenters { get; set; }
    }

    /// <summary>
    /// Summary cell of a column: the aggregate to compute and the style to draw it with.
    /// </summary>
    [DataContract]
    public class TableColumnSummary
    {
        [DataMember]
        public Styles.CellStyling CellStyle { get; set; }

        [DataMember]
        public S.Aggregate Calculation { get; set; }
    }

    /// <summary>
    /// Full table definition; RefId and the display titles are inherited from ConfigurationData.
    /// </summary>
    [DataContract]
    public class TableConfiguration : ConfigurationData
    {
        [DataMember]
        public S.Field TimeField { get; set; }

        [DataMember]
        public TableColumn[] Columns { get; set; }

        [DataMember]
        public S.Filter Filter { get; set; }

        /// <summary>
        /// Each entry points at a column or field through its QFieldRefID.
        /// </summary>
        [DataMember]
        public S.SortEntry[] Sorts { get; set; }

        [DataMember]
        public S.DataSummarizeMode SummarizeMode { get; set; }

        /// <summary>
        /// Order matters: the first entry is the outermost grouping level.
        /// </summary>
        [DataMember]
        public TableIndentEntry[] Indents { get; set; }

        /// <summary>
        /// Default styling applied to all rows and cells. Column and header styling is applied on top
        ///  of this. Indent level heading styling is applied on top of column header styling.
        /// </summary>
        [DataMember]
        public Styles.CellStyling DefaultStyle { get; set; }
    }

    /// <summary>
    /// One grouping level; a new heading starts whenever the value in ColumnId changes.
    /// </summary>
    [DataContract]
    public class TableIndentEntry
    {
        /// <summary>
        /// The column whose values are used as indent criteria
        /// </summary>
        [DataMember]
        public Guid ColumnId { get; set; }

        /// <summary>
        /// Styling applied (on top of column header style) when entering a new indent level
        /// </summary>
        [DataMember]
        public Styles.CellStyling HeaderStyle { get; set; }

        /// <summary>
        /// If present, a summary row is added with summary calculation and style of each column
        /// </summary>
        [DataMember]
        public bool IncludeSummaryRow { get; set; }
    }
}
