using System;
using System.Runtime.Serialization;
using ValteMex.Internationalization;
using ValteMex.Reporting.Properties;

namespace ValteMex.Reporting.Models.Selection
{
    // Public API Reporting (Restricted)Rev001
    [DataContract]
    [LocalizedByResource(typeof(Resources), nameof(Ordering))]
    public enum Ordering
    {
        [EnumMember]
        NotSpecified = 0,
        [EnumMember]
        Ascending = 1,
        [EnumMember]
        Descending = 2
    }

    // Public API Reporting (Restricted)Rev001
    public enum DynamicSelectionType
    {
        /// <summary>
        /// This enum carries no DataContract attribute, so the EnumMember marks do not take effect.
        /// </summary>
        [EnumMember]
        Undefined = 0,
        [EnumMember]
        Simple = 1,
        [EnumMember]
        Advanced = 2
    }

    // Public API Reporting (Restricted)Rev001
    [DataContract]
    public enum LimitMode
    {
        [EnumMember]
        ShowAll = 0, // No TOP 
        /// <summary>
        /// The row limit is the smaller of LimitValue and the fast preview count.
        /// </summary>
        [EnumMember]
        TopEntries = 1, // Math.Min(LimitValue, Config.FastPreview
        /// <summary>
        /// LimitValue is a percent of the full row count, again capped by the fast preview count.
        /// </summary>
        [EnumMember]
        TopPercent = 2  // Math.Min(LimitValue% * MaxRows, Config.FastPreview
    }

    [DataContract]
    [LocalizedByResource(typeof(Resources), nameof(Aggregate))]
    public enum Aggregate
    {
        /// <summary>
        /// NotSpecified means no aggregate is set, and it is the default zero value.
        /// </summary>
        [EnumMember]
        NotSpecified = 0,
        [EnumMember]
        Sum = 1,
        [EnumMember]
        Count = 2,
        [EnumMember]
        Average = 3,
        [EnumMember]
        Min = 4,
        [EnumMember]
        Max = 5,
        [EnumMember]
        CountDistinct = 6
    }

    /// <summary>
    /// How Data Should be summarized over TimeFrame
    /// 
    /// Controls SQL Server Report query that are generated to query 
    /// Entity Datatables.
    /// </summary>
    [DataContract]
    [LocalizedByResource(typeof(Resources), nameof(DataSummarizeMode))]
    public enum DataSummarizeMode
    {
        /// <summary>
        /// Each mode sets the time step used when rows are grouped by time; NoDataSummarization
        /// returns rows without grouping.
        /// </summary>
        [EnumMember]
        NoDataSummarization = 0,  //  Timestep = N/A
        [EnumMember]
        ByHour = 1,               //  Timestep = 1 Hour
        [EnumMember]
        ByDay = 2,                //  Timestep = 1 Day
        [EnumMember]
        ByWeek = 3,               //  Timestep = 1 Sunday morning - 7 days
        [EnumMember]
        ByMonth = 4,              //  Timestep = 1 day of month at begging of month - 1 < 31 days
        [EnumMember]
        ByQuarter = 5,            //  Timestep = First day of quarter at time of begging of quarter
        [EnumMember]
        ByYear = 6,               //  Timestep = First day of year at time of begging of year.
        /// <summary>
        /// This groups by weekday alone, so the same weekday in different weeks falls together.
        /// </summary>
        [EnumMember]
        ByDayOfWeek = 7,          //  Time step = Sunday-Saturday no time component.
    }

    // Public API Reporting (Restricted)Rev001
    [DataContract]
    public enum CardinalityType
    {
        [EnumMember]
        Zero = 0,
        [EnumMember]
        Single = 1,
        [EnumMember]
        Many = 2
    }

    // Public API Reporting (Restricted)Rev001
    public enum DataSourceType
    {
        /// <summary>
        /// Like DynamicSelectionType, this has no DataContract attribute.
        /// </summary>
        [EnumMember]
        Undefined = 0,
        [EnumMember]
        Dynamic = 1,
        [EnumMember]
        CustomSWQL = 2,
        [EnumMember]
        CustomSQL = 3,
        [EnumMember]
        Entities = 4
    }
    // Public API Reporting (Restricted)Rev001
    [DataContract]
    public enum FilterMode
    {
        [EnumMember]
        ExpressionTree = 0,
        [EnumMember]
        CustomSWQL = 1,
        [EnumMember]
        LegacySQL = 2
    }
    // Public API Reporting (Restricted)Rev001
    [DataContract]
    public enum ExprType
    {
        /// <summary>
        /// Operator subnodes arranged depends on operator arity, ex: 
        /// Unary operators `Not` and `Nand` have one subnode, special
        /// unary operator `Scalar` has no subnodes, Other operators are binary
        /// and have two subnodes each. Note that operators that are by defalt
        /// commutative (or anticommutative??) are not required to proven in 
        /// the left to right order.
        /// </summary>
        [EnumMember]
        Operator = 0,

        /// <summary>
        /// Field nodes are a leafs, implicit order is left to right.
        /// Field nodes MUST have non-empty value.
        /// </summary>
        [EnumMember]
        Field = 1,

        /// <summary>
        /// Constant value does not admit nested expression
        /// Constant nodes MUST have non-empty value.
        /// </summary>
        [EnumMember]
        Constant = 2,

        /// <summary>
        /// ColString value does not admit nested expression.
        /// ColString nodes MUST have non-empty value.
        /// </summary>
        [EnumMember]
        ConstantInline = 3
    }
}
