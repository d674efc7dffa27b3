/*
 * Type-checks a parsed SWQL select statement and returns a rebuilt copy of the tree in which every
 * visited expression carries a result type. Process stores the preprocessor state and starts a
 * visitor walk; each Visit override first visits its children, then works out its own type from
 * theirs and throws ParserException when operands cannot be combined or a literal does not
 * convert. Function and aggregate return types come from the function registry, and parameter
 * types come from the values in QueryExecutionContext.Current. Nested selects are handed to a
 * fresh TypeValidator with that subquery's state, and the outermost select then reconciles UNION
 * column types through ProcessUnions, which retypes columns with the nested TypeChanger. Select
 * columns are recorded by alias so that ORDER BY entries naming computed columns can take the
 * column's type.
 */
namespace ValteMex.Data.Query.Processor
{
    using SWQL.AST;
    using SWQL;
    using Utility;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Query.Swql;
    using PrePostConditions;
    using System.Globalization;
    using ValteMex.Data.Query.Expressions;
    using ValueType = SWQL.ValueType;
    using AggregateExpression = ValteMex.Data.SWQL.AST.AggregateExpression;
    using BinaryExpression = ValteMex.Data.SWQL.AST.BinaryExpression;
    using ColumnExpression = ValteMex.Data.SWQL.AST.ColumnExpression;
    using ParameterExpression = ValteMex.Data.SWQL.AST.ParameterExpression;
    using SearchedCaseExpression = ValteMex.Data.SWQL.AST.SearchedCaseExpression;
    using SimpleCaseExpression = ValteMex.Data.SWQL.AST.SimpleCaseExpression;
    using UnaryExpression = ValteMex.Data.SWQL.AST.UnaryExpression;
    using TypeHelper = ValteMex.Data.Utility.TypeHelper;
    using UnaryOperator = ValteMex.Data.SWQL.UnaryOperator;

    /// <summary>
    /// Performs the necessary data and type verification of the statement
    /// </summary>
    internal class TypeValidator : ParseTreeDuplicator, IPreProcessorStep
    {
        /// <summary>
        /// Resolves the return types of function calls and aggregates; it is also handed to each
        /// TypeValidator created for a subquery.
        /// </summary>
        private readonly IFunctionRegistry functionRegistry;
        /// <summary>
        /// True while the outermost select of this instance is being visited, so any
        /// SelectStatement reached during that walk is treated as a subquery rather than as the
        /// root.
        /// </summary>
        private bool processingSelect;
        /// <summary>
        /// State for the statement being processed; it is set by Process and used to find each
        /// subquery's own state by its Tag.
        /// </summary>
        private PreProcessorState state;

        /// <summary>
        /// Select columns already typed, keyed by alias and ignoring case; a later column with the
        /// same alias replaces the earlier entry. The ORDER BY visit reads it, so it only finds
        /// columns visited before the sort column.
        /// </summary>
        private readonly Dictionary<string, ColumnExpression> processedColumns = new Dictionary<string, ColumnExpression>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Initializes a new instance of the TypeValidator class.
        /// </summary>
        /// <param name="functionRegistry"></param>
        public TypeValidator(IFunctionRegistry functionRegistry)
        {
            // The registry is required because function and aggregate visits call it with no null
            // check.
            if (functionRegistry == null)
            {
                throw new ArgumentNullException("functionFactory");
            }

            this.functionRegistry = functionRegistry;
        }

        /// <summary>
        /// Checks that all preconditions for this preprocessor are met.
        /// </summary>
        /// <param name="processedStatement">The processed statement.</param>
        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        /// <summary>
        /// Processes the given parse tree performing necessary data and type checks
        /// </summary>
        /// <param name="statement"></param>
        /// <param name="preProcessorState"></param>
        /// <returns></returns>
        public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
        {
            // Both arguments are checked here because the walk reads the state only when a
            // subquery is met, where a null would fail far from the caller.
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            if (preProcessorState == null)
            {
                throw new ArgumentNullException("preProcessorState");
            }

            // The state must be stored before Accept, because Visit(SelectStatement) looks up
            // subquery states in it during the walk.
            this.state = preProcessorState;
            // Accept dispatches to Visit(SelectStatement), which returns the rebuilt and typed
            // statement, hence the cast.
            return (SelectStatement)statement.Accept(this);
        }

        /// <summary>
        /// Checks that all postconditions for this preprocessor are met.
        /// </summary>
        /// <param name="processedStatement">The processed statement.</param>
        public void CheckPostConditions(SelectStatement processedStatement)
        {
            // Walks the processed tree with the AllExpressionsHaveResultTypes visitor, so it is
            // meant for the output of Process, not the input statement.
            processedStatement.Accept(new AllExpressionsHaveResultTypes());
        }

        /// <summary>
        /// Handles both the root select and any nested select reached while the root is being
        /// visited; the processingSelect flag tells the two apart.
        /// </summary>
        internal override SwqlExpression Visit(SelectStatement statement)
        {
            // A nested select gets its own validator, so its processedColumns and flag start empty
            // and its aliases do not mix with the outer query's; its state must already be in
            // SubQueries under its Tag, or the dictionary lookup fails.
            if (this.processingSelect)
            {
                var subQueryState = this.state.SubQueries[statement.Tag];
                var typeValidator = new TypeValidator(functionRegistry);
                return typeValidator.Process(statement, subQueryState);
            }

            // we are only interested when processing a subquery, so toggle the flag on and off
            this.processingSelect = true;
            // The finally block resets the flag even when a ParserException escapes, so the same
            // instance can process another statement afterwards.
            try
            {
                // Children are typed first by the base duplicator, which calls back into these
                // overrides; only then can the union columns be compared, since they need result
                // types.
                return ProcessUnions((SelectStatement)base.Visit(statement));
            }
            finally
            {
                this.processingSelect = false;
            }
        }

        /// <summary>
        /// Ensures that the select statements in all the UNIONs have the type compatible selected columns
        /// </summary>
        /// <param name="selectStatement"></param>
        /// <returns></returns>
        private static SelectStatement ProcessUnions(SelectStatement selectStatement)
        {
            // With no unions there is nothing to reconcile, and the statement is returned as it
            // is.
            if (selectStatement.Unions.Count == 0)
            {
                return selectStatement;
            }

            // we'll create a new select statement if we need to adapt any of its pieces
            bool createNewSelect = false;

            // For each column position, the type is widened across the top select and all unions,
            // and both the top select and the unions are then rebuilt with that type at that
            // position.
            for (int i = 0; i < selectStatement.SelectClause.Columns.Count; i++)
            {
                // Start from the top select's column type at this position; each union column that
                // differs is merged into it.
                TypeInformation columnType = selectStatement.SelectClause.Columns[i].ResultType;
                foreach (UnionClause union in selectStatement.Unions)
                {
                    // The count check runs inside the loop for every union, so a union with a
                    // different column count fails as soon as the first column position is
                    // reached.
                    if (union.Select.SelectClause.Columns.Count != selectStatement.SelectClause.Columns.Count)
                    {
                        throw new ParserException("All queries combined using a UNION operator must have an equal number of expressions in their target lists.");
                    }

                    ColumnExpression columnExpression = union.Select.SelectClause.Columns[i];
                    // Only differing types go through GetCompatibleType; for example, with Int32
                    // on top and Int64 in a union, columnType becomes whatever GetCompatibleType
                    // returns for that pair and a rebuild is flagged.
                    if (columnType != columnExpression.ResultType)
                    {
                        columnType = TypeHelper.GetCompatibleType(columnType, columnExpression.ResultType);
                        createNewSelect = true;
                    }
                }

                // The flag is not reset between column positions, so once one column has needed a
                // change, each later position also rebuilds; SetColumnType then returns columns
                // whose type already matches unchanged.
                if (!createNewSelect) continue;

                // rebuilding the select statement recursively is slow and messy. In all known cases it is sufficient
                // to just modify the columns in the select and unions
                List<UnionClause> unionsList = new List<UnionClause>(selectStatement.Unions.Count);

                // didn't have to do this earlier because we knew the top select didn't need to be rebuild
                foreach (UnionClause union in selectStatement.Unions)
                {
                    // Copying the union's column list keeps the other positions as they are and
                    // replaces only column i with its retyped version.
                    List<ColumnExpression> unionColumnList = new List<ColumnExpression>(union.Select.SelectClause.Columns);
                    unionColumnList[i] = SetColumnType(union.Select.SelectClause.Columns[i], columnType);

                    // The union's select is rebuilt with the same clauses and the new column list;
                    // its own result type is left at default.
                    UnionClause newUnion = new UnionClause(
                        new SelectStatement(new SelectClause(union.Select.SelectClause.Top, union.Select.SelectClause.Distinct, unionColumnList),
                                            union.Select.FromClause,
                                            union.Select.WhereClause,
                                            union.Select.GroupBy,
                                            union.Select.OrderBy,
                                            union.Select.Unions,
                                            union.Select.Withs,
                                            union.Select.Return,
                                            union.Select.Tag,
                                            /*resultType*/ default(TypeInformation)),
                        union.IsDistinct);
                    unionsList.Add(newUnion);
                }

                // The top select is rebuilt after its unions so that it can carry the new union
                // list; later column positions then start from this rebuilt statement.
                List<ColumnExpression> columnList = new List<ColumnExpression>(selectStatement.SelectClause.Columns);
                columnList[i] = SetColumnType(selectStatement.SelectClause.Columns[i], columnType);

                selectStatement = new SelectStatement(new SelectClause(selectStatement.SelectClause.Top, selectStatement.SelectClause.Distinct, columnList),
                                                        selectStatement.FromClause,
                                                        selectStatement.WhereClause,
                                                        selectStatement.GroupBy,
                                                        selectStatement.OrderBy,
                                                        unionsList,
                                                        selectStatement.Withs,
                                                        selectStatement.Return,
                                                        selectStatement.Tag,
                                                        /*resultType*/ default(TypeInformation));
            }

            // Returns either the input statement or the last rebuilt one, whose columns and unions
            // carry the widened types.
            return selectStatement;
        }

        /// <summary>
        /// Returns a column of the given type: the same instance when it already matches, otherwise
        /// a new column whose top expression is retyped by TypeChanger.
        /// </summary>
        private static ColumnExpression SetColumnType(ColumnExpression columnExpression, TypeInformation topType)
        {
            PropertyRef propertyRef = columnExpression.PropertyRef;
            // The current type is read from the PropertyRef's conceptual type when one exists,
            // else from the column's own result type; a match means no copy is needed.
            if (topType == (propertyRef == null ? columnExpression.ResultType : propertyRef.ConceptualPropertyType))
            {
                return columnExpression;
            }

            // The PropertyRef is changed in place, not copied, so any other node holding the same
            // PropertyRef sees the new type too.
            if (propertyRef != null)
            {
                columnExpression.PropertyRef.ConceptualPropertyType = topType;
            }
            // TypeChanger only retypes the top node of the column expression; its children keep
            // their types.
            TypeChanger typeChanger = new TypeChanger
            {
                NewType = topType
            };
            // entity check relies on result type being validated by TypeValidator, which essentially means
            // that it will work on query after TypeValidator pass and will not work response will contain instances
            SwqlExpression expression = columnExpression.Expression.Accept(typeChanger);
            // An entity expression keeps no PropertyRef on the new column, matching how
            // Visit(ColumnExpression) builds entity columns.
            return new ColumnExpression(expression,
                                        columnExpression.Alias,
                                        expression.ExpressionKind == ExpressionKind.Entity ? null : columnExpression.PropertyRef,
                                        columnExpression.XmlPath,
                                        topType,
                                        columnExpression.ProcessingState
                                        );
        }

        /// <summary>
        /// After the base visit types the condition, a defined WHERE must be a binary expression or
        /// an IS NULL / IS NOT NULL test, and of Boolean data type.
        /// </summary>
        internal override SwqlExpression Visit(WhereClause where)
        {
            WhereClause newWhere = (WhereClause)base.Visit(where);
            if (newWhere.IsDefined)
            {
                // The check is on the node kind as well as the type, so a bare Boolean column such
                // as WHERE Enabled is rejected because it is neither binary nor a null test.
                bool isBinaryExpression = newWhere.Expression is BinaryExpression;
                bool isIsNullExpression = false;

                UnaryExpression un = newWhere.Expression as UnaryExpression;
                if (un != null)
                {
                    isIsNullExpression = (un.Operator == UnaryOperator.IsNull ||
                                            un.Operator == UnaryOperator.IsNotNull);
                }

                // For example, WHERE Name + 'x' is binary but typed as a string, so it fails the
                // Boolean data type test and throws.
                if (!(isIsNullExpression || isBinaryExpression) ||
                    newWhere.Expression.ResultType.DataType != DataType.Boolean)
                {
                    throw new ParserException(string.Format("An expression of non-boolean type specified in a context " +
                                                            "where a condition is expected, near '{0}'",
                                                            newWhere.Expression.ToString()));
                }
            }

            return newWhere;
        }

        /// <summary>
        /// A literal gets the type information mapped from its own literal type; the context it is
        /// compared with does not change it here.
        /// </summary>
        internal override SwqlExpression Visit(ConstantExpression literal)
        {
            return ConstantExpression.Make(literal.Type, literal.Value,
                                           TypeHelper.GetTypeInformation(literal.Type));
        }

        /// <summary>
        /// Parameter types come from the runtime value supplied with the query, not from the query
        /// text.
        /// </summary>
        internal override SwqlExpression Visit(ParameterExpression parameterExpression)
        {
            object value = null;

            // A parameter the query names but the caller did not supply stops validation with a
            // ParserException naming it.
            if (!QueryExecutionContext.Current.Parameters.TryGetValue(parameterExpression.Name, out value))
            {
                throw new ParserException(string.Format("Query references parameter @{0} that was not provided.",
                                                parameterExpression.Name));
            }

            TypeInformation dataType;
            // A null value cannot give a CLR type, so it is typed as NullType; any other value is
            // typed from its runtime type.
            if (value == null)
            {
                dataType = TypeInformation.NullType;
            }
            else
            {
                dataType = TypeHelper.GetTypeInformation(value.GetType());
            }

            // The typed node keeps only the name; the value is read again from the context when it
            // is validated against another operand.
            return new ParameterExpression(parameterExpression.Name, dataType);
        }

        /// <summary>
        /// An entity expression is retyped from its PropertyRef's conceptual type when it has one,
        /// which may already have been changed by column processing; otherwise its existing result
        /// type is kept.
        /// </summary>
        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            return new EntityExpression(entityExpression, null, null, null, entityExpression.PropertyRef == null
                ? entityExpression.ResultType
                : entityExpression.PropertyRef.ConceptualPropertyType);
        }

        /// <summary>
        /// Sort columns that name a computed select column are retyped from that column; all other
        /// sort columns go through the normal duplicating visit.
        /// </summary>
        internal override SwqlExpression Visit(OrderByColumn sortColumn)
        {
            if (sortColumn.Expression.ExpressionKind == ExpressionKind.Entity)
            {
                var entityExpression = (EntityExpression)sortColumn.Expression;

                // check if a computed column
                ColumnExpression computedColumn;
                // The lookup uses the entity's Member as the alias key, ignoring case, and is
                // tried only for computed property references.
                if (entityExpression.PropertyRef is ComputedPropertyRef && // no need to check in processedColumns if it's not a computed column
                    this.processedColumns.TryGetValue(entityExpression.Member, out computedColumn))
                {
                    // return a new entityExpression that points to the computed column
                    return new OrderByColumn(new EntityExpression(entityExpression, null, null, null, computedColumn.ResultType),
                        sortColumn.SortDirection);
                }
            }

            return base.Visit(sortColumn);
        }

        /// <summary>
        /// Types the column's expression and copies its type onto the column and, for non-entity
        /// expressions, onto its PropertyRef, then records the column by alias.
        /// </summary>
        internal override SwqlExpression Visit(ColumnExpression column)
        {
            ColumnExpression result;

            // The inner expression is visited first so its result type is known before the column
            // is built.
            SwqlExpression expression = column.Expression.Accept(this);

            if (expression.ExpressionKind != ExpressionKind.Entity)
            {
                // A select whose result type is still Void is taken to be a scalar subselect that
                // has just been typed by its own validator.
                if (expression.ExpressionKind == ExpressionKind.Select && expression.ResultType == TypeInformation.Void)
                {
                    // this is a subselect causing a check to be needed
                    SelectStatement subselect = (SelectStatement)expression;
                    // A scalar subselect must produce exactly one column, because that column's
                    // type becomes the subselect's value type.
                    if (subselect.SelectClause.Columns.Count != 1)
                    {
                        throw new SWQLSyntaxException("Subselect has more than one column!");
                    }

                    // The subselect is rebuilt unchanged except for its result type, which becomes
                    // the type of its only column.
                    expression = new SelectStatement(subselect.SelectClause,
                                                     subselect.FromClause,
                                                     subselect.WhereClause,
                                                     subselect.GroupBy,
                                                     subselect.OrderBy,
                                                     subselect.Unions,
                                                     subselect.Withs,
                                                     subselect.Return,
                                                     subselect.Tag,
                                                     subselect.SelectClause.Columns[0].ResultType);
                }

                // For non-entity expressions the PropertyRef is expected to be present; its
                // conceptual type is set in place to the computed type.
                column.PropertyRef.ConceptualPropertyType = expression.ResultType;
            }

            // The alias is passed only when the query defined one, and entity expressions drop the
            // PropertyRef, as in SetColumnType.
            result = new ColumnExpression(expression, column.AliasDefined ? column.Alias : null, expression.ExpressionKind == ExpressionKind.Entity ? null : column.PropertyRef, column.XmlPath, expression.ResultType, column.ProcessingState);
            // Recorded so that a later ORDER BY on this alias can find the column's type.
            this.processedColumns[result.Alias] = result;
            return result;
        }

        /// <summary>
        /// Both operands are typed before the operator is checked, and the node is rebuilt with the
        /// operator's result type.
        /// </summary>
        internal override SwqlExpression Visit(BinaryExpression binary)
        {
            SwqlExpression left = binary.Left.Accept(this);
            SwqlExpression right = binary.Right.Accept(this);
            TypeInformation resultType;

            switch (binary.ExpressionKind)
            {
                // AND and OR need Boolean operands on both sides and give a Boolean.
                case ExpressionKind.And:
                case ExpressionKind.Or:
                    ValidateBooleanExpressions(binary.ExpressionKind, left, right);
                    resultType = TypeInformation.Boolean;
                    break;
                // Arithmetic and bitwise operators take their result type from the operands'
                // common type; strings are allowed only for Plus.
                case ExpressionKind.Plus:
                case ExpressionKind.Minus:
                case ExpressionKind.Multiply:
                case ExpressionKind.Divide:
                case ExpressionKind.Modulo:
                case ExpressionKind.BitwiseAnd:
                case ExpressionKind.BitwiseOr:
                    resultType = ValidateNumericExpressions(binary.ExpressionKind, left, right);
                    break;
                // Comparisons check that the operands can share a type, including any literal or
                // parameter operand, and always give a Boolean.
                case ExpressionKind.GreaterThan:
                case ExpressionKind.GreaterThanEqual:
                case ExpressionKind.LessThan:
                case ExpressionKind.LessThanEqual:
                case ExpressionKind.Equal:
                case ExpressionKind.NotEqual:
                    ValidateExpressions(binary.ExpressionKind, left, right);
                    resultType = TypeInformation.Boolean;
                    break;

                // IN and NOT IN are typed as Boolean without checking their operands here.
                case ExpressionKind.In:
                case ExpressionKind.NotIn:
                    resultType = TypeInformation.Boolean;
                    break;
                // LIKE coerces constant operands to string constants and gives a Boolean; left and
                // right are passed by ref so the rebuilt node uses the coerced operands.
                case ExpressionKind.Like:
                case ExpressionKind.NotLike:
                    ValidateLikeStringExpressions(ref left, ref right);
                    resultType = TypeInformation.Boolean;
                    break;
                // IsA is typed as Boolean with no operand checks.
                case ExpressionKind.IsA:
                    resultType = TypeInformation.Boolean;
                    break;
                // Any other binary kind is rejected, so a new binary operator needs a case here
                // before it can pass this step.
                default:
                    throw new ParserException(string.Format("Unsupported binary operator {0}", binary.ExpressionKind));
            }

            return new BinaryExpression(binary.ExpressionKind, left, right, binary.Negate, resultType);
        }

        /// <summary>
        /// Returns the operands' common type, or throws when that type is a string and the operator
        /// is not Plus; for example, 'a' - 'b' gives a String common type with Minus and fails,
        /// while 'a' + 'b' passes.
        /// </summary>
        private TypeInformation ValidateNumericExpressions(ExpressionKind expressionKind, SwqlExpression lhsExpression, SwqlExpression rhsExpression)
        {
            var resultType = ValidateExpressions(expressionKind, lhsExpression, rhsExpression);
            // Only the DataType is tested, so any string-typed result is refused for the operators
            // other than Plus.
            if (resultType.DataType == DataType.String &&
                expressionKind != ExpressionKind.Plus)
            {
                throw new ParserException(string.Format("Operand data type string is invalid for {0} operator",
                                                        expressionKind));
            }

            return resultType;
        }

        /// <summary>
        /// Works out the result type of a binary operation and checks any constant or parameter
        /// operand against the type it will be used as.
        /// </summary>
        private TypeInformation ValidateExpressions(ExpressionKind expressionKind, SwqlExpression lhsExpression,
            SwqlExpression rhsExpression)
        {
            TypeInformation result;
            // These may be replaced below by the type each operand must convert to, while result
            // holds the operation's type.
            var lhsType = lhsExpression.ResultType;
            var rhsType = rhsExpression.ResultType;

            // SWQL allows a datetime to be added or subtracted from a numeric value, where the number is
            // interpreted as a day-count. So for example, the query "SELECT foo WHERE ADDDAYS(2, Birthday) < getdate()"
            // selects elements whose birthday is some time in the next two days.

            // Adding a datetime to a number - mark it as a datetime
            if (expressionKind == ExpressionKind.Plus &&
                lhsExpression.ResultType == TypeInformation.DateTime &&
                rhsExpression.ResultType != TypeInformation.DateTime)
            {
                // Convert the RHS to a decimal and use this type for type checking.
                rhsType = TypeInformation.Decimal;
                // Mark the result as a datetime
                result = TypeInformation.DateTime;
            }
            else if (expressionKind == ExpressionKind.Plus &&
                lhsExpression.ResultType != TypeInformation.DateTime &&
                rhsExpression.ResultType == TypeInformation.DateTime)
            {
                // Convert the LHS to a decimal and use this type for type checking.
                lhsType = TypeInformation.Decimal;
                // Mark the result as a datetime
                result = TypeInformation.DateTime;
            }
            // Subtracting a number from a datetime, do the same as above.
            else if (expressionKind == ExpressionKind.Minus &&
                lhsExpression.ResultType == TypeInformation.DateTime &&
                rhsExpression.ResultType != TypeInformation.DateTime)
            {
                // Convert the RHS to a decimal and use this type for type checking.
                rhsType = TypeInformation.Decimal;
                // Mark the result as a datetime
                result = TypeInformation.DateTime;
            }
            else
            {
                // In the general case both operands are checked against their common type; for
                // example, an Int16 column compared with the constant 70000 yields Int16 if that
                // is the common type, and ValidateLiteral then reports an overflow for type short.
                result = TypeHelper.GetCompatibleType(lhsExpression.ResultType, rhsExpression.ResultType);

                lhsType = result;
                rhsType = result;
            }

            // Only literals and parameters can be checked at this stage, since their values are
            // known; other operands are trusted to have their computed types.
            if (lhsExpression.ExpressionKind == ExpressionKind.Constant)
            {
                ValidateConstantExpression(lhsExpression, lhsType);
            }

            if (rhsExpression.ExpressionKind == ExpressionKind.Constant)
            {
                ValidateConstantExpression(rhsExpression, rhsType);
            }

            // Parameters are checked with their runtime values, so the same query text may pass or
            // fail depending on the values supplied.
            if (lhsExpression.ExpressionKind == ExpressionKind.Parameter)
            {
                ValidateParameterExpression(lhsExpression, lhsType);
            }
            if (rhsExpression.ExpressionKind == ExpressionKind.Parameter)
            {
                ValidateParameterExpression(rhsExpression, rhsType);
            }

            return result;
        }

        /// <summary>
        /// Casts the operand to a constant and validates its literal text and literal type against
        /// the target type.
        /// </summary>
        private void ValidateConstantExpression(SwqlExpression rhsExpression, TypeInformation commonType)
        {
            var expr = (ConstantExpression)rhsExpression;
            ValidateLiteral(commonType, expr.Type, expr.Value);
        }

        /// <summary>
        /// Looks the parameter's value up again, maps its runtime type to a literal type and
        /// validates its invariant-culture text as a literal of that type.
        /// </summary>
        private void ValidateParameterExpression(SwqlExpression paramExpression, TypeInformation commonType)
        {
            var expr = (ParameterExpression)paramExpression;

            object value = null;
            // The same missing-parameter error as in Visit(ParameterExpression) is raised, since
            // this can be reached with a parameter name that is not in the context.
            if (!QueryExecutionContext.Current.Parameters.TryGetValue(expr.Name, out value))
            {
                throw new ParserException(string.Format("Query references parameter @{0} that was not provided.",
                                                expr.Name));
            }

            TypeInformation dataType;
            if (value == null)
            {
                dataType = TypeInformation.NullType;
            }
            else
            {
                dataType = TypeHelper.GetTypeInformation(value.GetType());
            }

            ValueType valueType;
            // Only values whose type maps to a literal type are checked; others pass without a
            // conversion check.
            if (TypeHelper.TryGetValueType(dataType, out valueType))
            {
                // Formatting with the invariant culture matches the invariant parsing in
                // ValidateLiteral, so a double such as 1.5 round-trips as "1.5" whatever the
                // current culture.
                ValidateLiteral(commonType, valueType, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Both operands must have Boolean data type; the error message names the operator, not the
        /// offending operand.
        /// </summary>
        private void ValidateBooleanExpressions(ExpressionKind op, SwqlExpression lhsExpression,
            SwqlExpression rhsExpression)
        {
            if (lhsExpression.ResultType.DataType != DataType.Boolean ||
                rhsExpression.ResultType.DataType != DataType.Boolean)
            {
                throw new ParserException(
                    string.Format(
                        "An expression of non-boolean type specified in a context where a condition is expected , near '{0}'",
                        op));
            }
        }

        /// <summary>
        /// Non-string constants are replaced by string constants holding the same value text, so
        /// LIKE 123 becomes LIKE '123'; non-constant operands are left as they are and no error is
        /// raised.
        /// </summary>
        private void ValidateLikeStringExpressions(ref SwqlExpression left, ref SwqlExpression right)
        {
            if (left.ExpressionKind == ExpressionKind.Constant)
            {
                var leftExpr = (ConstantExpression)left;
                if (leftExpr.Type != ValueType.String)
                {
                    left = ConstantExpression.Make(ValueType.String, leftExpr.Value, TypeInformation.String);
                }
            }
            if (right.ExpressionKind == ExpressionKind.Constant)
            {
                var rightExpr = (ConstantExpression)right;
                if (rightExpr.Type != ValueType.String)
                {
                    right = ConstantExpression.Make(ValueType.String, rightExpr.Value, TypeInformation.String);
                }
            }
        }

        /// <summary>
        /// Checks a literal in two stages: first its text is parsed as its own literal type into a
        /// typed holder, then, if the target type differs, that value is converted to the target's
        /// data type; parse or conversion failures become ParserException.
        /// </summary>
        private static void ValidateLiteral(TypeInformation commonType, ValueType expressionType, string exprressionValue)
        {
            // NULL literals convert to any type, so they return before any parsing.
            if (expressionType == ValueType.NULL)
            {
                return;
            }

            IValueHolder valueHolder;

            // First stage: parse the text as the literal's own type using the invariant culture; a
            // text that does not fit that type raises a format error reported against that type.
            switch (expressionType)
            {
                case ValueType.Int:
                    try
                    {
                        valueHolder = new ValueHolder<int>(int.Parse(exprressionValue, CultureInfo.InvariantCulture), TypeInformation.Int32);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type int.",
                                          exprressionValue));
                    }
                    break;
                // String literals need no parsing, so any text is accepted at this stage.
                case ValueType.String:
                    valueHolder = new ValueHolder<string>(exprressionValue, TypeInformation.String);
                    break;
                case ValueType.Long:
                    try
                    {
                        valueHolder = new ValueHolder<long>(long.Parse(exprressionValue, CultureInfo.InvariantCulture), TypeInformation.Int64);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type long.",
                                          exprressionValue));
                    }
                    break;
                case ValueType.Boolean:
                    try
                    {
                        bool boolValue = BooleanParser.Parse(exprressionValue);
                        valueHolder = new ValueHolder<bool>(boolValue, TypeInformation.Boolean);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type boolean.",
                                          exprressionValue));
                    }
                    break;
                case ValueType.Double:
                    try
                    {
                        valueHolder = new ValueHolder<double>(double.Parse(exprressionValue, CultureInfo.InvariantCulture), TypeInformation.Double);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type double.",
                                          exprressionValue));
                    }
                    break;
                case ValueType.Float:
                    try
                    {
                        valueHolder = new ValueHolder<float>(float.Parse(exprressionValue, CultureInfo.InvariantCulture), TypeInformation.Single);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type double.",
                                          exprressionValue));
                    }
                    break;
                // Datetime literals are parsed by TypeHelper.ConvertToDateTime; its format errors
                // are reported as datetime conversion failures.
                case ValueType.DateTime:
                    try
                    {
                        var dateTimeValue = TypeHelper.ConvertToDateTime(exprressionValue);
                        valueHolder = new ValueHolder<DateTime>(dateTimeValue, TypeInformation.DateTime);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type datetime.",
                                          exprressionValue));
                    }
                    break;
                case ValueType.NULL:
                    valueHolder = new ValueHolder<DBNull>(DBNull.Value, TypeInformation.Void);
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Unsupported constant expression type {0}",
                                                                       exprressionValue));
            }

            // When the literal's own type already equals the target type, the parse above was the
            // whole check.
            if (commonType == valueHolder.DataType)
            {
                return;
            }

            // Second stage: try converting the parsed value to the target data type; data types
            // with no case here, such as String or Decimal, pass without further checks. For
            // example, a target of Int32 with the string literal 'abc' makes Convert.ToInt32 raise
            // a format error, reported as a failure to parse to int.
            switch (commonType.DataType)
            {
                // Each numeric case only tests the conversion and discards its result; the literal
                // stays as written in the tree.
                case DataType.Int16:
                    try
                    {
                        Convert.ToInt16(valueHolder.Value, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type short.",
                                          valueHolder.Value));
                    }
                    catch (OverflowException)
                    {
                        throw new ParserException(string.Format("The conversion of the value {0} overflowed the data type short."
                                                                , valueHolder.Value));
                    }
                    break;
                case DataType.Int32:
                    try
                    {
                        Convert.ToInt32(valueHolder.Value, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type int.",
                                          valueHolder.Value));
                    }
                    catch (OverflowException)
                    {
                        throw new ParserException(string.Format("The conversion of the value {0} overflowed the data type int."
                                                                , valueHolder.Value));
                    }
                    break;
                case DataType.Int64:
                    try
                    {
                        Convert.ToInt64(valueHolder.Value, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type long.",
                                          valueHolder.Value));
                    }
                    catch (OverflowException)
                    {
                        throw new ParserException(
                            string.Format("The conversion of the value {0} overflowed the data type long.",
                                          valueHolder.Value));
                    }
                    break;
                case DataType.Double:
                    try
                    {
                        Convert.ToDouble(valueHolder.Value, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type double.",
                                          valueHolder.Value));
                    }
                    catch (OverflowException)
                    {
                        throw new ParserException(
                            string.Format("The conversion of the value {0} overflowed the data type double.",
                                          valueHolder.Value));
                    }
                    break;
                case DataType.Single:
                    try
                    {
                        Convert.ToSingle(valueHolder.Value, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type double.",
                                          valueHolder.Value));
                    }
                    catch (OverflowException)
                    {
                        throw new ParserException(
                            string.Format("The conversion of the value {0} overflowed the data type single.",
                                          valueHolder.Value));
                    }
                    break;
                // For example, with a Byte target the Int literal 300 parses as int 300, then
                // Convert.ToByte overflows, giving the message that 300 overflowed the data type
                // byte.
                case DataType.Byte:
                    try
                    {
                        Convert.ToByte(valueHolder.Value, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(string.Format("Conversion failed when parsing the value {0} to data type byte.", valueHolder.Value));
                    }
                    catch (OverflowException)
                    {
                        throw new ParserException(string.Format("The conversion of the value {0} overflowed the data type byte.", valueHolder.Value));
                    }
                    break;
                // Boolean targets convert through the value's string form and BooleanParser, so
                // numbers and strings are accepted only where BooleanParser accepts their text.
                case DataType.Boolean:
                    try
                    {
                        BooleanParser.Parse(valueHolder.Value.ToString());
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type boolean.",
                                          valueHolder.Value));
                    }
                    break;
                // The datetime target re-parses the original literal text, not the parsed holder
                // value.
                case DataType.DateTime:
                    try
                    {
                        TypeHelper.ConvertToDateTime(exprressionValue);
                    }
                    catch (FormatException)
                    {
                        throw new ParserException(
                            string.Format("Conversion failed when parsing the value {0} to data type datetime.",
                                          valueHolder.Value));
                    }
                    break;
            }
        }

        /// <summary>
        /// Arguments are typed first, and the registry then picks the return type from the function
        /// name and the argument types in order.
        /// </summary>
        internal override SwqlExpression Visit(FunctionCallExpression function)
        {
            // ToList runs the visits once here, so the typed arguments are reused both for the
            // lookup and for the new node.
            var processedParameters = function.Parameters.Select(param => param.Accept(this)).ToList();
            var funcReturnType = this.functionRegistry.GetFunctionReturnType(function.FunctionName,
                                                                              processedParameters.Select(expr => expr.ResultType));

            return new FunctionCallExpression(function.FunctionName,
                                              processedParameters,
                                              funcReturnType);
        }

        /// <summary>
        /// Types the operand first; sign and bitwise NOT keep the operand's type, while the null
        /// tests give a Boolean, and no operand type is checked here.
        /// </summary>
        internal override SwqlExpression Visit(UnaryExpression unary)
        {
            var expr = unary.Expression.Accept(this);
            TypeInformation resultType;

            switch (unary.Operator)
            {
                case UnaryOperator.Positive:
                case UnaryOperator.Negative:
                    resultType = expr.ResultType;
                    break;
                case UnaryOperator.BitwizeNot:
                    resultType = expr.ResultType;
                    break;
                case UnaryOperator.IsNull:
                case UnaryOperator.IsNotNull:
                    resultType = TypeInformation.Boolean;
                    break;
                default:
                    // Any unary operator without a case is rejected, so a new one must be added
                    // here.
                    throw new ParserException(string.Format("Unsupported unary operator [{0}].", unary.Operator));
            }

            return new UnaryExpression(unary.Operator, expr, resultType);
        }

        /// <summary>
        /// An aggregate has a single argument expression; its typed result is passed to the
        /// registry as a one-element type list to get the aggregate's return type.
        /// </summary>
        internal override SwqlExpression Visit(AggregateExpression aggregateExpression)
        {
            var arg = aggregateExpression.Arguments.Accept(this);
            var funcReturnType = this.functionRegistry.GetFunctionReturnType(aggregateExpression.FunctionName,
                                                                              new TypeInformation[] { arg.ResultType });

            return new AggregateExpression(aggregateExpression.FunctionName, arg,
                                           aggregateExpression.IsDistinct, funcReturnType);
        }

        /// <summary>
        /// Types every WHEN clause and the ELSE branch, works out one result type from the THEN and
        /// ELSE expressions, then requires each WHEN condition to be Boolean.
        /// </summary>
        internal override SwqlExpression Visit(SearchedCaseExpression searchedCaseExpression)
        {
            // Each WHEN clause is visited as a whole, so both its condition and its result
            // expression are typed before the checks below.
            var newWhenClauses = searchedCaseExpression.WhenClauses
                .Select(when => (WhenClause)when.Accept(this))
                .ToList();

            var newElseExpression = searchedCaseExpression.ElseExpression == null
                                        ? null
                                        : searchedCaseExpression.ElseExpression.Accept(this);

            // Validate that the types of the expressions of each WHEN/ELSE clauses are coerceable to a common type.
            var resultType = GetResultType(newWhenClauses, newElseExpression);

            // Validate that each of the conditions are comparable
            foreach (var when in newWhenClauses)
            {
                // This check runs after the result type has been worked out, so any error raised
                // while combining the branch types comes first.
                if (when.WhenExpression.ResultType.DataType != DataType.Boolean)
                {
                    throw new ParserException(string.Format("An expression of non-boolean type specified in a context where a condition is expected, near '{0}'", when));
                }
            }

            return new SearchedCaseExpression(newWhenClauses, newElseExpression, resultType);
        }

        /// <summary>
        /// In the simple form the WHEN expressions are compared with the input value rather than
        /// used as conditions, so there is no Boolean check; only the branch result types are
        /// combined.
        /// </summary>
        internal override SwqlExpression Visit(SimpleCaseExpression simpleCaseExpression)
        {
            var newInpExpression = simpleCaseExpression.InputExpression.Accept(this);
            var newWhenClauses = simpleCaseExpression.WhenClauses
                .Select(when => (WhenClause)when.Accept(this))
                .ToList();
            var newElseExpression = simpleCaseExpression.ElseExpression == null
                                        ? null
                                        : simpleCaseExpression.ElseExpression.Accept(this);

            // Validate that the types of the expressions of each WHEN/ELSE clauses are coerceable to a common type.
            var resultType = GetResultType(newWhenClauses, newElseExpression);

            return new SimpleCaseExpression(newInpExpression, newWhenClauses, newElseExpression, resultType);
        }

        /// <summary>
        /// Folds GetCompatibleType over the THEN types and the ELSE type, seeded with NullType; a
        /// missing ELSE counts as NullType. For THEN types A and B and no ELSE, it computes
        /// Compat(Compat(Compat(NullType, A), B), NullType).
        /// </summary>
        private static TypeInformation GetResultType(IEnumerable<WhenClause> whens, SwqlExpression elseClause)
        {
            return whens.Select(w => w.ResultExpression.ResultType)
                        .Concat(new[] { elseClause == null ? TypeInformation.NullType : elseClause.ResultType })
                        .Aggregate(TypeInformation.NullType, TypeHelper.GetCompatibleType);
        }

        /// <summary>
        /// Retypes only the node it is applied to: each override builds a copy of that node with
        /// the same children and NewType as its result type, without visiting the children.
        /// </summary>
        private class TypeChanger : ParseTreeDuplicator
        {
            /// <summary>
            /// Must be set before the visitor is used; every override reads it.
            /// </summary>
            public TypeInformation NewType { get; set; }

            internal override SwqlExpression Visit(AggregateExpression aggregateExpression)
            {
                return new AggregateExpression(aggregateExpression.FunctionName, aggregateExpression.Arguments, aggregateExpression.IsDistinct, NewType);
            }

            internal override SwqlExpression Visit(BinaryExpression binary)
            {
                return new BinaryExpression(binary.ExpressionKind, binary.Left, binary.Right, binary.Negate, NewType);
            }

            internal override SwqlExpression Visit(ConstantExpression literal)
            {
                return ConstantExpression.Make(literal.Type, literal.Value, NewType);
            }

            /// <summary>
            /// Entity expressions are rebuilt from their entity, member and PropertyRef, with
            /// NewType as their type.
            /// </summary>
            internal override SwqlExpression Visit(EntityExpression entityExpression)
            {
                return new EntityExpression(entityExpression.QualifiedEntity, entityExpression.Member, NewType, null, entityExpression.PropertyRef, null);
            }

            internal override SwqlExpression Visit(FunctionCallExpression function)
            {
                return new FunctionCallExpression(function.FunctionName, function.Parameters, NewType);
            }

            internal override SwqlExpression Visit(ParameterExpression parameterExpression)
            {
                return new ParameterExpression(parameterExpression.Name, NewType);
            }

            internal override SwqlExpression Visit(SearchedCaseExpression searchedCaseExpression)
            {
                return new SearchedCaseExpression(searchedCaseExpression.WhenClauses, searchedCaseExpression.ElseExpression, NewType);
            }

            internal override SwqlExpression Visit(SelectStatement statement)
            {
                return new SelectStatement(
                        statement.SelectClause,
                        statement.FromClause,
                        statement.WhereClause,
                        statement.GroupBy,
                        statement.OrderBy,
                        statement.Unions,
                        statement.Withs,
                        statement.Return,
                        statement.Tag,
                        NewType
                    );
            }

            internal override SwqlExpression Visit(SimpleCaseExpression simpleCaseExpression)
            {
                return new SimpleCaseExpression(simpleCaseExpression.InputExpression, simpleCaseExpression.WhenClauses, simpleCaseExpression.ElseExpression, NewType);
            }

            internal override SwqlExpression Visit(UnaryExpression unary)
            {
                return new UnaryExpression(unary.Operator, unary.Expression, NewType);
            }
        }

        /// <summary>
        /// A non-generic view of a parsed literal, so the second stage of ValidateLiteral can read
        /// any parsed value as an object together with its type.
        /// </summary>
        private interface IValueHolder
        {
            TypeInformation DataType { get; }

            object Value { get; }
        }

        /// <summary>
        /// Adds a typed Value that hides the object one from the base interface.
        /// </summary>
        private interface IValueHolder<T> : IValueHolder
        {
            new T Value { get; }
        }

        /// <summary>
        /// Pairs a parsed literal value with the TypeInformation it was parsed as; both are fixed
        /// at construction.
        /// </summary>
        private class ValueHolder<T> : IValueHolder<T>
        {
            private readonly T value;
            private readonly TypeInformation dataType;

            internal ValueHolder(T value, TypeInformation dataType)
            {
                this.value = value;
                this.dataType = dataType;
            }

            public TypeInformation DataType
            {
                get { return dataType; }
            }

            public T Value
            {
                get { return value; }
            }

            /// <summary>
            /// The object view returns the typed value, boxed when T is a value type, so the
            /// Convert calls in ValidateLiteral receive the parsed value itself.
            /// </summary>
            object IValueHolder.Value
            {
                get { return Value; }
            }
        }
    }
}
