using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Layout;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Tables;
using ValteMex.Reporting.Models.Timing;
using ValteMex.Reporting.Properties;

namespace ValteMex.Reporting
{
    /// <summary>
    /// Represents the entry points to Orion Entity Database
    /// </summary>
    [ImplementByCoreOnly]
    public interface IDataTableQuery
    {
        /// <summary>
        /// Query settings; Reset and Validate apply to them before Query or QueryCommandText run.
        /// </summary>
        Filter Filter { get; set; }
        IEnumerable<QField> Fields { get; set; }
        IEnumerable<SortEntry> Sorting { get; set; }
        IEnumerable<FieldRef> TimeFields { get; set; }
        ITimeFrame TimeFrame { get; set; }
        TimeSpan? CustomSummarizePeriod { get; set; }
        DataSummarizeMode SummarizeMode { get; set; }
        DateTimeKind ProjectionDateTimeKind { get; set; }
        TimeSpan QueryTimeout { get; set; }
        EntitiesLimit EntitiesLimit { get; set; }
        void Reset();
        void Validate();
        ReportDataTable Query();
        String QueryCommandText();
        Field GetMetaData(string fieldRef);
    }

    public interface IDataSourceFieldProvider
    {
        IEnumerable<FieldsGroup> GetGroups();
        IEnumerable<FieldsCategory> GetCategories(string groupId);
        IEnumerable<FieldsCategory> GetCategories();
        IEnumerable<Field> GetFields(string categoryId);
        IEnumerable<Field> GetFields();
        Field GetField(string fieldRefID);
        /// <summary>
        /// Try methods give false and an out field instead of failing when a reference is unknown.
        /// </summary>
        Boolean TryGetField(FieldRef fieldRef, out Field field);
        Boolean TryGetTimeField(FieldRef fieldRefId, out Field field);
        IEnumerable<Field> GetDataSeriesFields(FieldRef fieldRefId);
        IEnumerable<Field> GetAncestorDisplayNameFields(FieldRef fieldRefId);
        Boolean IsAccessibleFrom(string sourceEntityName, FieldRef fieldRefId);
    }

    /// <summary>
    /// Represents a transformation (function) defined by application developer or Core,
    /// another interface is required for UI design regarding this transformation.
    /// </summary>
    public interface IDataTransformer
    {
        // Why not via constructor? Because lack of specific syntax in WCF interface
        void Init(DataTransformer transformer);
        /// <summary>
        /// Init must be called first, since no constructor arguments can be passed.
        /// </summary>
        Type GetOuputType();
        FieldRef[] GetRequiredProperties();
        Object Transform(object[] queriedValues, int[] ordinals);
        /// <summary>
        /// The ordinals give the place in the queried row of each value listed by
        /// GetRequiredProperties.
        /// </summary>
        Func<object[], object> GetTransformDelegate(Type[] valueType, int[] ordinals);
        IDataAggregator GetAggregator(Type[] valueType, int[] ordinals, Aggregate mode);
    }

    [ImplementByCoreOnly]
    public interface IReportCell
    {
        /// <summary>
        /// Returns a new context object, to be passed back in initialize
        /// </summary>
        /// <returns></returns>
        IReportSubContext GetNewContext();
        /// <summary>
        /// Configures the parser instance
        /// </summary>
        /// <param name="cell">The XML node with the configuration values</param>
        void Setup(SectionCell cell, IReportContext report, String prefix);
        /// <summary>
        /// Called immediately before @HandelData call, allows the subreporter to do any modification necisary to perform the query.
        /// </summary>
        /// <param name="tfid"></param>
        /// <param name="defaultSource"></param>
        void Initialize(IReportSubContext context);
        /// <summary>
        /// Renders the resullt of the handle data call and returns it.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="error"></param>
        void Render(IRenderCellContext host, HtmlTextWriter control);
    }

    /// <summary>
    /// Reset clears the state, Load fills it from context values, and Validate gives key and
    /// message pairs, with none meaning it is valid.
    /// </summary>
    public interface IReportSubContext
    {
        void Reset();
        void Load(IEnumerable<ContextValue> values);
        IEnumerable<KeyValuePair<String, String>> Validate();
    }

    [ImplementByCoreOnly]
    public interface IRenderContext
    {
        Int32? PageWidth { get; }

        void IncludeFile(String path);
        void IncludeCssContent(String css);
        void IncludeJavascriptContent(String js);
    }
    [ImplementByCoreOnly]
    public interface IRenderCellContext
    {
        Int32? ContainerWidth { get; }

        void AddCssClass(String name);
        void RemoveCssClass(String name);
        void AddStyleRule(String ruleName, String ruleValue);
        /// <summary>
        /// The DataSource and TimeFrame arguments are ids, not objects.
        /// </summary>
        void RenderCellHeader(HtmlTextWriter writer, String title, String subtitle, Guid DataSource, Guid TimeFrame);
    }

    #region Web Specific API extentions

    [ImplementByCoreOnly]
    public interface IReportContext
    {
        ValteMex.Reporting.Models.Report Configuration { get; }
        Guid SessionCacheId { get; }

        /// <summary>
        /// Reserve `n` cell prefixes.
        /// </summary>
        /// <param name="n">Number of cell prefixes to reserve</param>
        /// <returns>First reserved prefix value</returns>
        Int32 ReservePrefixes(Int32 n);
        /// <summary>
        /// When set, this caps the row count for quick previews.
        /// </summary>
        Int32? FastPreviewCount { get; }
        IRenderContext RenderContext { get; }
        ConfigurationData GetConfig(Guid configId);
        DataSource GetDataSource(Guid dataSourceId);
        /// <summary>
        /// A query source is built for each pair of data source and time frame.
        /// </summary>
        IDataTableQuery GetQuerySource(Guid dataSourceId, Guid timeFrameId);
        /// <summary>
        /// Get local DataPresenter and Transformer repositories
        /// </summary>
        IDataTransformRepository DataTransformationRepository { get; }
        IDataPresenterRepository DataPresenterRepository { get; }
    }
    #endregion
}
