/*
 * Declares three enums used by query expressions: aggregate operations, comparison kinds and date
 * intervals. None sets explicit values, so each member's underlying number is its declaration
 * position starting at zero. Reordering or inserting members therefore renumbers the members that
 * follow and breaks anything that relies on the numeric value.
 */
using System;
using System.Runtime.ConstrainedExecution;
using ValteMex.Data.Entity.SchemaModel.Implementation;
using ValteMex.Data.SWQL;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// Describes all the aggregate operations supported
    /// </summary>
    [SuppressMessage("Sonar.CodeSmell", "S4040", Justification = "Compatibility reasons.")]
    [SuppressMessage("Microsoft.Naming", "CA1717: Only FlagsAttribute enums should have plural names", 
        Justification = "Compatibility reasons.")]
    public enum AggregateType
    {
        /// <summary>
        /// Count is 0, so a default-initialised AggregateType field reads as Count.
        /// </summary>
        Count,
        Sum,
        Avg,
        Max,
        Min
    }

    /// <summary>
    /// The different kinds of comparisons between operands
    /// </summary>
    [SuppressMessage("Sonar.CodeSmell", "S3242",
        Justification = "The enum is tightly related to an Expression (child class to their parent) which contains (i.e. will instantiate) an instance of this enum " +
                        "via its constructor parameter,[SwisRepoLocation] and thus resulting cyclomatic dependency. This is accepted to avoid adding new file to the project with another deemed not strictly necessary."
        )]
    public enum ComparisonKind
    {
        /// <summary>
        /// Lower is 0, so a default-initialised ComparisonKind reads as Lower rather than Equal;
        /// Equal is 3.
        /// </summary>
        Lower,
        NotLower,
        LowerOrEqual,
        Equal,
        NotEqual,
        GreaterOrEqual,
        Greater,
        NotGreater,
        In,
        NotIn
    }
    /// <summary>
    /// Date Intervals supported
    /// </summary>
    [SuppressMessage("Sonar.CodeSmell", "S4040", Justification = "Compatibility reasons.")]
    [SuppressMessage("Sonar.CodeSmell", "S3242",
        Justification = "The enum is tightly related to an Expression (child class to their parent) which contains (i.e. will instantiate) an instance of this enum " +
                        "via its constructor parameter,[SwisRepoLocation] and thus resulting cyclomatic dependency. This is accepted to avoid adding new file to the project with another deemed not strictly necessary."
        )]
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Compatibility reasons.")]
    public enum DateInterval
    {
        /// <summary>
        /// Millisecond is 0 and the values rise with unit length up to Year at 7, so comparing the
        /// numeric values orders intervals by unit size.
        /// </summary>
        Millisecond,
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year
    }
}
