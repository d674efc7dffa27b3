/*
 * Describes one column of a select list: the expression to read, the alias it is returned under,
 * its CLR type and how an enclosing query aggregates it. FastBitQuery renders elements through
 * ToString for a plain select and through OuterAggregation when it wraps an inner query. It also
 * keys its column type map by alias. The factory methods build new elements, or condition text,
 * whose expressions combine other elements. Setters are private, so values only change on fresh
 * copies made inside this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Netflow.FastBit.Contract;
using ValteMex.Netflow.FastBit.Client.Querying;

namespace ValteMex.Netflow.FastBit.Client.Querying {
    public class FastBitSelectElement : IEquatable<FastBitSelectElement>
    {
        /// <summary>
        /// Alias equals the expression and aggregation is Unknown, so
        /// FastBitQuery.GetOuterSelectText throws on this element until ForOuterAggregation gives
        /// it None or Sum.
        /// </summary>
        public FastBitSelectElement(string columnSelect, Type columnType) : this(columnSelect, columnSelect, columnType, OuterAggregation.Unknown) { }
        public FastBitSelectElement(string columnSelect, string columnAlias, Type columnType) : this(columnSelect, columnAlias, columnType, OuterAggregation.Unknown) { }

        public FastBitSelectElement(string columnSelect, string columnAlias, Type columnType, OuterAggregation outerAggregation) {
            this.ColumnSelect = columnSelect;
            this.ColumnAlias = columnAlias;
            this.ColumnType = columnType;
            this.OuterAggregation = outerAggregation;
        }

        /// <summary>
        /// The three-argument constructor resets aggregation to Unknown; the initializer then
        /// restores this element's value.
        /// </summary>
        public FastBitSelectElement GetCopy(string newAlias) {
            return new FastBitSelectElement(this.ColumnSelect, newAlias, this.ColumnType) { OuterAggregation = this.OuterAggregation };
        }

        public FastBitSelectElement GetCopy(string newSelect, string newAlias) {
            return new FastBitSelectElement(newSelect, newAlias, this.ColumnType) { OuterAggregation = this.OuterAggregation };
        }

        /// <summary>
        /// Type is taken from the left column; for Bytes and Packets the expression is
        /// PIVOT(Bytes,Packets).
        /// </summary>
        public static FastBitSelectElement CreatePivot(FastBitSelectElement leftColumn,
                                                       FastBitSelectElement rightColumn,
                                                       string newAlias) {
            return new FastBitSelectElement($"PIVOT({leftColumn.ColumnSelect},{rightColumn.ColumnSelect})", newAlias, leftColumn.ColumnType);
        }

        /// <summary>
        /// Key and value columns are written as their expressions, but this element as its alias.
        /// For SourceIPGroupSegmentID with the IPGroupSegments columns the text is
        /// MAP_GROUP(IPGroupSegments(IPSegmentID,IPGroupID):SourceIPGroupSegmentID).
        /// </summary>
        public FastBitSelectElement MapGroup(string mappingTable,
                                             FastBitSelectElement mapKeyColumn,
                                             FastBitSelectElement mapValueColumn,
                                             string alias) {
            return new FastBitSelectElement($"MAP_GROUP({mappingTable}({mapKeyColumn.ColumnSelect},{mapValueColumn.ColumnSelect}):{this.ColumnAlias})",
                                            alias,
                                            this.ColumnType);
        }

        /// <summary>
        /// Same shape as MapGroup with the MAP_CONV keyword; aggregation of the result is Unknown.
        /// </summary>
        public FastBitSelectElement MapConversation(string mappingTable,
                                                    FastBitSelectElement mapKeyColumn,
                                                    FastBitSelectElement mapValueColumn,
                                                    string alias) {
            return new FastBitSelectElement($"MAP_CONV({mappingTable}({mapKeyColumn.ColumnSelect},{mapValueColumn.ColumnSelect}):{this.ColumnAlias})",
                                            alias,
                                            this.ColumnType);
        }

        /// <summary>
        /// Values are joined with commas as their ToString gives them, without the quoting that
        /// FastBitWhereClause.AddInMapCondition applies to strings.
        /// </summary>
        public static string CreateInMapCondition(FastBitSelectElement column,
                                                  string mappingTable,
                                                  FastBitSelectElement mapKeyColumn,
                                                  FastBitSelectElement mapValueColumn,
                                                  IEnumerable<string> inContent) {
            return $"{column.ColumnSelect} IN MAP ({mappingTable}({mapKeyColumn.ColumnSelect},{mapValueColumn.ColumnSelect}):{string.Join(",", inContent)})";
        }

        /// <summary>
        /// Returns a copy and leaves this element, which may be a shared static one, unchanged.
        /// </summary>
        public FastBitSelectElement ForOuterAggregation(OuterAggregation aggregation) {
            var result = this.GetCopy(this.ColumnAlias);
            result.OuterAggregation = aggregation;

            return result;
        }

        /// <summary>
        /// Name of the column to select. Usual name from DB;
        /// could also be aggregation MIN(Column);
        /// could also be sub select element with alias Column AS Alias
        /// </summary>
        public string ColumnSelect { get; private set; }
        /// <summary>
        /// Name of the resulting column; it is mandatory to have it. If it is aggregations function
        /// you have to set alias yourself.
        /// </summary>
        public string ColumnAlias { get; private set; }
        public Type ColumnType { get; private set; }
        public OuterAggregation OuterAggregation { get; private set; }

        /// <summary>
        /// The alias comparison is case-sensitive: Bytes renders as Bytes, while TimeStamp with
        /// alias StartTimeUtc renders as TimeStamp AS StartTimeUtc.
        /// </summary>
        public override string ToString() {
            if (ColumnAlias.Equals(ColumnSelect)) {
                return ColumnAlias;
            } else {
                return String.Format("{0} AS {1}", ColumnSelect, ColumnAlias);
            }
        }
        /// <summary>
        /// Expression and alias compare ignoring case; type and aggregation must match exactly.
        /// </summary>
        public bool Equals(FastBitSelectElement other) {
            return
                ColumnSelect.Equals(other.ColumnSelect, StringComparison.OrdinalIgnoreCase) &&
                ColumnAlias.Equals(other.ColumnAlias, StringComparison.OrdinalIgnoreCase) &&
                ColumnType.Equals(other.ColumnType) &&
                OuterAggregation.Equals(other.OuterAggregation);
        }
    }
}
