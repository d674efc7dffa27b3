/*
 * Represents a compiled query: it describes the result fields, hands out a result reader, and
 * carries flags for caching and for returning the query plan, statistics and logs with the
 * results.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ValteMex.Data.SWQL;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace ValteMex.Data.Query
{
    internal interface IQueryExecutionPlan
    {
        [SuppressMessage("Sonar.CodeSmell", "S2376", Justification = "Not clear what this means and how it could be a problem.")]
        bool Cacheable { get; }

        /// <summary>
        /// The result is declared non-null, so callers may use the returned context without a null
        /// check.
        /// </summary>
        [NotNull]IExecutionCoalescenceContext CreateCurrentExecutionCoalescenceContext();

        IQueryResultReader GetReader();

        XmlReturnFormat ReturnFormat { get; }

        [SuppressMessage("Sonar.CodeSmell", "S2376", Justification = "Not clear what this means and how it could be a problem.")]
        bool ReturnQueryPlan { get; }

        [SuppressMessage("Sonar.CodeSmell", "S2376", Justification = "Not clear what this means and how it could be a problem.")]
        bool ReturnQueryStats { get; }

        [SuppressMessage("Sonar.CodeSmell", "S2376", Justification = "Not clear what this means and how it could be a problem.")]
        bool ReturnLogs { get; }

        [NotNull]IReadOnlyList<FieldMetadata> FieldMetadata { get; }

        /// <summary>
        /// Writes the physical plan to the given writer, which must not be null.
        /// </summary>
        void DumpPhysicalQueryPlan([NotNull]XmlWriter writer);

        [Obsolete("TODO: to be re-factored and removed.")]ISelectStatement Query { get; }
    }
}
