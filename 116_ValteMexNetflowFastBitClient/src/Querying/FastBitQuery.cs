using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;

using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client.Querying {
    /// <summary>
    /// Holds the parts of one query and turns them into a FastBitSerializableQuery; a non-empty
    /// having clause wraps the query in an outer query that applies it.
    /// </summary>
    public sealed class FastBitQuery
    {
        /// <summary>
        /// Initializes a new instance of the FastBitQuery class.
        /// </summary>
        public FastBitQuery() {
            // All lists start empty rather than null so the text builders can always iterate them;
            // FromClause must be set before GetSerializableQuery is called, since it is read
            // without a null check.
            SelectClause = new List<FastBitSelectElement>();
            OrderByClause = new List<FastBitOrderByElement>();
            FromClause = null;
            WhereClause = new FastBitWhereClause();
            HavingClause = new FastBitWhereClause();
            // -1 means no limit.
            Limit = -1;
            WithRollup = false;
            LimitMappingValues = new List<string>();
        }
        public List<FastBitSelectElement> SelectClause { get; private set; }
        /// <summary>
        /// Returns select clause elements as columns with aliases separated by comma, i.e.
        /// for query "SELECT a AS aa, b AS bb FROM table" returns "a AS aa, b AS bb"
        /// </summary>
        /// <returns>A comma separated text of all select fields.</returns>
        public string GetSelectText() {
            return GetSelectText(SelectClause);
        }

        private static string GetSelectText(List<FastBitSelectElement> select) {
            StringBuilder sb = new StringBuilder();
            string cs = "";
            foreach (FastBitSelectElement se in select) {
                sb.Append(cs);
                sb.Append(se.ToString());
                cs = ", ";
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the select list for a query whose FROM is an inner query: each column must
        /// declare how it is combined again, e.g. Bytes with Sum becomes "SUM(Bytes) AS Bytes".
        /// </summary>
        public string GetOuterSelectText() {
            StringBuilder sb = new StringBuilder();
            string cs = "";
            foreach (FastBitSelectElement se in SelectClause) {
                sb.Append(cs);
                switch (se.OuterAggregation) {
                    case OuterAggregation.None:
                        sb.Append(se.ToString());
                        break;
                    case OuterAggregation.Sum:
                        sb.AppendFormat("SUM({0}) AS {0}", se.ColumnAlias);
                        break;
                    // Unknown is what the two- and three-argument constructors set, so such
                    // columns cannot appear over an inner query until ForOuterAggregation is
                    // applied.
                    case OuterAggregation.Unknown:
                    default:
                        throw new InvalidOperationException(string.Format("Cannot use column '{0}' in outer query without OuterAggregation.", se.ColumnAlias));
                }
                cs = ", ";
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the from clause.
        /// </summary>
        /// <value>The from clause.</value>
        public FastBitFromClause FromClause { get; set; }
        /// <summary>
        /// Gets the where clause.
        /// </summary>
        public FastBitWhereClause WhereClause {get;private set;}
        public FastBitWhereClause HavingClause { get; set; }
        /// <summary>
        /// Gets the order by clause, i.e. comma separated list of child elements.
        /// </summary>
        public List<FastBitOrderByElement> OrderByClause { get; private set; }
        public List<string> LimitMappingValues { get; private set; }
        public string GetOrderByText() {
            StringBuilder sb = new StringBuilder();
            string cs = "";
            foreach (FastBitOrderByElement oe in OrderByClause) {
                sb.Append(cs);
                sb.Append(oe.ToString());
                cs = ", ";
            }
            return sb.ToString();
        }
        /// <summary>
        /// Gets or sets a special counter used i.e. in subqueries for several results from one query;
        /// default value is -1 which means there is no limit. Put there a positive integer to 
        /// limit your query per that many from the ORDER BY clause.
        /// </summary>
        public int Limit { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether add rollup lines at the end. Rollup lines are
        /// statistical lines with grouping method aggregated data.
        /// </summary>
        /// <value><c>true</c> if [with rollup]; otherwise, <c>false</c>.</value>
        public bool WithRollup { get; set; }

        public override string ToString() {
            return GetSerializableQuery().ToString();
        }

        /// <summary>
        /// The lists are copied, but the elements, FromClause and HavingClause are shared with this
        /// query; LimitMappingValues is not carried over.
        /// </summary>
        public FastBitQuery Clone() {
            FastBitQuery q = new FastBitQuery();
            q.SelectClause.AddRange(SelectClause);
            q.FromClause = FromClause;
            // The copy's where clause is empty, so this adds the whole source clause as one
            // bracketed condition with no operator needed; an empty source yields "()".
            q.WhereClause.AddCondition(WhereClause);

            q.HavingClause = HavingClause;
            q.OrderByClause.AddRange(OrderByClause);
            q.Limit = Limit;
            q.WithRollup = WithRollup;
            return q;
        }

        /// <summary>
        /// Keys are aliases, so two select elements with the same alias make Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, Type> GetColumnTypesMapping() {
            var mapping = new Dictionary<string, Type>();

            foreach (var element in SelectClause) {
                mapping.Add(element.ColumnAlias, element.ColumnType);
            }

            return mapping;
        }

        public FastBitSerializableQuery GetSerializableQuery() {
            FastBitSerializableQuery result;

            // With a having clause, limit and ordering must apply after the having filter, so they
            // are withheld from the inner query and applied by the outer wrapper instead.
            bool havingPresent = !HavingClause.IsEmpty;
            int limit = havingPresent ? -1 : Limit;
            string orderByText = havingPresent ? string.Empty : GetOrderByText();

            // Reads FromClause.ContentType, so a query without a from clause throws here.
            if (FromClause.ContentType == FastBitFromClause.FromClauseContent.InnerQuery) {
                result = new FastBitSerializableQuery(GetOuterSelectText(),
                                                      FromClause.Query.GetSerializableQuery(),
                                                      WhereClause.ToString(),
                                                      orderByText,
                                                      limit,
                                                      WithRollup,
                                                      GetColumnTypesMapping(),
                                                      LimitMappingValues);
            }
            else {
                result = new FastBitSerializableQuery(GetSelectText(),
                                                      FromClause.TableName,
                                                      WhereClause.ToString(),
                                                      orderByText,
                                                      limit,
                                                      WithRollup,
                                                      GetColumnTypesMapping(),
                                                      LimitMappingValues);
            }

            if (havingPresent) {
                // The outer query selects the inner results by alias only, e.g. "SUM(Bytes) AS
                // Total" becomes just "Total".
                var resultSelect = SelectClause.Select(selectElement => new FastBitSelectElement(selectElement.ColumnAlias, selectElement.ColumnType))
                                               .ToList();

                // Rollup is left to the inner query, so the outer wrapper passes false.
                result = new FastBitSerializableQuery(GetSelectText(resultSelect),
                                                      result,
                                                      HavingClause.ToString(),
                                                      GetOrderByText(),
                                                      Limit,
                                                      false,
                                                      GetColumnTypesMapping(),
                                                      LimitMappingValues);
            }

            return result;
        }
    }
}
