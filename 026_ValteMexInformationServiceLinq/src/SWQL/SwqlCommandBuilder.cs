/*
 * Translates a parsed query tree into SWQL text plus a dictionary of named parameters, by walking
 * the tree as a visitor and appending to one shared StringBuilder. GetQueryStringWithParams resets
 * the buffer and starts the walk at the top SelectClause; VisitSelect then writes each clause in a
 * fixed order and passes its parts to the clause and expression visitors, which recurse into
 * nested queries and LINQ expression nodes. Non-null constants are not inlined: GetQueryParameter
 * turns each one into an @name placeholder and keeps the value. A scope field set by each clause
 * visitor tells column and method-call handling which part of the query is being written, and a
 * depth counter drives the tab indentation of derived queries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using ValteMex.InformationService.Linq.ExpressionDefinition;

namespace ValteMex.InformationService.Linq.SWQL
{
    public class SwqlCommandBuilder : SwqlTreeVisitor
    {
        /// <summary>
        /// Output buffer shared by every visit method; it is only created in
        /// GetQueryStringWithParams, so visiting before that call has no buffer to write to.
        /// </summary>
        private StringBuilder swqlCommand;
        /// <summary>
        /// Maps generated names such as p0 and p1 to their values; the same instance is handed out
        /// in the result, so later additions on this builder are visible through it.
        /// </summary>
        private readonly Dictionary<string, object> queryParameters;
        /// <summary>
        /// Suffix for the next generated parameter name; it only grows, so names within one builder
        /// never repeat.
        /// </summary>
        private int queryParamCounter;
        /// <summary>
        /// Records which clause is being written, so shared expression visitors can behave
        /// differently in SELECT columns, WHERE, JOIN ON, GROUP BY and ORDER BY.
        /// </summary>
        private SwqlQueryScope currentQueryScope;

        /// <summary>
        /// Starts at -1 so the first SELECT visited raises it to 0, giving the outer query no
        /// indent and no leading newline; each nested SELECT raises it by one more.
        /// </summary>
        private int depth = -1;


        public SwqlCommandBuilder()
        {
            queryParameters = new Dictionary<string, object>();
            queryParamCounter = 0;
        }

        /// <summary>
        /// Provides query parameter name for given value and retains values until query execution.
        /// </summary>
        /// <param name="value">The value to be used in query as parameter</param>
        /// <returns>The query parameter name for the current query execution</returns>
        public string GetQueryParameter(object value)
        {
            // Looks for an existing entry whose value is equal, so repeated constants share one
            // name: asking for 5, then 5, then "x" yields p0, p0, p1. Arrays compare by reference
            // here, so each new array instance gets its own name.
            if (queryParameters.Count > 0)
            {
                foreach (KeyValuePair<string, object> param in queryParameters)
                {
                    if (param.Value.Equals(value))
                        return param.Key;
                }
            }

            // The post-increment uses the current counter value for the name and then advances it,
            // so the first new value is p0.
            string paramName = "p" + queryParamCounter++;
            queryParameters.Add(paramName, value);
            return paramName;
        }

        /// <summary>
        /// Provides query string with parameters for given query tree
        /// </summary>
        /// <param name="tree">The query tree to be translated</param>
        /// <returns>The query string and parameters for the current query execution</returns>
        public QueryStringWithParams GetQueryStringWithParams(SelectClause tree)
        {
            // Only the command text is reset here; the parameter dictionary and counter carry over
            // from any earlier call on this instance.
            swqlCommand = new StringBuilder();
            tree.Accept(this);
            return new QueryStringWithParams()
            {
                QueryString = swqlCommand.ToString(),
                QueryParameters = queryParameters
            };
        }

        /// <summary>
        /// Provides spaces for pretty print of the query
        /// </summary>
        /// <param name="depth">The SWQL query has derived queries and in next query on the larger depth will be highest indent</param>
        /// <returns>The indent by depth</returns>
        public string GetCurrentIndent(int depth)
        {
            // Builds one tab per depth level; a depth of zero or less gives an empty string.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < depth; i++)
                sb.Append('\t');
            return sb.ToString();
        }

        /// <summary>
        /// Writes one complete SELECT statement, clause by clause, and is re-entered through
        /// VisitSource for each derived query in FROM or JOIN.
        /// </summary>
        public override Clause VisitSelect(SelectClause selectNode)
        {
            // Format SWQL query
            currentQueryScope = SwqlQueryScope.Statement;
            depth++;
            string indent = GetCurrentIndent(depth);

            // Nested queries start on a fresh line because VisitSource has just written an opening
            // parenthesis before them.
            if (depth != 0)
                swqlCommand.Append(Environment.NewLine);

            swqlCommand.Append(indent);
            swqlCommand.Append("SELECT ");

            if (selectNode.Distinct)
                swqlCommand.AppendFormat("DISTINCT ");

            if (selectNode.Top != null)
            {
                swqlCommand.AppendFormat("TOP {0} ", selectNode.Top.Value);
            }

            // A Count query replaces the column list with COUNT(*) AS Cnt, and an Any query with
            // TOP 1 TRUE AS _Any_; the Columns collection is only visited when neither flag is
            // set.
            if (selectNode.Count)
            {
                swqlCommand.Append("COUNT(*) AS Cnt ");
            }
            else if (selectNode.Any)
            {
                swqlCommand.Append("TOP 1 TRUE AS _Any_ ");
            }
            else
            {
                // Column visiting switches the scope to SelectColumns, which makes column
                // expressions emit aggregates and AS aliases.
                selectNode.Columns.Accept(this);
            }

            swqlCommand.Append(Environment.NewLine);
            swqlCommand.Append(indent);
            swqlCommand.Append("FROM ");
            // The FROM source may be an entity or a derived query; VisitSource writes the
            // parenthesised form for the latter.
            this.VisitSource(selectNode.From);


            if (selectNode.Join != null)
            {
                swqlCommand.Append(Environment.NewLine);
                swqlCommand.Append(indent);
                selectNode.Join.Accept(this);
            }


            if (selectNode.Where != null)
            {
                swqlCommand.Append(Environment.NewLine);
                swqlCommand.Append(indent);
                selectNode.Where.Accept(this);
            }

            // Clauses are written in the order GROUP BY, ORDER BY, WITH ROWS, WITH LIMITATION.
            // Each starts on its own line at the current indent.
            if (selectNode.GroupBy != null)
            {
                swqlCommand.Append(Environment.NewLine);
                swqlCommand.Append(indent);
                selectNode.GroupBy.Accept(this);
            }

            if (selectNode.OrderBy != null)
            {
                swqlCommand.Append(Environment.NewLine);
                swqlCommand.Append(indent);
                selectNode.OrderBy.Accept(this);
            }

            if (selectNode.WithRows != null)
            {
                swqlCommand.Append(Environment.NewLine);
                swqlCommand.Append(indent);
                selectNode.WithRows.Accept(this);
            }

            if (selectNode.WithLimitation != null)
            {
                swqlCommand.Append(Environment.NewLine);
                swqlCommand.Append(indent);
                // The limitation value is formatted straight into the text rather than being
                // passed as a parameter.
                swqlCommand.AppendFormat(" WITH LIMITATION {0}", selectNode.WithLimitation);
            }

            return selectNode;
        }

        public override Clause VisitWithRows(WithRowsClause withRowsNode)
        {
            // Both bounds are formatted into the text as they are, e.g. From 1 and To 50 give WITH
            // ROWS 1 TO 50.
            swqlCommand.AppendFormat("WITH ROWS {0} TO {1}", withRowsNode.From, withRowsNode.To);
            return withRowsNode;
        }
        public override ReadOnlyCollection<ColumnsClause> VisitColumns(ReadOnlyCollection<ColumnsClause> columnsNode)
        {
            currentQueryScope = SwqlQueryScope.SelectColumns;
            if (columnsNode != null && columnsNode.Count > 0)
            {
                // Columns are joined with a bare comma and no space, so two columns come out as
                // E.Caption,E.Status.
                for (int i = 0; i < columnsNode.Count; i++)
                {
                    if (i != 0)
                        swqlCommand.Append(",");
                    columnsNode[i].Expression.Accept(this);
                }
            }
            return columnsNode;
        }

        /// <summary>
        /// Writes the FROM or JOIN target. A derived query becomes a parenthesised block followed
        /// by AS and its alias; any clause type other than Select or SourceEntity writes nothing.
        /// </summary>
        protected Clause VisitSource(Clause sourceNode)
        {
            // The indent is taken before the nested SELECT raises depth, so the parentheses line
            // up with the outer query while the inner text sits one tab deeper.
            string indent = GetCurrentIndent(depth);
            ClauseType type = sourceNode.Type;

            switch (type)
            {
                case ClauseType.Select:
                    swqlCommand.Append(Environment.NewLine);
                    swqlCommand.Append(indent);
                    swqlCommand.Append("(");
                    sourceNode.Accept(this);
                    swqlCommand.Append(Environment.NewLine);
                    swqlCommand.Append(indent);
                    swqlCommand.Append(") AS ");
                    swqlCommand.Append(((SelectClause)sourceNode).Alias);
                    break;
                case ClauseType.SourceEntity:
                    {
                        sourceNode.Accept(this);
                    }
                    break;
            }
            return sourceNode;
        }

        public override Clause VisitSourceEntity(SourceClause sourceNode)
        {
            // Produces text such as Entity (nolock=true) AS E, with the hint present only when
            // WithNoLock is set.
            swqlCommand.Append(sourceNode.EntityType);
            if (sourceNode.WithNoLock)
            {
                swqlCommand.Append(" (nolock=true)");
            }
            swqlCommand.Append(" AS ");
            swqlCommand.Append(sourceNode.Alias);
            return sourceNode;
        }

        public override Clause VisitWhere(WhereClause whereNode)
        {
            currentQueryScope = SwqlQueryScope.WhereCondition;
            swqlCommand.Append("WHERE ");
            // The condition is written through the expression visitors while the scope is
            // WhereCondition, which is one of only two scopes that allow method calls.
            whereNode.Condition.Accept(this);
            return whereNode;
        }

        public override Clause VisitJoin(JoinClause joinNode)
        {
            currentQueryScope = SwqlQueryScope.JoinCondition;
            string indent = GetCurrentIndent(depth);

            // Outer joins are rejected outright; a cross join is written as a LEFT JOIN whose ON
            // condition is always true, (1=1), further down.
            switch (joinNode.Kind)
            {
                case JoinType.OuterJoin:
                    throw new NotImplementedException("OUTER JOIN");
                case JoinType.LeftJoin:
                case JoinType.CrossJoin:
                    swqlCommand.Append("LEFT JOIN ");
                    break;
                case JoinType.InnerJoin:
                    swqlCommand.Append("INNER JOIN ");
                    break;
            }
            VisitSource(joinNode.Join);
            // The scope is set again because visiting a derived join source runs VisitSelect and
            // its clauses, which leave the scope set to whatever that inner query wrote last.
            currentQueryScope = SwqlQueryScope.JoinCondition;
            if (joinNode.Kind == JoinType.CrossJoin)
            {
                swqlCommand.Append(Environment.NewLine);
                swqlCommand.Append(indent);
                swqlCommand.Append("ON (1=1)");
            }
            else if (joinNode.Condition != null)
            {
                swqlCommand.Append(Environment.NewLine);
                swqlCommand.Append(indent);
                swqlCommand.Append("ON ");
                joinNode.Condition.Accept(this);
            }

            return joinNode;
        }

        public override ReadOnlyCollection<GroupByClause> VisitGroupBy(ReadOnlyCollection<GroupByClause> groupByNode)
        {
            currentQueryScope = SwqlQueryScope.GroupByColumns;

            // The GROUP BY keyword is written even when the list is null or empty, since the check
            // only guards the loop.
            swqlCommand.Append("GROUP BY ");

            if (groupByNode != null && groupByNode.Count > 0)
            {
                for (int i = 0; i < groupByNode.Count; i++)
                {
                    if (i != 0)
                        swqlCommand.Append(",");
                    // The scope is GroupByColumns here, so columns are written without aggregates
                    // or aliases and method calls such as ToLower are allowed.
                    groupByNode[i].GroupBy.Accept(this);
                }
            }

            return groupByNode;
        }

        public override ReadOnlyCollection<OrderByClause> VisitOrderBys(ReadOnlyCollection<OrderByClause> orderByNode)
        {
            currentQueryScope = SwqlQueryScope.OrderByColumns;
            // Nothing, not even the keyword, is written for an empty list; items are joined with a
            // comma and space, and only descending order adds a suffix, ascending being the
            // default.
            if (orderByNode.Count > 0)
            {
                swqlCommand.Append("ORDER BY ");
                for (int i = 0, n = orderByNode.Count; i < n; i++)
                {
                    OrderByClause order = orderByNode[i];
                    if (i > 0)
                    {
                        swqlCommand.Append(", ");
                    }
                    order.Expr.Accept(this);
                    if (order.OrderType == OrderType.Descending)
                    {
                        swqlCommand.Append(" DESC");
                    }
                }
            }
            return orderByNode;
        }

        /// <summary>
        /// Builds the column reference from the optional table alias, the navigation path and the
        /// name. The navigation path is appended as is with no separator added, so any separator
        /// must already be part of it.
        /// </summary>
        public override Expression VisitColumnExpr(ColumnExpression column)
        {
            StringBuilder baseColumn = new StringBuilder();

            if (!string.IsNullOrEmpty(column.TableAlias))
            {
                baseColumn.Append(column.TableAlias);
                baseColumn.Append('.');
            }
            if (column.NavigationPath != null)
            {
                baseColumn.Append(column.NavigationPath);
            }

            baseColumn.Append(column.Name);

            //need to differ query string if we are in select part of query or not.
            if (currentQueryScope == SwqlQueryScope.SelectColumns)
            {
                swqlCommand.Append(GetColumnNameWithAggregateFunc(column.Aggregate, baseColumn.ToString()));
            }
            else
            {
                swqlCommand.Append(baseColumn);
            }

            //append alias with AS only in select part of query
            if ((currentQueryScope == SwqlQueryScope.SelectColumns) &&
                (column.Aggregate != AggregateTypes.None || (!string.IsNullOrEmpty(column.ColumnAlias) && column.ColumnAlias != column.Name)))
            {
                swqlCommand.Append(" AS ");
                swqlCommand.Append(column.ColumnAlias ?? column.Name);
            }

            return column;
        }

        private string GetColumnNameWithAggregateFunc(AggregateTypes aggrType, string column)
        {
            if (aggrType == AggregateTypes.None)
            {
                return column;
            }
            // The enum member's name in upper case wraps the column, so the SWQL function name
            // must match the member name.
            return string.Format("{0}({1})", aggrType.ToString().ToUpper(), column);
        }

        /// <summary>
        /// Null becomes the literal NULL; every other value is sent as a parameter, so user values
        /// are never spliced into the text.
        /// </summary>
        protected override Expression VisitConstant(ConstantExpression constant)
        {
            if (constant.Value == null)
            {
                swqlCommand.Append("NULL");
            }
            else
            {
                this.swqlCommand.AppendFormat("@{0}", GetQueryParameter(constant.Value));
            }
            return constant;
        }

        protected override Expression VisitMethodCall(MethodCallExpression methodCallExpression)
        {
            // Method calls are accepted only while WHERE or GROUP BY is being written; in SELECT
            // columns, ORDER BY or a JOIN ON condition this throws.
            if (currentQueryScope != SwqlQueryScope.WhereCondition && currentQueryScope != SwqlQueryScope.GroupByColumns)
            {
                throw new NotSupportedException(
                    "Methods like ToLower, ToString, Contains, etc. and SwqlFunctions are allowed in 'Where' and 'GroupBy' clauses only");
            }

            // Methods declared on SwqlFunctions are emitted under their own name as SWQL
            // functions; everything else goes through the fixed list of supported .NET methods.
            if (methodCallExpression.Method.DeclaringType != null && methodCallExpression.Method.DeclaringType == typeof(SwqlFunctions))
            {
                BuildSwqlFunctionCommand(methodCallExpression);
                return methodCallExpression;
            }

            BuildDotNetFunctionCommand(methodCallExpression);

            return methodCallExpression;
        }


        private void BuildSwqlFunctionCommand(MethodCallExpression method)
        {
            // AddDate and DateTrunc take an enum as their first argument, which SWQL expects as a
            // quoted literal instead of a parameter.
            if (method.Method.Name == nameof(SwqlFunctions.AddDate))
            {
                BuildSwqlFunctionWithInlinedFirstArgumentCommand<ValteMex.InformationService.Linq.Model.SwqlDateUnits>(method);
                return;
            }

            if (method.Method.Name == nameof(SwqlFunctions.DateTrunc))
            {
                BuildSwqlFunctionWithInlinedFirstArgumentCommand<ValteMex.InformationService.Linq.Model.SwqlDatePart>(method);
                return;
            }

            if (method.Method.Name == nameof(SwqlFunctions.Concat))
            {
                BuildSwqlFunctionWithParamsArgument(method);
                return;
            }

            // Default path for the remaining SwqlFunctions: every argument is visited in order as
            // an ordinary expression.
            BuildSwqlFunctionCommand(method, (argument, _) => argument.Accept(this));
        }

        private void BuildSwqlFunctionWithParamsArgument(MethodCallExpression method)
        {
            // The last argument must be a NewArrayExpression, as is built when the params values
            // are written inline in the lambda; an array passed as one variable fails this cast.
            // Only the elements of that array are written as the function's arguments.
            var paramsArgument = (NewArrayExpression) method.Arguments.Last();
            BuildSwqlFunctionCommand(method, paramsArgument.Expressions, (argument, _) => argument.Accept(this));
        }

        private void BuildSwqlFunctionWithInlinedFirstArgumentCommand<TFirst>(MethodCallExpression method)
            where TFirst : struct, IConvertible
        {
            BuildSwqlFunctionCommand(method, (argument, index) =>
            {
                // Only position 0 is inlined as an enum literal; the remaining arguments become
                // columns or parameters as usual.
                if (index == 0)
                {
                    BuildInlinedConstantEnumArgument<TFirst>(argument);
                }
                else
                {
                    argument.Accept(this);
                }
            });
        }

        private void BuildSwqlFunctionCommand(MethodCallExpression method, BuildArgumentDelegate buildArgumentDelegate)
        {
            BuildSwqlFunctionCommand(method, method.Arguments, buildArgumentDelegate);
        }

        /// <summary>
        /// Writes the .NET method name followed by the arguments in parentheses, separated by a
        /// comma and space, letting the delegate decide how each one is rendered; two arguments
        /// give e.g. DateTrunc('unit', E.Time).
        /// </summary>
        private void BuildSwqlFunctionCommand(
            MethodCallExpression method,
            IReadOnlyList<Expression> arguments,
            BuildArgumentDelegate buildArgumentDelegate)
        {
            swqlCommand.Append(method.Method.Name);
            swqlCommand.Append('(');

            for (int i = 0; i < arguments.Count; i++)
            {
                buildArgumentDelegate(arguments[i], i);

                // The separator is written only between arguments, so a call with no arguments
                // produces Name().
                if (i + 1 < arguments.Count)
                {
                    swqlCommand.Append(", ");
                }
            }

            swqlCommand.Append(')');
        }

        private void BuildInlinedConstantEnumArgument<T>(Expression argument)
            where T : struct, IConvertible
        {
            // The enum value must be a compile-time constant in the expression; its name is
            // lowercased and wrapped in single quotes rather than passed as a parameter.
            if (argument.NodeType == ExpressionType.Constant)
            {
                swqlCommand.Append('\'');
                swqlCommand.Append(((T) ((ConstantExpression) argument).Value).ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
                swqlCommand.Append('\'');
            }
            else
            {
                throw new NotSupportedException($"{nameof(T)} members must be provided as constant.");
            }
        }

        /// <summary>
        /// Maps the supported string and object methods to SWQL. The instance being called on is
        /// visited as an expression, while arguments are cast to ConstantExpression, so a
        /// non-constant argument fails with an invalid cast.
        /// </summary>
        private void BuildDotNetFunctionCommand(MethodCallExpression method)
        {
            switch (method.Method.Name)
            {
                case "ToLower":
                    swqlCommand.Append("ToLower(");
                    method.Object.Accept(this);
                    swqlCommand.Append(')');
                    break;
                case "ToUpper":
                    swqlCommand.Append("ToUpper(");
                    method.Object.Accept(this);
                    swqlCommand.Append(')');
                    break;
                case "ToString":
                    swqlCommand.Append("ToString(");
                    method.Object.Accept(this);
                    swqlCommand.Append(')');
                    break;
                case "Substring":
                    // Only the overload with both start and length is translated, e.g.
                    // Name.Substring(0, 3) becomes SubString(Name,@p0,@p1) with p0 = 0 and p1 = 3.
                    if (method.Arguments.Count == 1) {
                        throw new NotSupportedException("The method Substring is supported only with 2 arguments");
                    }
                    swqlCommand.Append("SubString(");
                    method.Object.Accept(this);
                    swqlCommand.AppendFormat(",@{0},@{1})",
                        GetQueryParameter(((ConstantExpression)method.Arguments[0]).Value),
                        GetQueryParameter(((ConstantExpression)method.Arguments[1]).Value));
                    break;
                case "StartsWith":
                    swqlCommand.Append('(');
                    method.Object.Accept(this);
                    // The wildcard is concatenated in SWQL, so StartsWith("ab") becomes (Name LIKE
                    // @p0+'%') with p0 = "ab" kept unchanged.
                    swqlCommand.AppendFormat(" LIKE @{0}+'%')", GetQueryParameter(((ConstantExpression)method.Arguments[0]).Value));
                    break;
                case "EndsWith":
                    swqlCommand.Append('(');
                    method.Object.Accept(this);
                    swqlCommand.AppendFormat(" LIKE '%'+@{0})", GetQueryParameter(((ConstantExpression)method.Arguments[0]).Value));
                    break;
                case "Contains":
                    BuildDotNetContainsFunctionCommand(method);
                    break;
                case "Equals":
                    swqlCommand.Append('(');
                    method.Object.Accept(this);
                    // Instance Equals is written like the == operator, e.g. (Name = @p0).
                    swqlCommand.AppendFormat(" = @{0})", GetQueryParameter(((ConstantExpression)method.Arguments[0]).Value));
                    break;
                default:
                    throw new NotSupportedException(string.Format("The method '{0}' is not supported",method.Method.Name));
            }
        }

        /// <summary>
        /// Handles three forms: string Contains on a column becomes a LIKE with wildcards on both
        /// sides, while List Contains on a constant list and the static Enumerable.Contains become
        /// an IN test against a parameter holding the array of values.
        /// </summary>
        private void BuildDotNetContainsFunctionCommand(MethodCallExpression method)
        {
            //Contains is instance method in String
            if (method.Object != null && method.Object.NodeType != ExpressionType.Constant)
            {
                    swqlCommand.Append('(');
                    method.Object.Accept(this);
                    swqlCommand.AppendFormat(" LIKE '%'+@{0}+'%')", GetQueryParameter(((ConstantExpression)method.Arguments[0]).Value));
                    return;
            }

            Expression searchedValue = method.Arguments[0];     //Left side of expression IN ()
            Expression values = method.Object;

            /* Contains in Enumerable is static method - 
                     Example: Enumerable.Contains(CustomerId, new[] { "ALFKI", "ANATR", "ANTON"))
                */
            if (method.Object == null)
            {
                    searchedValue = method.Arguments[1];     //Left side of expression IN ()
                    values = method.Arguments[0];
            }

            swqlCommand.Append('(');
            searchedValue.Accept(this);

            //Take arguments of Contains function
            object argument = ((ConstantExpression)values).Value;
            //Contains method are in List<T> also
            //In that case we would like to get array from List<T>
            MethodInfo arrayMethod = GetArrayMethod(argument.GetType());     //Right side of expression IN ()
            // When the value's type has no ToArray method it is used as is and must already be an
            // Array, or the cast below fails.
            if (arrayMethod != null)
            {
                argument = arrayMethod.Invoke(argument, null);    //Convert List<T> to Array
            }

            //In case we have no values in IN section e.g. CustomerID IN ({})
            //we should return always FALSE because IN () is denied by SWIS
            //In SQL SERVER filtering where Column IN() there are no records by default
            if (((Array)argument).Length > 0)
            {
                Array nonNullArray;
                //If we have NULLs in value section e. g. IN ('text', NULL)
                //we should return value IS NULL THEN || THEN value in ('text')
                if (IfNeededGetArrayWithoutNullValues((Array)argument, out nonNullArray))
                {
                    swqlCommand.Append(" IS NULL");
                    if (nonNullArray != null && nonNullArray.Length > 0)
                    {
                        swqlCommand.Append(" OR ");
                        searchedValue.Accept(this);
                        // The filtered array is a new instance, so it always receives its own
                        // parameter name even when an equal list was used before.
                        swqlCommand.AppendFormat(" IN @{0}", GetQueryParameter(nonNullArray));
                    }
                    swqlCommand.Append(')');
                }
                else     //If there aren't NULLs return only IN 'text'
                {
                    swqlCommand.AppendFormat(" IN @{0})", GetQueryParameter(argument));
                }
            }
            else
            {
                //SWIS doesn't support IN () section so we have to compare as <> 
                swqlCommand.Append(" <> ");
                searchedValue.Accept(this);
                swqlCommand.Append(')');
            }
        }

        private MethodInfo GetArrayMethod(Type paramType)
        {
            foreach (var itemMethod in paramType.GetRuntimeMethods())
            {
                if (itemMethod.Name == "ToArray")
                    return itemMethod;
            }
            return null;
        }

        /// <summary>
        /// Returns false when the array holds no null, leaving result null. Otherwise returns true,
        /// with result null if every element was null, or a new array of the non-null values typed
        /// by the runtime type of the first of them.
        /// </summary>
        private bool IfNeededGetArrayWithoutNullValues(Array array, out Array result)
        {
            result = null;
            var columnValues = array.Cast<object>();
            //if we haven't any NULL in array return FALSE
            if (!columnValues.Any(p => p == null))
            {
                return false;
            }

            //filter all values without NULL elements
            var nonNullValues = columnValues.Where(p => p != null).ToArray();
            //if we have empty array after filtering e.g. ('nulltext', NULL)
            //return TRUE and only part with IS NULL
            if (!nonNullValues.Any())
            {
                return true;
            }
            //In another cases we should create new array
            int lengthArra = nonNullValues.Count();
            // The element type is taken from the first remaining value, so every remaining value
            // must fit that type for CopyTo to succeed.
            result = Array.CreateInstance(nonNullValues.ElementAt(0).GetType(), lengthArra);
            nonNullValues.CopyTo(result, 0);

            return true;
        }

        protected override Expression VisitUnary(UnaryExpression u)
        {
            switch (u.NodeType)
            {
                // NOT is written as a prefix with no extra parentheses; the operand is usually a
                // binary node, which brings its own.
                case ExpressionType.Not:
                    swqlCommand.Append(" NOT ");
                    u.Operand.Accept(this);
                    break;

                // Type conversions produce no SWQL, so a cast inside the lambda is written as just
                // its operand.
                case ExpressionType.Convert:
                    u.Operand.Accept(this);
                    break; //ignore conversions

                default:
                    throw new NotSupportedException(string.Format("The unary operator '{0}' is not supported", u.NodeType));
            }
            return u;
        }


        protected override Expression VisitMember(MemberExpression memberExpression)
        {
            // Only members read directly from the lambda parameter or a member-init expression are
            // allowed, and they are written as the bare member name with no table alias. A member
            // of any other object, such as a captured closure whose Expression is a constant,
            // reaches the throw.
            if (memberExpression.Expression != null &&
                (memberExpression.Expression.NodeType == ExpressionType.Parameter ||
                 memberExpression.Expression.NodeType == ExpressionType.MemberInit))
            {
                swqlCommand.Append(memberExpression.Member.Name);
                return memberExpression;
            }

            throw new NotSupportedException(
                $"The member '{memberExpression.Member.Name}' is not supported. Try to use LoadEntity<>");
        }

        protected override Expression VisitBinary(BinaryExpression binaryExpression)
        {
            //Maintain rules about priority
            swqlCommand.Append('(');
            binaryExpression.Left.Accept(this);
            //Right expression is null operand so we should change operator from = NULL to IS
            if (binaryExpression.Right.NodeType == ExpressionType.Constant &&
                ((ConstantExpression) binaryExpression.Right).Value == null)
            {
                if (binaryExpression.NodeType == ExpressionType.Equal)
                {
                    swqlCommand.Append(" IS NULL)");
                    return binaryExpression;
                }

                if (binaryExpression.NodeType == ExpressionType.NotEqual)
                {
                    swqlCommand.Append(" IS NOT NULL)");
                    return binaryExpression;
                }
            }
            switch (binaryExpression.NodeType)
            {
                // Bitwise and logical variants map to the same keyword, since in a predicate both
                // compare booleans.
                case ExpressionType.And:
                case ExpressionType.AndAlso:
                    swqlCommand.Append(" AND ");
                    break;

                case ExpressionType.Or:
                case ExpressionType.OrElse:
                    swqlCommand.Append(" OR ");
                    break;

                case ExpressionType.Equal:
                    swqlCommand.Append(" = ");
                    break;

                case ExpressionType.NotEqual:
                    swqlCommand.Append(" <> ");
                    break;

                case ExpressionType.LessThan:
                    swqlCommand.Append(" < ");
                    break;

                case ExpressionType.LessThanOrEqual:
                    swqlCommand.Append(" <= ");
                    break;

                case ExpressionType.GreaterThan:
                    swqlCommand.Append(" > ");
                    break;

                case ExpressionType.GreaterThanOrEqual:
                    swqlCommand.Append(" >= ");
                    break;

                case ExpressionType.Add:
                    swqlCommand.Append(" + ");
                    break;

                case ExpressionType.Subtract:
                    swqlCommand.Append(" - ");
                    break;

                case ExpressionType.Multiply:
                    swqlCommand.Append(" * ");
                    break;

                case ExpressionType.Divide:
                    swqlCommand.Append(" / ");
                    break;

                case ExpressionType.Modulo:
                    swqlCommand.Append(" % ");
                    break;

                default:
                    throw new NotSupportedException(string.Format("The binary operator '{0}' is not supported", binaryExpression.NodeType));
            }
            // The right operand is visited after the operator, so a non-null constant here turns
            // into an @ parameter.
            binaryExpression.Right.Accept(this);
            swqlCommand.Append(')');

            return binaryExpression;
        }

        protected override Expression VisitConditional(ConditionalExpression condition)
        {
            // A C# conditional expression becomes CASE WHEN test THEN a ELSE b END, with each part
            // visited as an ordinary expression.
            swqlCommand.Append("CASE WHEN ");
            condition.Test.Accept(this);
            swqlCommand.Append(" THEN ");
            condition.IfTrue.Accept(this);
            swqlCommand.Append(" ELSE ");
            condition.IfFalse.Accept(this);
            swqlCommand.Append(" END");

            return condition;
        }

        /// <summary>
        /// Callback that renders one function argument, given its zero-based position so a caller
        /// can treat the first argument differently.
        /// </summary>
        private delegate void BuildArgumentDelegate(Expression argument, int index);
    }
}
