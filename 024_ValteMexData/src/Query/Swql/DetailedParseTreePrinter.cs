/*
 * Renders a SWQL syntax tree as an indented text dump with one line per node, for inspecting how a
 * query was parsed and bound. Print builds a fresh printer, lets the tree drive it through Accept,
 * and returns the text gathered in the StringWriter. Block nodes write their own line and indent
 * their children one level inside a using scope. Inline labels such as FROM, JOIN, aliases, unary
 * operators and aggregate names are instead queued in a prefix that the next written line takes.
 * Entity and property refs get IDs such as #E0 and #P3 for each Print call, so a ref printed under
 * SELECT can be matched to the same ref under FROM.
 */
namespace ValteMex.Data.Query.Swql
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using ValteMex.Data.SWQL;
    using ValteMex.Data.SWQL.AST;

    /// <summary>
    /// An instance gathers writer, indent and ID state and never resets it, so Print uses a new one
    /// for each tree.
    /// </summary>
    internal class DetailedParseTreePrinter : SwqlExpressionVisitor
    {
        private readonly TextWriter _writer = new StringWriter();
        /// <summary>
        /// Text queued for the start of the next written line, after its indent. Write emits it and
        /// clears it, and inline visitors append with += so labels stack: FROM followed by alias n
        /// gives "FROM (AS n) ".
        /// </summary>
        private string _prefixNextLine = String.Empty;
        /// <summary>
        /// The number of IndentUnit copies written before each line; it changes only through
        /// IndentScope.
        /// </summary>
        private int _indentLevel;
        /// <summary>
        /// Maps each EntityRef or PropertyRef to its printed ID, so a ref seen again reuses the
        /// same label.
        /// </summary>
        private readonly Dictionary<EntityRef, string> _entityRefIDs = new Dictionary<EntityRef, string>();
        private readonly Dictionary<PropertyRef, string> _propertyRefIDs = new Dictionary<PropertyRef, string>();
        private const string IndentUnit = "    ";
        /// <summary>
        /// The next number for a new #E or #P ID. Both start at zero and rise by one for each new
        /// ref, so the first entity ref met prints as #E0 and the second as #E1.
        /// </summary>
        private int _nextEntityRefId;
        private int _nextPropertyRefId;
        /// <summary>
        /// True only while a SourceExpression's entity expression is being visited, so the entity
        /// prints as plain text rather than through its PropertyRef.
        /// </summary>
        private bool _inSource;

        /// <summary>
        /// Uses a fresh printer, so IDs start again at #E0 and #P0 for every tree.
        /// </summary>
        public static string Print(SwqlExpression expr)
        {
            var printer = new DetailedParseTreePrinter();
            expr.Accept(printer);
            return printer._writer.ToString();
        }

        /// <summary>
        /// Use with using so the level drops back even if a child visit throws.
        /// </summary>
        private IDisposable Indent() => new IndentScope(this);

        private class IndentScope : IDisposable
        {
            private readonly DetailedParseTreePrinter _printer;

            public IndentScope(DetailedParseTreePrinter printer)
            {
                this._printer = printer;
                this._printer._indentLevel++;
            }

            public void Dispose()
            {
                this._printer._indentLevel--;
            }
        }

        /// <summary>
        /// Takes a composite format string, so braces in fmt are format items. The indent goes
        /// first, then any queued prefix, then the formatted text and a newline.
        /// </summary>
        private void Write(string fmt, params object[] objs)
        {
            WriteIndent();
            _writer.Write(_prefixNextLine);
            _prefixNextLine = String.Empty;
            _writer.WriteLine(fmt, objs);
        }

        private void WriteIndent()
        {
            for (int i = 0; i < _indentLevel; i++)
                _writer.Write(IndentUnit);
        }

        /// <summary>
        /// Prints clauses in a fixed order: select, from, where, group by, each union, order by,
        /// each WITH clause, then the optional return clause. The clause visitors skip themselves
        /// when undefined, so only Return needs a null check here.
        /// </summary>
        internal override void Visit(SelectStatement statement)
        {
            Write("SelectStatement TAG={0}", statement.Tag);
            using (Indent())
            {
                statement.SelectClause.Accept(this);
                statement.FromClause.Accept(this);
                statement.WhereClause.Accept(this);
                statement.GroupBy.Accept(this);
                foreach (var union in statement.Unions)
                {
                    union.Accept(this);
                }
                statement.OrderBy.Accept(this);
                foreach (var with in statement.Withs)
                {
                    with.Accept(this);
                }
                if (statement.Return != null)
                {
                    statement.Return.Accept(this);
                }
            }
        }
        /// <summary>
        /// Writes nothing and leaves any queued prefix for the next line.
        /// </summary>
        internal override void Visit(QueryExpr query)
        {
        }

        internal override void Visit(SelectClause select)
        {
            // Top prints before DISTINCT. With no TOP and DISTINCT set, the line is "SELECT
            // DISTINCT", with the empty top text between the two spaces.
            Write("SELECT {0}{1}", select.TopDefined ? select.Top.ToString() : "", select.Distinct ? " DISTINCT" : "");
            using (Indent())
            {
                foreach (var column in select.Columns)
                {
                    column.Accept(this);
                }
            }
        }

        /// <summary>
        /// Writes no line of its own. Each source gets "FROM " queued so it lands on the source's
        /// line, and each join queues its type's enum name in upper case plus " JOIN ".
        /// </summary>
        internal override void Visit(FromClause from)
        {
            foreach (var source in from.Sources)
            {
                _prefixNextLine += "FROM ";
                source.Accept(this);
            }
            foreach (var join in from.Joins)
            {
                _prefixNextLine = _prefixNextLine + join.Type.ToString().ToUpperInvariant() + " JOIN ";
                join.Source.Accept(this);
                // "ON " is queued after the join source has printed, so it heads the first line of
                // the indented ON fragment.
                _prefixNextLine += "ON ";
                using (Indent())
                {
                    join.OnFragment.Accept(this);
                }
            }
        }

        internal override void Visit(WhereClause where)
        {
            // An undefined WHERE prints nothing; otherwise the condition tree sits one level under
            // the WHERE line.
            if (!where.IsDefined) return;

            Write("WHERE ");
            using (Indent())
            {
                where.Expression.Accept(this);
            }
        }


        internal override void Visit(OrderByClause orderBy)
        {
            if (!orderBy.IsDefined) return;

            Write("ORDER BY");
            using (Indent())
            {
                foreach (var column in orderBy.Columns)
                {
                    column.Accept(this);
                }
            }
        }

        internal override void Visit(GroupByClause groupByClause)
        {
            if (!groupByClause.IsDefined) return;

            Write("GROUP BY");
            using (Indent())
            {
                foreach (var groupingSet in groupByClause.GroupingSets)
                {
                    groupingSet.Accept(this);
                }
            }
            // HAVING is visited after the grouping sets, at the GROUP BY level rather than inside
            // it.
            groupByClause.Having.Accept(this);
        }

        internal override void Visit(GroupingSet groupingSet)
        {
            // An empty grouping set prints as a single "GROUPING SET ()" line with nothing
            // indented under it.
            if (groupingSet.Expressions.Count == 0)
            {
                Write("GROUPING SET ()");
                return;
            }

            Write("GROUPING SET");
            using (Indent())
            {
                foreach (var expression in groupingSet.Expressions)
                {
                    expression.Accept(this);
                }
            }
        }

        internal override void Visit(ColumnExpression column)
        {
            // The alias is queued so it heads the expression's first line; alias C gives "(AS C)
            // ".
            _prefixNextLine += $"(AS {column.Alias}) ";
            column.Expression.Accept(this);

            // An entity expression already prints its own PropertyRef, so the column's ref is
            // printed only when the two objects differ, under an error line. For any other
            // expression kind, the column's ref is printed indented under the expression.
            if (column.Expression.ExpressionKind == ExpressionKind.Entity)
            {
                // ColumnExpression.PropertyRef is supposed to always equal to its wrapped EntityExpression.PropertyRef.
                if (!ReferenceEquals(column.PropertyRef, ((EntityExpression)column.Expression).PropertyRef))
                {
                    using (Indent())
                    {
                        Write("ERROR! Column's PropertyRef is different than the wrapped EntityExpression's");
                        Write(column.PropertyRef);
                    }
                }
            }
            else
            {
                using (Indent())
                {
                    Write(column.PropertyRef);
                }
            }
        }

        /// <summary>
        /// Prints one line per ref with its type name, ID and fields. Fetching the IDs here also
        /// gives the parent entity ref an #E ID, which the FROM section later repeats.
        /// </summary>
        private void Write(PropertyRef propertyRef)
        {
            if (propertyRef == null)
            {
                Write("null PropertyRef");
                return;
            }
            Write("{0} {1}: Identity={2};Alias={3};Ordinal={4};OutputName={5};EntityRef={6}",
                  propertyRef.GetType().Name,
                  GetPropertyRefId(propertyRef),
                  propertyRef.Identity,
                  propertyRef.Alias,
                  propertyRef.Ordinal,
                  propertyRef.OutputName,
                  GetEntityRefId(propertyRef.Parent));

            // pull out and print target property ref if needed
            var subqueryPropertyRef = propertyRef as SubQueryPropertyRef;
            // A subquery ref also prints its target ref one level deeper with "Target - " queued.
            // This recurses until a target is null or is not a SubQueryPropertyRef.
            if (subqueryPropertyRef != null)
            {
                using (Indent())
                {
                    _prefixNextLine += "Target - ";
                    Write(subqueryPropertyRef.TargetPropertyRef);
                }
            }
        }

        private void Write(EntityRef entityRef)
        {
            if (entityRef == null)
            {
                Write("null EntityRef");
                return;
            }
            // Storage refs list their table and columns. Other refs list their entity and their
            // named property and computed property sets, each item written as name=>#P ID.
            if (entityRef.IsStorage)
            {
                Write("{0} {1}: Alias={2};Table={3};Columns=[{4}]",
                      entityRef.GetType().Name,
                      GetEntityRefId(entityRef),
                      entityRef.Alias,
                      entityRef.Table.Identity,
                      FormatPropertyRefs(entityRef.Columns));
            }
            else
            {
                Write("{0} {1}: Alias={2};Entity={3};PropertyRefs=[{4}];ComputedPropertyRefs=[{5}]",
                      entityRef.GetType().Name,
                      GetEntityRefId(entityRef),
                      entityRef.Alias,
                      entityRef.Entity.Identity,
                      FormatPropertyRefSet(entityRef.PropertyRefs),
                      FormatPropertyRefSet(entityRef.ComputedPropertyRefs));
            }
        }

        /// <summary>
        /// Looking up IDs here assigns #P numbers to refs not yet printed, so later PropertyRef
        /// lines for them show the same ID.
        /// </summary>
        private string FormatPropertyRefs(IEnumerable<PropertyRef> propertyRefs)
        {
            return String.Join(",", propertyRefs.Select(p => $"{p.Alias}=>{GetPropertyRefId(p)}"));
        }

        private string FormatPropertyRefSet(IDictionary<string, PropertyRef> propertyRefs)
        {
            return String.Join(",", propertyRefs.Select(kvp => $"{kvp.Key}=>{GetPropertyRefId(kvp.Value)}"));
        }

        /// <summary>
        /// Lookups use the dictionary's key equality for EntityRef. A new ref takes the next
        /// counter value: once #E0 and #E1 exist, a third ref gets #E2 and a repeat of the first
        /// still gets #E0.
        /// </summary>
        private string GetEntityRefId(EntityRef entityRef)
        {
            if (!_entityRefIDs.TryGetValue(entityRef, out string id))
            {
                id = $"#E{_nextEntityRefId++}";
                _entityRefIDs[entityRef] = id;
            }
            return id;
        }

        private string GetPropertyRefId(PropertyRef propertyRef)
        {
            if (!_propertyRefIDs.TryGetValue(propertyRef, out string id))
            {
                id = $"#P{_nextPropertyRefId++}";
                _propertyRefIDs[propertyRef] = id;
            }
            return id;
        }

        internal override void Visit(OrderByColumn sortColumn)
        {
            // Queues "ORDER BY" and the direction's enum name ahead of the sort expression's line.
            _prefixNextLine = _prefixNextLine + "ORDER BY " + sortColumn.SortDirection.ToString();
            sortColumn.Expression.Accept(this);
        }
        /// <summary>
        /// Writes the node's text after a Not handled marker and visits no children; the other Not
        /// handled overrides below work the same way.
        /// </summary>
        internal override void Visit(SwqlExpression inExp)
        {
            Write("Not handled: {0}", inExp);
        }

        internal override void Visit(FunctionCallExpression function)
        {
            Write("Not handled: {0}", function);
        }

        internal override void Visit(SourceExpression tableSource)
        {
            // The alias is queued before the expression. _inSource is set only for entity
            // expressions and is afterwards cleared to false whatever it was before. The bound
            // EntityRef then prints one level deeper.
            _prefixNextLine = _prefixNextLine + "(AS " + tableSource.Alias + ") ";
            if (tableSource.Expression.ExpressionKind == ExpressionKind.Entity)
                _inSource = true;
            tableSource.Expression.Accept(this);
            _inSource = false;
            using (Indent())
            {
                Write(tableSource.EntityRef);
            }
        }

        internal override void Visit(ConstantExpression literal)
        {
            Write("{0}", literal.ToString());
        }

        internal override void Visit(BinaryExpression binary)
        {
            // Writes the expression kind, prefixed by NOT when Negate is set, with the left and
            // then the right operand one level deeper.
            Write("{0}{1}", binary.Negate ? "NOT " : "", binary.ExpressionKind);
            using (Indent())
            {
                binary.Left.Accept(this);
                binary.Right.Accept(this);
            }
        }

        internal override void Visit(UnaryExpression unary)
        {
            // Queues the operator name and a space, so the operator shares the operand's first
            // line.
            _prefixNextLine = _prefixNextLine + unary.Operator.ToString() + " ";
            unary.Expression.Accept(this);
        }

        internal override void Visit(EntityExpression entity)
        {
            // Inside a source, the entity prints as its text alone. Elsewhere, the text and a
            // colon head the line of its PropertyRef.
            if (_inSource)
            {
                Write(entity.ToString());
                return;
            }

            _prefixNextLine += entity?.ToString() + ": ";
            Write(entity.PropertyRef);
        }

        internal override void Visit(XmlReturnClause xmlReturn)
        {
            Write(xmlReturn.ToString());
        }

        internal override void Visit(AggregateExpression aggregateExpression)
        {
            // Queues the function name and an optional DISTINCT, which then head the first line
            // the arguments print.
            _prefixNextLine += $"{aggregateExpression.FunctionName} {(aggregateExpression.IsDistinct ? "DISTINCT " : "")}";
            aggregateExpression.Arguments.Accept(this);
        }

        internal override void Visit(JoinClause joinClause)
        {
	        Write("Not handled: {0}", joinClause);
        }

        internal override void Visit(UnionClause unionClause)
        {
            // "ALL " is added only when the union is not distinct, so the nested statement's line
            // reads "UNION ALL SelectStatement TAG=...".
            _prefixNextLine = _prefixNextLine + "UNION " + (unionClause.IsDistinct ? "" : "ALL ");
            unionClause.Select.Accept(this);
        }

        internal override void Visit(TopExpression topExpression)
        {
            Write("TopExpression Not handled: {0}", topExpression);
        }

        internal override void Visit(HavingExpression havingExpression)
        {
            Write("HavingExpression Not handled: {0}", havingExpression);
        }

        internal override void Visit(ExpressionListExpression expressionList)
        {
            // Writes a header line with each listed expression one level deeper.
            Write("ExpressionListExpression");
            using (Indent())
            {
                foreach (var expression in expressionList.Expressions)
                {
                    expression.Accept(this);
                }
            }
        }

        internal override void Visit(ParameterExpression parameter)
        {
            Write("ParameterExpression Not handled: {0}", parameter);
        }

        internal override void Visit(ParameterValueExpression parameterValue)
        {
            Write("ParameterValueExpression Not handled: {0}", parameterValue);
        }

        internal override void Visit(SimpleCaseExpression simpleCaseExpression)
        {
            Write("SimpleCaseExpression Not handled: {0}", simpleCaseExpression);
        }

        internal override void Visit(SearchedCaseExpression searchedCaseExpression)
        {
            Write("SearchedCaseExpression Not handled: {0}", searchedCaseExpression);
        }

        internal override void Visit(WhenClause whenClause)
        {
            Write("WhenClause Not handled: {0}", whenClause);
        }

        internal override void Visit(WithLimitationClause withLimitationClause)
        {
            // WITH clauses print as their own text; passing it as a format argument keeps any
            // braces in it literal.
            Write("{0}", withLimitationClause);
        }

        internal override void Visit(WithGranularityClause withGranularityClause)
        {
            Write("{0}", withGranularityClause);
        }

        internal override void Visit(WithQueryPlanClause withQueryPlanClause)
        {
            Write("{0}", withQueryPlanClause);
        }

        internal override void Visit(WithRowWindowClause withRowWindowClause)
        {
            Write("{0}", withRowWindowClause);
        }

        internal override void Visit(WithNoLockClause withNoLockClause)
        {
            Write("{0}", withNoLockClause);
        }

        internal override void Visit(WithPragmaClause withPragmaClause)
        {
            Write("{0}", withPragmaClause);
        }
    }
}
