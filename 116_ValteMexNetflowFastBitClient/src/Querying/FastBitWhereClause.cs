using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;

using ValteMex.Netflow.Utils;

namespace ValteMex.Netflow.FastBit.Client.Querying {
    /// <summary>
    /// Builds condition text by appending conditions and operators in strict alternation; every
    /// condition is bracketed so precedence never depends on operators.
    /// </summary>
    public class FastBitWhereClause
    {
        private static readonly Dictionary<WhereOperator, string> whereOperatorsFastBit = new Dictionary<WhereOperator, string>() {
            {WhereOperator.And, " AND "}, {WhereOperator.Or, " OR "}
        };

        private static readonly Dictionary<ConditionOperator, string> conditionOperatorsFastBit = new Dictionary<ConditionOperator, string>() {
            {ConditionOperator.Equal, "="}, {ConditionOperator.NotEqual, "<>"},
            {ConditionOperator.Greater, ">"}, {ConditionOperator.Less, "<"},
            {ConditionOperator.LessOrEqual, "<="}, {ConditionOperator.GreaterOrEqual, ">="},
            {ConditionOperator.Like, "LIKE"}
        };

        private static readonly Dictionary<FlagOperator, string> flagOperatorsFastBit = new Dictionary<FlagOperator, string>() {
            {FlagOperator.And, "&"}, {FlagOperator.Or, "|"}
        };

        /// <summary>
        /// True right after an operator or NOT; decides whether the next append must be a condition
        /// or an operator.
        /// </summary>
        private volatile bool lastAddIsOperator = false;

        /// <summary>
        /// Internal builder of where clause text.
        /// </summary>
        private StringBuilder whereClause = new StringBuilder(1024);
        /// <summary>
        /// Gets a value indicating whether this <see cref="FastBitWhereClause"/> is empty.
        /// </summary>
        /// <value><c>true</c> if empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty {
            get { return whereClause.Length == 0; }
        }
        /// <summary>
        /// Clears from the conditions.
        /// </summary>
        /// <returns>This instance.</returns>
        public FastBitWhereClause Clear() {

            // lastAddIsOperator is not reset, so after clearing following a trailing operator,
            // EncloseByBrackets would still refuse until a condition is added.
            whereClause.Clear();
            return this;
        }
        /// <summary>
        /// Encloses by brackets. Use this instead of editing this.whereClause since this insert "(" at the right
        /// place if lastAddIsOperator==true.
        /// </summary>
        /// <returns>This instance.</returns>
        public FastBitWhereClause EncloseByBrackets() {
            if (this.whereClause.Length > 0) {
                if (this.lastAddIsOperator) {
                    // You can enclose only conditions like a AND (b OR c)
                    throw new InvalidOperationException("Where clause can be enclosed by brackets only when last statement is condition, not an operator.");
                }
                else {
                    // Wraps everything so far, e.g. "(a) OR (b)" becomes "((a) OR (b))", ready to
                    // be combined with AND.
                    this.whereClause.Insert(0, "(");
                    this.whereClause.Append(")");
                    this.lastAddIsOperator = false;
                }
            }
            return this;
        }
        /// <summary>
        /// Adds the condition into where clause which was already started, i.e. new condition will finalize it. Use this for own where conditions.
        /// </summary>
        /// <param name="whereCondition">The where condition.</param>
        /// <returns>This instance.</returns>
        public FastBitWhereClause AddCondition(string whereCondition) {
            // On an empty clause no operator is required; otherwise the last append must have been
            // an operator, so "(a)" then AddCondition("b") throws.
            if (this.whereClause.Length > 0) {
                if (!lastAddIsOperator) {
                    throw new InvalidOperationException(
                        string.Format(
                            "Condition can't be added without operator before the condition. Current where: '{0}', condition to add: '{1}'",
                            this.whereClause,
                            whereCondition));
                }
            }
            this.whereClause.Append("(" + whereCondition + ")");
            this.lastAddIsOperator = false;
            return this;
        }
        /// <summary>
        /// Inserts the condition before other so you can make the condition beginning of the certain order.
        /// </summary>
        /// <param name="whereCondition">The where condition.</param>
        /// <param name="whereOperator">The where operator.</param>
        /// <returns>This instance.</returns>
        public FastBitWhereClause InsertCondition(string whereCondition,
                                                  WhereOperator whereOperator) {
            // Puts the condition and its operator in front, e.g. "(x) AND (a) OR (b)"; the
            // operator is only added when something follows.
            string value = "(" + whereCondition + ")";
            if (this.whereClause.Length > 0) {
                value += whereOperatorsFastBit[whereOperator];
            }
            this.whereClause.Insert(0, value);
            return this;
        }
        /// <summary>
        /// Adds the direct simple condition into where clause which was already started, i.e. new condition will finalize it, i.e.
        /// its enough to write "ColumnName", ConditionOperator.Greater, "ConditionValue".
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="conditionOperator">Condition operator</param>
        /// <param name="conditionValue">Condition value.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddCondition<T>(string columnName,
                                                  ConditionOperator conditionOperator,
                                                  T conditionValue) {
            // Value formatting comes from FormatContent, so strings are quoted and escaped and
            // numbers are culture invariant.
            string formattedCondition = string.Format(
                "{0} {1} {2}",
                columnName,
                conditionOperatorsFastBit[conditionOperator],
                FormatContent(conditionValue));

            return this.AddCondition(formattedCondition);
        }
        /// <summary>
        /// Adds the direct simple condition into where clause which was already started, i.e. new condition will finalize it, i.e.
        /// its enough to write "ColumnName", ConditionOperator.Greater, "ConditionValue".
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="selectElement">Name of the column.</param>
        /// <param name="conditionOperator">Condition operator</param>
        /// <param name="conditionValue">Condition value.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddCondition<T>(FastBitSelectElement selectElement,
                                                  ConditionOperator conditionOperator,
                                                  T conditionValue) {
            return this.AddCondition(selectElement.ColumnSelect, conditionOperator, conditionValue);
        }
        /// <summary>
        /// Adds a condition from another where clause.
        /// </summary>
        /// <param name="whereCondition">The where condition.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddCondition(FastBitWhereClause whereCondition) {
            return this.AddCondition(whereCondition.ToString());
        }
        /// <summary>
        /// Adds the flag condition into where clause which was already started, i.e. new condition will finalize it, i.e.
        /// its enough to write "ColumnName", ConditionOperator.Greater, "ConditionValue".
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="selectElement">name of the column.</param>
        /// <param name="flagOperator">and/or flag operator</param>
        /// <param name="flagValue">flag value, in comparison to flag value is flagValue==selectElement[flagOperator]flagValue.</param>
        /// <param name="conditionOperator">Condition operator</param>
        /// <param name="conditionValue">Condition value.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddFlagCondition<T>(FastBitSelectElement selectElement,
                                                      FlagOperator flagOperator,
                                                      T flagValue,
                                                      ConditionOperator conditionOperator,
                                                      T conditionValue) {
            // Unlike other conditions, the flag and comparison values are written with plain
            // formatting, without quoting or invariant culture.
            string formattedCondition = string.Format(
                "{0} {1} {2} {3} {4}",
                selectElement.ColumnSelect,
                flagOperatorsFastBit[flagOperator],
                flagValue,
                conditionOperatorsFastBit[conditionOperator],
                conditionValue);

            return this.AddCondition(formattedCondition);
        }
        /// <summary>
        /// Adds the in condition into where clause which was already started, i.e. new condition will finalize it.
        /// For example a IN (5,6).
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="inContent">Content of set "IN( V1, V2, ...)".</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddInCondition<T>(string columnName,
                                                    IEnumerable<T> inContent) {
            // An empty set yields "col IN ()".
            string formattedCondition = string.Format(
                "{0} IN ({1})",
                columnName,
                FormatContents(inContent));

            return this.AddCondition(formattedCondition);
        }
        /// <summary>
        /// Adds the in condition into where clause which was already started, i.e. new condition will finalize it.
        /// For example a IN (5,6).
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="selectElement">Name of the column.</param>
        /// <param name="inContent">Content of set "IN( V1, V2, ...)".</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddInCondition<T>(FastBitSelectElement selectElement,
                                                    IEnumerable<T> inContent) {

            return this.AddInCondition(selectElement.ColumnSelect, inContent);
        }
        public FastBitWhereClause AddInMapCondition<T>(FastBitSelectElement selectElement,
                                                       string mapTable,
                                                       FastBitSelectElement mapKeyColumn,
                                                       FastBitSelectElement mapValueColumn,
                                                       IEnumerable<T> inContent) {
            return this.AddInMapCondition(selectElement.ColumnSelect, mapTable,
                                          mapKeyColumn.ColumnSelect, mapValueColumn.ColumnSelect,
                                          inContent);
        }
        public FastBitWhereClause AddInMapCondition<T>(string columnName,
                                                       string mapTable,
                                                       string mapKeyColumn,
                                                       string mapValueColumn,
                                                       IEnumerable<T> inContent) {
            string formattedCondition = string.Format(
                "{0} IN MAP ({1}({2},{3}):{4})",
                columnName,
                mapTable,
                mapKeyColumn,
                mapValueColumn,
                FormatContents(inContent));

            return this.AddCondition(formattedCondition);
        }
        /// <summary>
        /// Adds the 'NOT IN' condition into where clause which was already started, i.e. new condition will finalize it.
        /// For example a NOT IN (5,6).
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="notInContent">Content of set "NOT IN( V1, V2, ...)".</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddNotInCondition<T>(string columnName,
                                                       IEnumerable<T> notInContent) {
            string formattedCondition = string.Format(
                "{0} NOT IN ({1})",
                columnName,
                FormatContents(notInContent));

            return this.AddCondition(formattedCondition);
        }
        /// <summary>
        /// Adds the 'NOT IN' condition into where clause which was already started, i.e. new condition will finalize it.
        /// For example a NOT IN (5,6).
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="selectElement">Name of the column.</param>
        /// <param name="notInContent">Content of set "IN( V1, V2, ...)".</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddNotInCondition<T>(FastBitSelectElement selectElement,
                                                       IEnumerable<T> notInContent) {
            return this.AddNotInCondition(selectElement.ColumnSelect, notInContent);
        }
        /// <summary>
        /// Adds the between condition into where clause which was already started, i.e. new condition will finalize it.
        /// For example a BETWEEN 5 AND 6.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="beginValue">Start of the set "BETWEEN beginValue AND endValue".</param>
        /// <param name="endValue">End of the set "BETWEEN beginValue AND endValue".</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddBetweenCondition<T>(string columnName,
                                                         T beginValue,
                                                         T endValue) {
            string formattedCondition = string.Format(
                "{0} BETWEEN {1} AND {2}",
                columnName,
                FormatContent(beginValue),
                FormatContent(endValue));

            return this.AddCondition(formattedCondition);
        }
        /// <summary>
        /// Adds the between condition into where clause which was already started, i.e. new condition will finalize it.
        /// For example a BETWEEN 5 AND 6.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="selectElement">Name of the column.</param>
        /// <param name="beginValue">Start of the set "BETWEEN beginValue AND endValue".</param>
        /// <param name="endValue">End of the set "BETWEEN beginValue AND endValue".</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When condition cannot be added.</exception>
        public FastBitWhereClause AddBetweenCondition<T>(FastBitSelectElement selectElement,
                                                         T beginValue,
                                                         T endValue) {
            return this.AddBetweenCondition(selectElement.ColumnSelect, beginValue, endValue);
        }
        /// <summary>
        /// Adds the operator.
        /// </summary>
        /// <param name="whereOperator">The where operator.</param>
        /// <returns>This instance.</returns>
        /// <exception cref="System.InvalidOperationException">When operator cannot be added.</exception>
        public FastBitWhereClause AddOperator(WhereOperator whereOperator) {
            // An operator on an empty clause is silently dropped, so callers may start with
            // AddOperator before the first condition; this is what QueryHelper relies on.
            if (whereClause.Length > 0) {
                if (lastAddIsOperator) {
                    throw new InvalidOperationException("Operator can be added only after a condition, not after another operator.");
                } else {
                    whereClause.Append(whereOperatorsFastBit[whereOperator]);
                    lastAddIsOperator = true;
                }
            }
            return this;
        }
        /// <summary>
        /// Negate last condition.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">When 'NOT' cannot be added.</exception>
        public FastBitWhereClause Not() {
            // Allowed on an empty clause or after an operator; NOT counts as an operator, so a
            // condition must follow.
            if (whereClause.Length > 0 && !lastAddIsOperator) {
                throw new InvalidOperationException("NOT can be added only after an operator or to an empty condition as a first operator.");
            }
            whereClause.Append(" NOT ");
            lastAddIsOperator = true;

            return this;
        }
        /// <summary>
        /// Formats the content. Puts quotes around value if needed etc.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="content">The content.</param>
        /// <returns></returns>
        private static string FormatContent<T>(T content) {
            return FormatContents(new List<T>() { content });
        }
        /// <summary>
        /// Formats the contents.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="contents">The contents.</param>
        /// <returns>Joined list with commas.</returns>
        private static string FormatContents<T>(IEnumerable<T> contents) {
            // Only string elements are quoted and escaped; all others are written unquoted.
            var strings = contents as IEnumerable<string>;

            if (strings != null) {
                var formatted = strings.Select(content => string.Format("'{0}'", StringHelper.EscapeFastBitString(content, false)));
                return string.Join(",", formatted);
            }

            // IFormattable values use the invariant culture so decimals and dates do not depend on
            // the machine locale; a null element throws here.
            var formattedContents = contents.Select(content => content is IFormattable ? ((IFormattable)content).ToString(null, CultureInfo.InvariantCulture) : content.ToString());
            return string.Join(",", formattedContents);
        }
        /// <summary>
        /// Converts where condition into string, simple string converter.
        /// </summary>
        /// <returns>
        /// Where condition in string format; can be added bracket to the original string.
        /// </returns>
        public override string ToString() {
            return this.whereClause.ToString();
        }
    }
}
