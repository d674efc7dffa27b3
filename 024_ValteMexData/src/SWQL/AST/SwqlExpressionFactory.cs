namespace ValteMex.Data.SWQL.AST
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Query;
    using ValteMex.Data.Utility;
    using IPropertyReference = ValteMex.Data.SWQL.IPropertyReference;
    using ValueType = ValteMex.Data.SWQL.ValueType;

    /// <summary>
    /// Factory implementation for constructing SWQL AST objects.
    /// </summary>
    internal class SwqlExpressionFactory : ISwqlExpressionFactory
    {
        /// <summary>
        /// Stores the provider catalog.
        /// </summary>
        private readonly IDataProviderCatalog _providerCatalog;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwqlExpressionFactory"/> class.
        /// </summary>
        /// <param name="providerCatalog">
        /// The provider catalog.
        /// </param>
        internal SwqlExpressionFactory(IDataProviderCatalog providerCatalog)
        {
            _providerCatalog = providerCatalog;
        }

        #region ISwqlExpressionFactory Members

        /// <summary>
        /// Makes a new binary expression.
        /// </summary>
        /// <param name="operatorKind">
        /// The operator kind.
        /// </param>
        /// <param name="left">
        /// The left for the binary expression.
        /// </param>
        /// <param name="right">
        /// The right for the binary expression.
        /// </param>
        /// <returns>
        /// An <see cref="IBinaryExpression"/> object.
        /// </returns>
        public IBinaryExpression MakeBinaryExpression(ExpressionKind operatorKind, ISwqlExpression left, ISwqlExpression right)
        {
            return this.MakeBinaryExpression(operatorKind, left, right, false);
        }

        /// <summary>
        /// Makes a new binary expression.
        /// </summary>
        /// <param name="operatorKind">
        /// The operator kind.
        /// </param>
        /// <param name="left">
        /// The left for the binary expression.
        /// </param>
        /// <param name="right">
        /// The right for the binary expression.
        /// </param>
        /// <param name="negate">
        /// Whether to negate.
        /// </param>
        /// <returns>
        /// An <see cref="IBinaryExpression"/> object.
        /// </returns>
        public IBinaryExpression MakeBinaryExpression(ExpressionKind operatorKind, ISwqlExpression left, ISwqlExpression right, bool negate)
        {
            ArgumentCheck.NotNull(left, "left");
            ArgumentCheck.NotNull(right, "right");
            ArgumentCheck.IsOfType<SwqlExpression>(left, "left");
            ArgumentCheck.IsOfType<SwqlExpression>(right, "right");
            // The result type is left at its default value. Resolving it is left to a later stage.
            return new BinaryExpression(operatorKind, (SwqlExpression)left, (SwqlExpression)right, negate, default(TypeInformation));
        }

        /// <summary>
        /// Makes a new constant expression.
        /// </summary>
        /// <param name="type">
        /// The type of value.
        /// </param>
        /// <param name="value">
        /// The string representation of the constant value.
        /// </param>
        /// <returns>
        /// An <see cref="IConstantExpression"/> object.
        /// </returns>
        public IConstantExpression MakeConstantExpression(ValueType type, string value)
        {
            return ConstantExpression.Make(type, value);
        }

        /// <summary>
        /// Makes a new function call expression.
        /// </summary>
        /// <param name="name">
        /// The function name.
        /// </param>
        /// <param name="parameters">
        /// The function parameters.
        /// </param>
        /// <returns>
        /// An <see cref="IFunctionCallExpression"/> object.
        /// </returns>
        public IFunctionCallExpression MakeFunctionCallExpression(string name, params ISwqlExpression[] parameters)
        {
            return this.MakeFunctionCallExpression(name, (IEnumerable<ISwqlExpression>)parameters);
        }

        /// <summary>
        /// Makes a new function call expression.
        /// </summary>
        /// <param name="name">
        /// The function name.
        /// </param>
        /// <param name="parameters">
        /// The function parameters.
        /// </param>
        /// <returns>
        /// An <see cref="IFunctionCallExpression"/> object.
        /// </returns>
        public IFunctionCallExpression MakeFunctionCallExpression(string name, IEnumerable<ISwqlExpression> parameters)
        {
            // Parameters are cast lazily, and a null parameter sequence is not checked here.
            return new FunctionCallExpression(name, parameters.Cast<SwqlExpression>(), default(TypeInformation));
        }

        /// <summary>
        /// Makes a new table source expression.
        /// </summary>
        /// <param name="expression">
        /// The table source.
        /// </param>
        /// <param name="alias">
        /// The alias.
        /// </param>
        /// <returns>
        /// An <see cref="ISourceExpression"/> object.
        /// </returns>
        public ISourceExpression MakeSourceExpression(ISwqlExpression expression, string alias)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            // alias can be null
            return new SourceExpression((SwqlExpression)expression, alias);
        }

        /// <summary>
        /// Makes a new table source expression.
        /// </summary>
        /// <param name="expression">
        /// The table source.
        /// </param>
        /// <param name="alias">
        /// The alias.
        /// </param>
        /// <param name="entityReference">
        /// The entity reference.
        /// </param>
        /// <returns>
        /// An <see cref="ISourceExpression"/> object.
        /// </returns>
        public ISourceExpression MakeSourceExpression(ISwqlExpression expression, string alias, IEntityReference entityReference)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            ArgumentCheck.IsOfType<EntityRef>(entityReference, "entityReference");
            // alias can be null
            return new SourceExpression((SwqlExpression)expression, alias, null, true, (EntityRef)entityReference);
        }

        /// <summary>
        /// Makes a new table source expression.
        /// </summary>
        /// <param name="expression">
        /// The table source.
        /// </param>
        /// <param name="alias">
        /// The alias.
        /// </param>
        /// <param name="arguments">
        /// The arguments, if any, to the table-valued-function.
        /// </param>
        /// <returns>
        /// An <see cref="ISourceExpression"/> object.
        /// </returns>
        public ISourceExpression MakeSourceExpression(ISwqlExpression expression, string alias, IEnumerable<IParameterValueExpression> arguments)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            ArgumentCheck.NotNull(arguments, "arguments");
            // Arguments are cast lazily, so an argument of a foreign type fails only on
            // enumeration.
            return new SourceExpression((SwqlExpression)expression, alias, arguments.Cast<ParameterValueExpression>());
        }

        /// <summary>
        /// Makes a new table source expression.
        /// </summary>
        /// <param name="expression">
        /// The table source.
        /// </param>
        /// <param name="alias">
        /// The alias.
        /// </param>
        /// <param name="entityReference">
        /// The entity reference.
        /// </param>
        /// <param name="arguments">
        /// The arguments, if any, to the table-valued-function.
        /// </param>
        /// <returns>
        /// An <see cref="ISourceExpression"/> object.
        /// </returns>
        public ISourceExpression MakeSourceExpression(ISwqlExpression expression, string alias, IEntityReference entityReference, IEnumerable<IParameterValueExpression> arguments)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            ArgumentCheck.IsOfType<EntityRef>(entityReference, "entityReference");
            ArgumentCheck.NotNull(arguments, "arguments");
            return new SourceExpression((SwqlExpression)expression, alias, arguments.Cast<ParameterValueExpression>(), true, (EntityRef)entityReference);
        }

        /// <summary>
        /// Makes a new entity expression.
        /// </summary>
        /// <param name="path">
        /// The entity prefix path.
        /// </param>
        /// <param name="member">
        /// The member name.
        /// </param>
        /// <returns>
        /// An <see cref="IEntityExpression"/> object.
        /// </returns>
        public IEntityExpression MakeEntityExpression(string path, string member)
        {
            ArgumentCheck.NotNull(path, "path");
            ArgumentCheck.NotNull(member, "member");
            // The path is split into name parts by QualifiedName.ParseName, and the member is
            // appended as the last part.
            return new EntityExpression(new QualifiedName(QualifiedName.ParseName(path), member));
        }

        /// <summary>
        /// Makes a new entity expression.
        /// </summary>
        /// <param name="path">
        /// The entity prefix path.
        /// </param>
        /// <param name="member">
        /// The member name.
        /// </param>
        /// <param name="propertyReference">
        /// The property reference.
        /// </param>
        /// <returns>
        /// An <see cref="IEntityExpression"/> object.
        /// </returns>
        public IEntityExpression MakeEntityExpression(string path, string member, IPropertyReference propertyReference)
        {
            ArgumentCheck.NotNull(path, "path");
            ArgumentCheck.NotNull(member, "member");
            ArgumentCheck.NotNull(propertyReference, "propertyReference");
            // Property reference null is already rejected by the check above. This check only
            // confirms the concrete type before the cast.
            ArgumentCheck.IsOfTypeOrNull<PropertyRef>(propertyReference, "propertyReference");
            // The entity expression's type is taken from the property reference, so the two stay
            // consistent.
            return new EntityExpression(new QualifiedName(QualifiedName.ParseName(path), member), null,
                propertyReference.Type, null, (PropertyRef)propertyReference);
        }

        /// <summary>
        /// Makes a new entity expression.
        /// </summary>
        /// <param name="names">
        /// The full name components of the entity.
        /// </param>
        /// <returns>
        /// An <see cref="IEntityExpression"/> object.
        /// </returns>
        public IEntityExpression MakeEntityExpression(params string[] names)
        {
            ArgumentCheck.NotNull(names, "names");
            ArgumentCheck.IsOfTypeOrNull<string[]>(names, "names");
            return new EntityExpression(new QualifiedName(names));
        }

        /// <summary>
        /// Makes a new entity expression.
        /// </summary>
        /// <param name="propertyReference">
        /// The property reference.
        /// </param>
        /// <param name="names">
        /// The full name components of the entity.
        /// </param>
        /// <returns>
        /// An <see cref="IEntityExpression"/> object.
        /// </returns>
        public IEntityExpression MakeEntityExpression(IPropertyReference propertyReference, params string[] names)
        {
            ArgumentCheck.NotNull(names, "names");
            ArgumentCheck.IsOfTypeOrNull<string[]>(names, "names");
            ArgumentCheck.NotNull(propertyReference, "propertyReference");
            ArgumentCheck.IsOfTypeOrNull<PropertyRef>(propertyReference, "propertyReference");
            return new EntityExpression(new QualifiedName(names), null,
                propertyReference.Type, null, (PropertyRef)propertyReference);
        }

        /// <summary>
        /// Makes a new entity expression.
        /// </summary>
        /// <param name="qualifiedName">
        /// The full name of the entity.
        /// </param>
        /// <returns>
        /// An <see cref="IEntityExpression"/> object.
        /// </returns>
        public IEntityExpression MakeEntityExpression(IQualifiedName qualifiedName)
        {
            ArgumentCheck.NotNull(qualifiedName, "qualifiedName");
            ArgumentCheck.IsOfTypeOrNull<IQualifiedName>(qualifiedName, "qualifiedName");
            return new EntityExpression(qualifiedName);
        }

        /// <summary>
        /// Makes a new entity expression.
        /// </summary>
        /// <param name="qualifiedName">
        /// The full name of the entity.
        /// </param>
        /// <param name="propertyReference">
        /// The property reference.
        /// </param>
        /// <returns>
        /// An <see cref="IEntityExpression"/> object.
        /// </returns>
        public IEntityExpression MakeEntityExpression(IQualifiedName qualifiedName, IPropertyReference propertyReference)
        {
            ArgumentCheck.NotNull(qualifiedName, "qualifiedName");
            ArgumentCheck.IsOfTypeOrNull<IQualifiedName>(qualifiedName, "qualifiedName");
            ArgumentCheck.NotNull(propertyReference, "propertyReference");
            ArgumentCheck.IsOfTypeOrNull<PropertyRef>(propertyReference, "propertyReference");
            return new EntityExpression(qualifiedName, null, propertyReference.Type, null, (PropertyRef)propertyReference);
        }

        /// <summary>
        /// Makes a new entity reference.
        /// </summary>
        /// <param name="entity">
        /// The schema model entity.
        /// </param>
        /// <returns>
        /// An <see cref="IEntityReference"/> object.
        /// </returns>
        public IEntityReference MakeEntityReference(IEntityType entity)
        {
            ArgumentCheck.NotNull(entity, "entity");
            ArgumentCheck.IsOfTypeOrNull<EntityType>(entity, "entity");
            return new EntityRef(entity);
        }

        /// <summary>
        /// Makes a new entity reference.
        /// </summary>
        /// <param name="entity">
        /// The schema model entity.
        /// </param>
        /// <param name="alias">
        /// The alias.
        /// </param>
        /// <returns>
        /// An <see cref="IEntityReference"/> object.
        /// </returns>
        public IEntityReference MakeEntityReference(IEntityType entity, string alias)
        {
            ArgumentCheck.NotNull(entity, "entity");
            ArgumentCheck.IsOfTypeOrNull<EntityType>(entity, "entity");
            // An entity reference with an alias must have a non-empty alias. Use the
            // single-argument overload when no alias is wanted.
            ArgumentCheck.NotNullOrEmpty(alias, "alias");
            return new EntityRef(entity) { Alias = alias };
        }

        /// <summary>
        /// Makes a new entity reference.
        /// </summary>
        /// <param name="storageElement">
        /// The schema storage element.
        /// </param>
        /// <param name="alias">
        /// The alias.
        /// </param>
        /// <returns>
        /// An <see cref="IEntityReference"/> object.
        /// </returns>
        public IEntityReference MakeEntityReference(IStorageElement storageElement, string alias)
        {
            ArgumentCheck.NotNull(storageElement, "storageElement");
            ArgumentCheck.IsOfTypeOrNull<StorageElement>(storageElement, "storageElement");
            ArgumentCheck.NotNullOrEmpty(alias, "alias");
            // A storage element reference always needs an alias.
            return new EntityRef(storageElement, alias);
        }

        /// <summary>
        /// Makes a new property reference.
        /// </summary>
        /// <param name="entityReference">
        /// The entity reference.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="alias">
        /// The alias within the resutset.
        /// </param>
        /// <returns>
        /// An <see cref="IPropertyReference"/> object.
        /// </returns>
        /// <exception cref="AstException">
        /// <c>propertyName</c> is not a valid property within the entity.
        /// </exception>
        public IPropertyReference MakePropertyReference(IEntityReference entityReference, string propertyName, string alias)
        {
            ArgumentCheck.NotNull(entityReference, "entityReference");
            ArgumentCheck.IsOfTypeOrNull<EntityRef>(entityReference, "entityReference");
            ArgumentCheck.NotNullOrEmpty(propertyName, "propertyName");
            ArgumentCheck.NotNullOrEmpty(alias, "alias");

            // The checks above allow only an EntityRef here, so this cast cannot fail. The
            // entity's IsStorage flag decides whether the reference is resolved against physical
            // table columns or schema entity properties.
            var entity = (EntityRef)entityReference;
            if (entity.IsStorage) {
                // Storage sources keep their own column list, so a second request for the same
                // column name returns the existing reference instead of building a duplicate. The
                // match ignores case, so "Name" and "name" resolve to one column.
                PropertyRef columnRef = entity.Columns.FirstOrDefault(p => p.Property.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase));
                if (columnRef == null) {
                    // The column is looked up by the name exactly as given. What happens when no
                    // property has that name depends on the map, not on this method.
                    IProperty column = ((IMap<string, IProperty>)entity.Table.Properties)[propertyName];
                    TypeInformation type;
                    // Known type names are resolved directly. Only other names go through the data
                    // provider named by the table.
                    if (Utility.TypeHelper.IsKnownType(column.TypeName)) {
                        type = Utility.TypeHelper.GetDataType(column.TypeName);
                    } else {
                        IDataProvider provider;
                        // The result of TryGetDataProvider is ignored. If no provider is
                        // registered under that name, provider is left null and the next line
                        // throws a null reference.
                        _providerCatalog.TryGetDataProvider(entity.Table.ProviderName, out provider);
                        type = provider.TranslateType(column.TypeName);
                    }
                    // add the column
                    var inner = new PropertyRef(entity, column, entity.MakeFullName(propertyName), type) { OutputName = alias };
                    columnRef = entity.MakeColumnRef(inner, column, entity.MakeFullName(propertyName), propertyName);
                }
                return columnRef;
            } else {
                // Entity sources look up existing references by property name, ignoring case. A
                // repeated request returns the first reference built, with its original alias,
                // even if a different alias is passed now.
                PropertyRef propRef = entity.PropertyRefs.Values.FirstOrDefault(
                    p => p.Property.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase));
                if (propRef == null) {
                    // The qualified name is built from the entity alias, for example alias "N" and
                    // property "Caption" give "N.Caption".
                    var qualifiedName = entity.Alias + "." + propertyName;
                    // The second argument is passed as true, so the lookup follows GetProperty's
                    // own handling of that flag. A name the entity cannot resolve is expected to
                    // surface as an AstException, as the method contract states.
                    var property = entity.Entity.GetProperty(propertyName, true);
                    propRef = new PropertyRef(entity, property, qualifiedName) { OutputName = alias };
                    // New references are keyed by output alias, not by property name. Adding a
                    // second property under an alias already used makes Dictionary.Add throw.
                    entity.PropertyRefs.Add(alias, propRef);
                }
                return propRef;
            }
        }

        /// <summary>
        /// Makes a new join clause.
        /// </summary>
        /// <param name="identifier">
        /// The table expression.
        /// </param>
        /// <param name="type">
        /// The join type.
        /// </param>
        /// <param name="onExpression">
        /// The join on expression.
        /// </param>
        /// <returns>
        /// An <see cref="IJoinClause"/> object.
        /// </returns>
        public IJoinClause MakeJoinClause(ISourceExpression identifier, JoinType type, ISwqlExpression onExpression)
        {
            ArgumentCheck.IsOfType<SourceExpression>(identifier, "identifier");
            ArgumentCheck.IsOfType<SwqlExpression>(onExpression, "onExpression");
            return new JoinClause((SourceExpression)identifier, type, (SwqlExpression)onExpression);
        }

        /// <summary>
        /// Makes a new select statement.
        /// </summary>
        /// <param name="select">The select clause.</param>
        /// <param name="from">The from clause.</param>
        /// <param name="where">The where clause.</param>
        /// <param name="groupBy">The group by clause.</param>
        /// <param name="orderBy">The order by clause.</param>
        /// <param name="unions">The union clauses.</param>
        /// <param name="withs">The with clauses.</param>
        /// <param name="returnClause">The return clause.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>An <see cref="ISelectStatement"/> object.</returns>
        public ISelectStatement MakeSelectStatement(ISelectClause select, IFromClause from, IWhereClause where,
            IGroupByClause groupBy, IOrderByClause orderBy, IEnumerable<IUnionClause> unions, IEnumerable<IWithClause> withs, IReturnClause returnClause, string tag)
        {
            ArgumentCheck.IsOfType<ISelectClause>(select, "select");
            ArgumentCheck.IsOfType<IFromClause>(from, "from");
            ArgumentCheck.IsOfTypeOrNull<IWhereClause>(where, "where");
            ArgumentCheck.IsOfTypeOrNull<IGroupByClause>(groupBy, "groupBy");
            ArgumentCheck.IsOfTypeOrNull<IOrderByClause>(orderBy, "orderBy");
            ArgumentCheck.IsOfTypeOrNull<IReturnClause>(returnClause, "returnClause");
            // The checks above test the interface types, not the concrete classes. A select or
            // from clause built outside this factory passes them but becomes null through the "as"
            // casts.
            return new SelectStatement(select as SelectClause, from as FromClause, where as WhereClause, groupBy as GroupByClause,
                orderBy as OrderByClause, (unions != null ? unions.Cast<UnionClause>() : null), (withs != null ? withs.Cast<WithClause>() : null), returnClause as ReturnClause, tag);
        }

        /// <summary>
        /// Makes a new select clause.
        /// </summary>
        /// <param name="top">The top.</param>
        /// <param name="distinct">Whether this clause is distinct.</param>
        /// <param name="columns">The columns to select.</param>
        /// <returns>An <see cref="ISelectClause"/> object.</returns>
        public ISelectClause MakeSelectClause(ITopExpression top, bool distinct, IEnumerable<IColumnExpression> columns)
        {
            // Top is optional, so the type check runs only when a value is given and a null top is
            // passed through.
            if (top != null) {
                ArgumentCheck.IsOfType<TopExpression>(top, "top");
            }
            // Columns are cast lazily. A null sequence or a foreign implementation fails when the
            // clause reads it, not here.
            return new SelectClause((TopExpression)top, distinct, columns.Cast<ColumnExpression>());
        }

        /// <summary>
        /// Makes a new column expression.
        /// </summary>
        /// <param name="orig"></param>
        /// <param name="expression">
        /// The expression for the column.
        /// </param>
        /// <param name="alias">
        /// The alias.
        /// </param>
        /// <returns>
        /// An <see cref="IColumnExpression"/> object.
        /// </returns>
        public IColumnExpression MakeColumnExpression(IColumnExpression orig, ISwqlExpression expression, string alias)
        {
            ArgumentCheck.IsOfType<ColumnExpression>(orig, "orig");
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            var originalColumn = (ColumnExpression)orig;
            // The new column takes its property reference, XML path and result type from the
            // original column. Only the expression and alias are replaced.
            return new ColumnExpression((SwqlExpression)expression, alias, originalColumn.PropertyRef, originalColumn.XmlPath, originalColumn.ResultType);
        }

        /// <summary>
        /// Makes a new column expression.
        /// </summary>
        /// <param name="expression">
        /// The expression for the column.
        /// </param>
        /// <param name="alias">
        /// The alias.
        /// </param>
        /// <returns>
        /// An <see cref="IColumnExpression"/> object.
        /// </returns>
        public IColumnExpression MakeColumnExpression(ISwqlExpression expression, string alias)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            // A column built without an original has no property reference or XML path. Its result
            // type is taken from the expression.
            return new ColumnExpression((SwqlExpression)expression, alias, null, null, expression.ResultType);
        }

        /// <summary>
        /// Makes a from from clause.
        /// </summary>
        /// <param name="sources">
        /// The sources.
        /// </param>
        /// <param name="joins">
        /// The joins.
        /// </param>
        /// <returns>
        /// An <see cref="IFromClause"/> object.
        /// </returns>
        public IFromClause MakeFromClause(IEnumerable<ISourceExpression> sources, IEnumerable<IJoinClause> joins)
        {
            // Neither sequence is null-checked, and both are cast lazily.
            return new FromClause(sources.Cast<SourceExpression>(), joins.Cast<JoinClause>());
        }

        /// <summary>
        /// Makes a new where clause.
        /// </summary>
        /// <param name="expression">The filter expression.</param>
        /// <returns>An <see cref="IWhereClause"/> object.</returns>
        public IWhereClause MakeWhereClause(ISwqlExpression expression)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            return new WhereClause((SwqlExpression)expression);
        }

        /// <summary>
        /// Makes a new order by clause.
        /// </summary>
        /// <param name="columns">The columns to order by.</param>
        /// <param name="rowWindowClause">The with row window clause.</param>
        /// <returns>An <see cref="IOrderByClause"/> object.</returns>
        public IOrderByClause MakeOrderByClause(IEnumerable<IOrderByColumn> columns, IWithRowWindowClause rowWindowClause)
        {
            // The row window clause is optional.
            ArgumentCheck.IsOfTypeOrNull<WithRowWindowClause>(rowWindowClause, "rowWindowClause");
            return new OrderByClause(columns.Cast<OrderByColumn>(), (WithRowWindowClause)rowWindowClause);
        }

        /// <summary>
        /// Makes a new order by column.
        /// </summary>
        /// <param name="expression">The column to order by.</param>
        /// <param name="direction">The direction to order the column.</param>
        /// <returns>An <see cref="IOrderByColumn"/> object.</returns>
        public IOrderByColumn MakeOrderByColumn(ISwqlExpression expression, SortDirection direction)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            return new OrderByColumn((SwqlExpression)expression, direction);
        }

        /// <summary>
        /// Creates a new <see cref="IHavingExpression"/>
        /// </summary>
        /// <param name="expr">A <see cref="BinaryExpression"/> representing the inner having expression.</param>
        /// <returns>A new <see cref="IHavingExpression"/> object.</returns>
        public IHavingExpression MakeHavingExpression(IBinaryExpression expr)
        {
            // The having condition must be a concrete BinaryExpression, not any expression.
            ArgumentCheck.IsOfType<BinaryExpression>(expr, "expr");
            return new HavingExpression((BinaryExpression)expr);
        }

        /// <summary>
        /// Makes a new group by clause.
        /// </summary>
        /// <param name="expressions">The expressions to group by.</param>
        /// <param name="havingExpression">The group condition.</param>
        /// <returns>An <see cref="IGroupByClause"/> object.</returns>
        [Obsolete("Use MakeGroupByClause(IEnumerable<IGroupingSet>, IHavingExpression) instead. Will be removed before release.")]
        public IGroupByClause MakeGroupByClause(IEnumerable<ISwqlExpression> expressions, IHavingExpression havingExpression)
        {
            // An input that is already a list is reused without copying. Any other sequence is
            // enumerated once, so its count and contents stay fixed.
            IList<ISwqlExpression> list = expressions as IList<ISwqlExpression> ?? expressions.ToList();
            // An empty expression list gives a clause with no grouping sets at all, not one empty
            // set. Any other list becomes exactly one grouping set.
            return new GroupByClause((list.Count > 0) ? new [] { new GroupingSet(list.Cast<SwqlExpression>()) } :
                                     Enumerable.Empty<GroupingSet>(),
                                     havingExpression as HavingExpression);
        }

        /// <summary>
        /// Makes a new group by clause.
        /// </summary>
        /// <param name="groupingSets">The grouping sets to apply.</param>
        /// <param name="havingExpression">The group condition.</param>
        /// <returns>An <see cref="IGroupByClause"/> object.</returns>
        public IGroupByClause MakeGroupByClause(IEnumerable<IGroupingSet> groupingSets, IHavingExpression havingExpression)
        {
            ArgumentCheck.IsOfTypeOrNull<HavingExpression>(havingExpression, "havingExpression");
            return new GroupByClause(groupingSets.Cast<GroupingSet>(), (HavingExpression)havingExpression);
        }

        /// <summary>
        /// Makes a new grouping set.
        /// </summary>
        /// <param name="expressions">The expressions that are grouped together.</param>
        /// <returns>A new <see cref="IGroupingSet"/> object.</returns>
        public IGroupingSet MakeGroupingSet(IEnumerable<ISwqlExpression> expressions)
        {
            // The input is materialized first so a lazy sequence is enumerated only once. The cast
            // to SwqlExpression is still deferred, so a wrong element type fails only when the set
            // is read.
            return new GroupingSet((expressions as IList<ISwqlExpression> ?? expressions.ToList()).Cast<SwqlExpression>());
        }

        public IUnionClause MakeUnionClause(ISelectStatement select, bool distinct)
        {
            ArgumentCheck.IsOfType<SelectStatement>(select, "select");
            return new UnionClause((SelectStatement)select, distinct);
        }

        public IQueryExpr MakeQueryExpr(IEnumerable<ISelectStatement> selects)
        {
            // Statements are copied into a list here, so a cast failure surfaces at this call.
            return new QueryExpr(selects.Cast<SelectStatement>().ToList());
        }

        public IExpressionListExpression MakeExpressionListExpression(IEnumerable<ISwqlExpression> expresssionList)
        {
            return new ExpressionListExpression(expresssionList.Cast<SwqlExpression>());
        }

        public IUnaryExpression MakeUnaryExpression(UnaryOperator @operator, ISwqlExpression expression)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            return new UnaryExpression(@operator, (SwqlExpression)expression);
        }

        public IAggregateExpression MakeAggregateExpression(string name, ISwqlExpression expression, bool distinct)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            // The aggregate takes its result type from its argument expression.
            return new AggregateExpression(name,
                (SwqlExpression)expression, distinct, expression.ResultType);
        }

        public IParameterExpression MakeParameterExpression(string name)
        {
            ArgumentCheck.NotNull(name, "name");
            return new ParameterExpression(name);
        }

        public IParameterValueExpression MakeParameterValueExpression(string name, ISwqlExpression expression)
        {
            ArgumentCheck.NotNull(name, "name");
            ArgumentCheck.IsOfType<SwqlExpression>(expression, "expression");
            return new ParameterValueExpression(name, (SwqlExpression)expression);
        }

        public IWithGranularityClause MakeWithGranularityClause(TimeSpan granularity)
        {
            return new WithGranularityClause(granularity);
        }

        /// <summary>
        /// Makes a new SearchedCaseExpression
        /// </summary>
        /// <param name="whenClausesList">A list of WhenClauses.</param>
        /// <param name="elseExpression">An expression to evaluate if all WhenClauses fails.</param>
        /// <returns>A new SearchedCaseExpression</returns>
        public ISearchedCaseExpression MakeSearchedCaseExpression(IList<IWhenClause> whenClausesList, ISwqlExpression elseExpression)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(elseExpression, "elseExpression");
            // The when clauses are copied and cast right away. The else expression is required by
            // the type check.
            return new SearchedCaseExpression(whenClausesList.Cast<WhenClause>().ToList(), (SwqlExpression)elseExpression);
        }

        /// <summary>
        /// Makes a new WhenClause
        /// </summary>
        /// <param name="whenExpression">An expression that represents a when condition that needs to be evaluated.</param>
        /// <param name="resultExpression">An expression to evaluate when condition is fufilled.</param>
        /// <returns>A new WhenClause</returns>
        public IWhenClause MakeWhenClause(ISwqlExpression whenExpression, ISwqlExpression resultExpression)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(whenExpression, "whenExpression");
            ArgumentCheck.IsOfType<SwqlExpression>(resultExpression, "resultExpression");
            return new WhenClause((SwqlExpression)whenExpression, (SwqlExpression)resultExpression);
        }

        public ITopExpression MakeTopExpression(ISwqlExpression topExpression, bool isPercentage)
        {
            ArgumentCheck.IsOfType<SwqlExpression>(topExpression, "topExpression");
            return new TopExpression((SwqlExpression)topExpression, isPercentage);
        }

        #endregion
    }
}
