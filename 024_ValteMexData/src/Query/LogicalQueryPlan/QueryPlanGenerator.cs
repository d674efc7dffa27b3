namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using SWQL;
  using SWQL.AST;
  using Query.Processor;
  using Query.Swql;

  using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Utility;
    using SwqlExpression = SWQL.AST.SwqlExpression;
  using ValueType = ValteMex.Data.SWQL.ValueType;

  /// <summary>
  /// Generates a logical query plan from a select statement.
  /// </summary>
  internal sealed class QueryPlanGenerator : DefaultSwqlExpressionVisitorOfT<Node>
  {
    #region Member Variables

    /// <summary>
    /// One state per select statement being visited; the root state sits at the bottom, so a count
    /// of 1 means the root query is being visited.
    /// </summary>
    private readonly Stack<PreProcessorState> stateStack;
    private readonly IDataProviderCatalog catalog;
    private readonly PreProcessorState preProcessorState;
    /// <summary>
    /// Set only when a return clause is visited on the root query; otherwise stays at its default
    /// and is passed as such to the plan.
    /// </summary>
    private XmlReturnFormat returnFormat;

    #endregion Member Variables

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="QueryPlanGenerator"/> class.
    /// </summary>
    /// <param name="catalog">The DataProviderCatalog.</param>
    /// <param name="preProcessorState">The PreProcessorStateManager.</param>
    private QueryPlanGenerator(IDataProviderCatalog catalog, PreProcessorState preProcessorState)
    {
      this.catalog = catalog ?? throw new ArgumentNullException("catalog");
      this.preProcessorState = preProcessorState ?? throw new ArgumentNullException("preProcessorState");
      this.stateStack = new Stack<PreProcessorState>();
    }

    /// <summary>
    /// Generates a logical query plan from a select statement.
    /// </summary>
    /// <param name="selectStatement">The <see cref="SelectStatement"/> to generate the logical query plan from.</param>
    /// <param name="dataProviderCatalog">The <see cref="IDataProviderCatalog"/> containing the data providers to
    /// use to evaluate the query.</param>
        /// <param name="preProcessorState">The state of the preprocessed queries</param>
    /// <returns>A <see cref="QueryPlan"/>.</returns>
    internal static QueryPlan GenerateLogicalQueryPlan(
      SelectStatement selectStatement,
      IDataProviderCatalog dataProviderCatalog,
      PreProcessorState preProcessorState)
    {
      QueryPlanGenerator generator = new QueryPlanGenerator(dataProviderCatalog, preProcessorState);
      // The generator is single use: the return format is read from it after the walk, so the
      // visit must finish before the plan is built.
      return new QueryPlan(selectStatement.Accept(generator), true, generator.returnFormat);
    }

    #endregion Constructors

    /// <summary>
    /// Generate the query plan for the SelectStatement.
    /// </summary>
    /// <param name="statement">The <see cref="SelectStatement"/> to generate a query plan for.</param>
    /// <returns>A query plan for the <see cref="SelectStatement"/>.</returns>
    internal override Node Visit(SelectStatement statement)
    {
      Node node;

      PreProcessorState state;
      // The first select visited is the root and takes the state given to the constructor; nested
      // selects look up their own state by tag in the parent's sub-queries.
      if (this.stateStack.Count == 0)
      {
        state = this.preProcessorState; // The root state of the PreProcessorStateManager
        this.stateStack.Push(state);
      }
      else if (this.stateStack.Peek().SubQueries.TryGetValue(statement.Tag, out state))
      {
        this.stateStack.Push(state);
      }
      else
      {
        // A nested select whose tag has no entry in the parent state cannot be planned, so
        // planning stops here.
        throw new InvalidOperationException("Cannot find processor state for select statement");
      }

      // If the whole statement, unions included, can run on the provider, it becomes a single
      // pass-through plan and none of the local operators below are built.
      if (PassThroughEvaluator.CanExecuteUsingPassThrough(this.catalog, state, statement, true))
      {
        SelectStatement transformedStatement = PassthroughQueryNormalizer.Normalize(statement, state, this.catalog);
        node = PassThroughQueryPlanGenerator.GenerateQueryPlan(statement, transformedStatement, state.Providers[0], state).Root;
      }
      else
      {
        // Second chance: the statement without its unions may still go to the provider; the unions
        // are then planned locally below and joined onto that node.
        if (PassThroughEvaluator.CanExecuteUsingPassThrough(this.catalog, state.CloneQueryStateWithoutUnions(), statement, false))
        {
          // when individual query in the union can be sent to passthrough then avoid processing those individual queries at local engine
          // and send the query without its unions to passthrough/database
          SelectStatement statementWithoutUnions = StripUnionProcessor.Process(statement);
          SelectStatement transformedStatement = PassthroughQueryNormalizer.Normalize(statementWithoutUnions, state, this.catalog);
          node = PassThroughQueryPlanGenerator.GenerateQueryPlan(statementWithoutUnions, transformedStatement, state.Providers[0], state).Root;
        }
        else
        {
          // The local plan is built bottom up, each clause wrapping the previous node, so the
          // order of these steps is the order of evaluation.
          node = VisitFromClause(statement.FromClause);

          // Visit the optional where clause after the from clause
          if (statement.WhereClause != null && statement.WhereClause.Expression != null)
          {
            node = VisitWhereClause(statement.WhereClause, node);
          }

          // Visit the optional group by clause after where clause as group bys compute a
          // function must produce a single row for each group
          ColumnExpression columnExprForHaving = null;
          if (statement.GroupBy != null && statement.GroupBy.IsDefined)
          {
            node = VisitGroupBy(statement.GroupBy, node);

            if (statement.GroupBy.Having.IsDefined)
            {
              SwqlExpression havingExpression = statement.GroupBy.Having.Expression;
              ComputedPropertyRef prefRef = new ComputedPropertyRef("_HavingClauseExpr");
              // The having column needs a parent entity: the root entity itself when it is
              // storage, otherwise its first table, which assumes at least one table exists.
              prefRef.Parent = state.RootEntity.IsStorage ?
                                  state.RootEntity : state.RootEntity.Tables.First();
              prefRef.ConceptualPropertyType = TypeInformation.Boolean;

              //Add computed field for having clause expression in select list
              columnExprForHaving = new ColumnExpression(havingExpression, "_HavingClauseExpr", prefRef, null, TypeInformation.Boolean, null);
            }
          }
          else if (AggregateExpressionChecker.HasAggregates(statement.SelectClause))
          {
            // if we have aggregated functions in the select statement, then and have no
            // group by then we must add operator because all subsequent
            // operations need to return a single value or a single value per group by
            node = HandleSelectAggregate(node);
          }

          // Visit the optional order by clause after where clause as the order by clause
          // references the projection list thus must be executed the projection list
          if (statement.Unions.Count == 0 && statement.OrderBy != null && statement.OrderBy.IsDefined)
          {
            node = VisitOrderBy(statement.OrderBy, node);
          }

          // Enforce the projection at this point, it is after the where/order by
          // because where/order by are allowed to reference columns not in the projection
          // list
          node = VisitSelect(statement.SelectClause, node, columnExprForHaving);
          if (statement.SelectClause.Distinct)
          {
            node = HandleSelectDistinct(node);
          }

          // The having condition was added as an extra last column so it can be evaluated after
          // projection; the filter uses it and the following projection drops it again.
          if (columnExprForHaving != null)
          {
            //add having condition
            SelectionOp selectionOp = new SelectionOp();

            selectionOp.Condition = new EntityExpression(new SWQL.AST.QualifiedName(columnExprForHaving.Alias),
                                                            null,
                                                            columnExprForHaving.ResultType,
                                                            propertyRef: columnExprForHaving.PropertyRef);

            Node selectionNode = new Node(selectionOp);
            ForwardOutputs(node.Op, selectionOp);
            selectionNode.AddChild(node);

            node = selectionNode;

            //remove
            var outputOp = new ProjectionOp(selectionOp.Outputs.GetRange(0, selectionOp.Outputs.Count - 1)
                                            .ConvertAll<VarRef>(varRef => VarRefFactory.MakeSetOpVarRef(varRef)));

            Node outputNode = new Node(outputOp);
            outputNode.AddChild(node);

            node = outputNode;
          }

          // Handle the optional withrowwindow clause after the order by clause
          if (statement.Unions.Count == 0 && statement.OrderBy != null && statement.OrderBy.IsDefined && statement.OrderBy.RowWindow != null)
          {
            node = VisitRowWindow(statement.OrderBy.RowWindow, node);
          }

            // Handle the optional select top clause after the order by and with row window clauses
            if (statement.SelectClause.TopDefined)
            {
                node = HandleSelectTop(statement.SelectClause.Top, node);
            }
        }

        if (statement.Unions.Count > 0)
        {
          // Handle the optional union clause after all other preceding clauses
          foreach (UnionClause unionClause in statement.Unions)
          {
            node = VisitUnion(unionClause, node);
          }

          // add a projection at the end, the schema from left side is used when there is union
          var op = new ProjectionOp(node.Op.Outputs);
          var projectionNode = new Node(op);
          projectionNode.AddChild(node);
          node = projectionNode;

          // OrderBy is optional here, as in the branch above.
          if (statement.OrderBy != null && statement.OrderBy.IsDefined)
          {
            node = VisitOrderBy(statement.OrderBy, node);
            if (statement.OrderBy.RowWindow != null)
            {
              node = VisitRowWindow(statement.OrderBy.RowWindow, node);
            }
          }
        }
      }

      // Only process the return clause for the root pre-processor state
      if (this.stateStack.Count == 1)
      {
        if (statement.Return != null)
        {
          VisitReturn(statement.Return, node);
        }
      }

      // Every push at the start is matched by this pop, so the stack depth tracks nesting of the
      // current select.
      this.stateStack.Pop();
      return node;
    }

    #region private helper methods

    /// <summary>
    /// Visiting the clause only records the return format; no plan node is produced and the result
    /// is null.
    /// </summary>
    private Node VisitReturn(ReturnClause returnClause, Node inputNode)
    {
      returnClause.Accept(this);
      return null;
    }

    /// <summary>
    /// Visits a union.
    /// </summary>
    /// <param name="union">The union.</param>
    /// <param name="inputNode">The input node.</param>
    /// <returns>The resulting query plan node.</returns>
    private Node VisitUnion(UnionClause union, Node inputNode)
    {
      // The union clause arrives either as a UnionOp over the right select, or as a DistinctOp
      // wrapping such a UnionOp.
      Node unionNode = union.Accept(this);

      // if both inputNode and union is UNION or DISTINCT just skip a level
      if ((inputNode.Op is UnionOp) && (unionNode.Op is UnionOp))
      {
        // append union to left
        inputNode.AddChild(unionNode.Children[0]);
        return inputNode;
      }

      //if (UNION and DISTINCT)
      //then (UNION and UNION) i.e. just append UNION to left
      if (inputNode.Op is DistinctOp && unionNode.Op is DistinctOp)
      {
        inputNode.Children[0].AddChild(unionNode.Children[0].Children[0]);
        return inputNode;
      }

      // A plain union followed by a distinct one takes the new child, then a distinct is put over
      // everything, since the distinct applies to all rows before it.
      if (inputNode.Op is UnionOp && unionNode.Op is DistinctOp)
      {
        inputNode.AddChild(unionNode.Children[0].Children[0]);
        Node node = new Node(new DistinctOp());
        node.AddChild(inputNode);

        ForwardOutputs(inputNode.Op, node.Op);
        return node;
      }

      // In the remaining cases the left input becomes child 0 of the new union and supplies its
      // outputs as set-op refs, so the left side names the columns.
      if (unionNode.Op is DistinctOp)
      {
        //insert input on the left
        unionNode.Children[0].InsertChild(0, inputNode);

        //input might have computed fields, appropriate fullname should be use to add
        //right side outputs.
        foreach (VarRef varRef in inputNode.Op.Outputs)
        {
          unionNode.Children[0].Op.Outputs.Add(VarRefFactory.MakeSetOpVarRef(varRef));
        }

        ForwardOutputs(unionNode.Children[0].Op, unionNode.Op);
      }
      else
      {
        //add the inputNode as the left child
        unionNode.InsertChild(0, inputNode);
        foreach (VarRef varRef in inputNode.Op.Outputs)
        {
          unionNode.Op.Outputs.Add(VarRefFactory.MakeSetOpVarRef(varRef));
        }
      }

      return unionNode;
    }

    private Node VisitFromClause(FromClause fromClause)
    {
      return fromClause.Accept(this);
    }

    /// <summary>
    /// Adds a top operator to the input node and returns the top node.
    /// </summary>
    /// <param name="top">The top is evaluated and represents the number of records to be returned by the plan
    /// the input node represents.</param>
    /// <param name="inputNode">The input node.</param>
    /// <returns>The resulting query plan node.</returns>
    private Node HandleSelectTop(TopExpression top, Node inputNode)
    {
      Node topNode = top.Accept(this);
      topNode.AddChild(inputNode);
      ForwardOutputs(inputNode.Op, topNode.Op);
      return topNode;
    }

    /// <summary>
    /// Adds a distinct operator to the input node and returns the distinct node.
    /// </summary>
    /// <param name="inputNode">The input node.</param>
    /// <returns>The resulting query plan node.</returns>
    private Node HandleSelectDistinct(Node inputNode)
    {
      Node distinctNode = new Node(new DistinctOp());
      distinctNode.AddChild(inputNode);

      // input might have computed fields, appropriate fullname should be use to add
      // outputs.
      foreach (VarRef varRef in inputNode.Op.Outputs)
      {
        distinctNode.Op.Outputs.Add(VarRefFactory.MakeSetOpVarRef(varRef));
      }

      return distinctNode;
    }

    /// <summary>
    /// Adds a projection operator to the input node and returns the projection node.
    /// </summary>
    /// <param name="selectClause">The projection over the results of the input node.</param>
    /// <param name="inputNode">The input node.</param>
    /// <param name="columnForHaving">The column expression for having clause</param>
    /// <returns>The resulting query plan node.</returns>
    private Node VisitSelect(SelectClause selectClause, Node inputNode, ColumnExpression columnForHaving)
    {
      // With a having clause the extra column is appended last, which the having filter and
      // trimming projection in the select visit rely on.
      Node projectionNode = (columnForHaving == null ? selectClause : selectClause.AddColumn(columnForHaving)).Accept(this);
      projectionNode.AddChild(inputNode);

      // When a query had an "order by" clause, our initial plan generator may have generated
      // an additional computed var to sort by.  If that's the case, now change that var to
      // reference the output alias of the subquery.
      if (inputNode.Op is SortOp)
      {
        SortOp inputSortOp = inputNode.Op as SortOp;
        for (int i = 0; i < inputSortOp.SortKeys.Count; i++)
        {
          SortKey key = inputSortOp.SortKeys[i];
          if (key.Expression.ExpressionKind == ExpressionKind.Entity)
          {
            EntityExpression entityExpression = key.Expression as EntityExpression;
            foreach (VarRef projectionVarRef in projectionNode.Op.Outputs)
            {
              if (projectionVarRef.Kind == VarRefKind.Computed)
              {
                if (projectionVarRef.FullName.Equals(entityExpression.PropertyRef.Identity) || projectionVarRef.OutputName.Equals(entityExpression.PropertyRef.Alias, StringComparison.OrdinalIgnoreCase))
                {
                  ComputedVarRef computedVarRef = projectionVarRef as ComputedVarRef;
                  inputSortOp.SortKeys[i] = new SortKey(computedVarRef.Expression, key.Ascending);
                }
              }
            }
          }
        }
      }

      return projectionNode;
    }

    /// <summary>
    /// Adds a ROWWINDOW operator to the input node and returns the ROWWINDOW equivalent project node.
    /// </summary>
    /// <param name="rowWindow">The WithRowWindowClause is evaluated to ROWWINDOW clause representation.</param>
    /// <param name="inputNode">The input node.</param>
    /// <returns>The resulting query plan node.</returns>
    private Node VisitRowWindow(WithRowWindowClause rowWindow, Node inputNode)
    {
      Node rowWindowNode = rowWindow.Accept(this);
      rowWindowNode.AddChild(inputNode);
      ForwardOutputs(inputNode.Op, rowWindowNode.Op);
      return rowWindowNode;
    }

    /// <summary>
    /// Adds a sort operator to the input node and returns the sorting node.
    /// </summary>
    /// <param name="orderBy">The sorting over the results of the input node.</param>
    /// <param name="inputNode">The input node.</param>
    /// <returns>The resulting query plan node.</returns>
    private Node VisitOrderBy(OrderByClause orderBy, Node inputNode)
    {
      Node sortNode = orderBy.Accept(this);
      sortNode.AddChild(inputNode);
      ForwardOutputs(inputNode.Op, sortNode.Op);
      return sortNode;
    }

    /// <summary>
    /// Adds a groupby operator to the input node and returns the groupby node.
    /// </summary>
    /// <param name="inputNode">The input node.</param>
    /// <returns>The resulting query plan node.</returns>
    private Node HandleSelectAggregate(Node inputNode)
    {
      Node groupByNode = new Node(new GroupByOp());
      groupByNode.AddChild(inputNode);
      ForwardOutputs(inputNode.Op, groupByNode.Op);
      return groupByNode;
    }

    /// <summary>
    /// Adds a groupby operator to the input node and returns the groupby node.
    /// </summary>
    /// <param name="groupBy">The groupby clause.</param>
    /// <param name="inputNode">The input node.</param>
    /// <returns>The resulting query plan node.</returns>
    private Node VisitGroupBy(GroupByClause groupBy, Node inputNode)
    {
      Node groupByNode = groupBy.Accept(this);

      // As of now Group By node doesn't transform data, so no need to use SetOp variables.
      ForwardOutputs(inputNode.Op, groupByNode.Op);

      groupByNode.AddChild(inputNode);
      return groupByNode;
    }

    /// <summary>
    /// Forward outputs from one Op to another
    /// </summary>
    /// <param name="inputOp">The original op</param>
    /// <param name="targetOp">The target Op</param>
    private void ForwardOutputs(Op inputOp, Op targetOp)
    {
      // Note that copying isn't OK here.  We use the opposing function in the annotator
      // to transform LogicalComputedVarRefs into LogicalColumnVariables, with discernable
      // parents, and it would be copied before the transformation occurs.
      foreach (VarRef varRef in inputOp.Outputs)
      {
        targetOp.Outputs.Add(varRef);
      }
    }

    /// <summary>
    /// Adds a where operator to the input node and returns the selection node.
    /// </summary>
    /// <param name="whereClause">The where clause.</param>
    /// <param name="inputNode">The input node.</param>
    /// <returns>The resulting query plan node.</returns>
    private Node VisitWhereClause(WhereClause whereClause, Node inputNode)
    {
      Node selectNode = whereClause.Accept(this);
      ForwardOutputs(inputNode.Op, selectNode.Op);
      selectNode.AddChild(inputNode);
      return selectNode;
    }

    /// <summary>
    /// Visit a UnionClause clause
    /// </summary>
    /// <param name="unionClause">The union clause.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(UnionClause unionClause)
    {
      Node unionNode = new Node(new UnionOp());
      unionNode.AddChild(unionClause.Select.Accept(this));

      if (unionClause.IsDistinct)
      {
        Node distinctNode = new Node(new DistinctOp());
        distinctNode.AddChild(unionNode);
        unionNode = distinctNode;
      }

      return unionNode;
    }

    /// <summary>
    /// Visit a source expression
    /// </summary>
    /// <param name="tableSource">The source expression to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(SourceExpression tableSource)
    {
      if (tableSource.Expression.ExpressionKind == ExpressionKind.Entity)
      {
        return new Node(new ScanOp(tableSource.EntityRef));
      }

      if (tableSource.Expression.ExpressionKind == ExpressionKind.Select)
      {
        // Outputs of a subquery source are renamed to the source alias so the outer query
        // references them through that alias.
        SubqueryOp subQueryOp = new SubqueryOp(tableSource.Alias);
        Node subQueryNode = new Node(subQueryOp);
        Node innerNode = tableSource.Expression.Accept(this);
        subQueryNode.AddChild(innerNode);

        foreach (VarRef inputVarRef in innerNode.Op.Outputs)
        {
          VarRef outputVarRef;
          switch (inputVarRef.Kind)
          {
            case VarRefKind.Column:
              outputVarRef = VarRefFactory.ChangeRelationName(inputVarRef as ColumnVarRef, tableSource.Alias);
              break;

            case VarRefKind.Computed:
              outputVarRef = VarRefFactory.ChangeRelationName(inputVarRef as ComputedVarRef, tableSource.Alias);
              break;

            case VarRefKind.SetOp:
              outputVarRef = VarRefFactory.ChangeRelationName(inputVarRef as SetOpVarRef, tableSource.Alias);
              break;

            default:
              throw new InvalidOperationException(string.Format("Unsupported varRef kind {0}", inputVarRef.Kind));
          }

          subQueryOp.Outputs.Add(outputVarRef);
        }

        return subQueryNode;
      }

      throw new ArgumentException(string.Format("Unknown source expression type {0}", tableSource.Expression.ExpressionKind));
    }

    /// <summary>
    /// Visit a from clause
    /// </summary>
    /// <param name="from">The from clause to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(FromClause from)
    {
      Node node;
      if (from.Sources.Count == 1)
      {
        node = from.Sources[0].Accept(this);
      }
      else
      {
        // Several sources in the from clause form a cross product of all of them.
        ProductOp productOp = new ProductOp();
        Node productNode = new Node(productOp);
        foreach (SourceExpression source in from.Sources)
        {
          Node sourceNode = source.Accept(this);
          productNode.AddChild(sourceNode);
          // The product's outputs are those of all its sources, in order.
          ForwardOutputs(sourceNode.Op, productOp);
        }

        node = productNode;
      }

      foreach (JoinClause join in from.Joins)
      {
        JoinOp joinOp;
        bool swapSides = false;
        switch (join.Type)
        {
          case JoinType.Inner:
            joinOp = new InnerJoinOp(join.OnFragment);
            break;

          case JoinType.Left:
            joinOp = new LeftOuterJoinOp(join.OnFragment);
            break;

          // A right join is planned as a left outer join with the children swapped, so no
          // right-join operator is produced here.
          case JoinType.Right:
            swapSides = true;
            joinOp = new LeftOuterJoinOp(join.OnFragment);
            break;

          case JoinType.Full:
            joinOp = new FullOuterJoinOp(join.OnFragment);
            break;

          default:
            throw new InvalidOperationException(string.Format("Unsupported join type {0}", join.Type));
        }

        Node joinNode = new Node(joinOp);
        // The join's outputs are the left side's followed by the joined source's, whatever the
        // child order after swapping.
        ForwardOutputs(node.Op, joinNode.Op);

        Node innerNode = join.Source.Accept(this);
        if (swapSides)
        {
          joinNode.AddChild(innerNode);
          joinNode.AddChild(node);
        }
        else
        {
          joinNode.AddChild(node);
          joinNode.AddChild(innerNode);
        }

        ForwardOutputs(innerNode.Op, joinNode.Op);
        node = joinNode;
      }

      return node;
    }

    /// <summary>
    /// Visit a where clause
    /// </summary>
    /// <param name="where">The where clause to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(WhereClause where)
    {
      if (where.Expression != null)
      {
        return new Node(new SelectionOp { Condition = where.Expression });
      }
      else
      {
        return base.Visit(where);
      }
    }

    /// <summary>
    /// Visit a select clause
    /// </summary>
    /// <param name="select">The select clause to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(SelectClause select)
    {
      List<VarRef> columns = new List<VarRef>(select.Columns.Count);

      foreach (ColumnExpression column in select.Columns)
      {
        switch (column.PropertyRef.Kind)
        {
          case PropertyRefKind.ConceptualProperty:
          case PropertyRefKind.StorageColumn:
          case PropertyRefKind.NavigationProperty:
          case PropertyRefKind.SubQuery:
            ComputedVarRef columnVarRef = VarRefFactory.MakeComputedVarRef(column.PropertyRef, column.Expression);
            columnVarRef.XmlPath = column.XmlPath;
            columns.Add(columnVarRef);
            break;

          default:
            throw new InvalidOperationException(string.Format("unsupported PropertyRef kind: {0}", column.PropertyRef.Kind));
        }

      }

      return new Node(new ProjectionOp(columns));
    }

    /// <summary>
    /// Visit a SelectColumn
    /// </summary>
    /// <param name="column">The SelectColumn to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(ColumnExpression column)
    {
      return column.Expression.Accept(this);
    }

    /// <summary>
    /// Visit an entity
    /// </summary>
    /// <param name="entity">The entity expression to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(EntityExpression entity)
    {
      base.Visit(entity);

      if (entity.NavigationPropertyRef != null)
      {
        // Navigation properties are expected to be resolved before planning; any left here stop
        // planning.
        throw new InvalidOperationException("This should have been handled at the pre-processor level");
      }

      return null;
    }

    /// <summary>
    /// Visit an order by clause
    /// </summary>
    /// <param name="orderBy">The order by clause to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(OrderByClause orderBy)
    {
      return new Node(new SortOp(orderBy.Columns.Select(GetSortKey).ToList()));
    }

    private SortKey GetSortKey(OrderByColumn column)
    {
      column.Expression.Accept(this);

      return new SortKey(column.Expression, column.SortDirection == SortDirection.Ascending);
    }

    /// <summary>
    /// Visit a group by clause
    /// </summary>
    /// <param name="groupByClause">The GroupByClause to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(GroupByClause groupByClause)
    {
      return new Node(new GroupByOp(groupByClause.GroupingSets.Select(groupingSet => groupingSet.Expressions.ToList()).ToList()));
    }

    /// <summary>
    /// Visit an XmlReturn clause
    /// </summary>
    /// <param name="xmlReturn">The XmlReturn clause to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(XmlReturnClause xmlReturn)
    {
      this.returnFormat = xmlReturn.Format;
      return null;
    }

    /// <summary>
    /// Visit a TOP expression
    /// </summary>
    /// <param name="topExpression">The TOP expression to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(TopExpression topExpression)
    {
      Op topOp;

            // A percentage top below 100, or one not known until run time, becomes a percentage
            // op; a constant 100 or more, or a non-percentage top, becomes a row window from row 1
            // to the count.
            if (topExpression.IsPercentage && (!(topExpression.Count is ConstantExpression) || Convert.ToInt32(((ConstantExpression)topExpression.Count).Value, CultureInfo.InvariantCulture) < 100))
            {
                topOp = new RowPercentageOp(topExpression.Count);
            }
            else
            {
                // A non-constant percentage is not range-checked here; only constants are checked
                // in RowPercentageOp.
                topOp = new RowWindowOp(ConstantExpression.Make(ValueType.Int, "1"), topExpression.Count, false);
            }

            return new Node(topOp);
        }

    /// <summary>
    /// Visit a WithRowWindow clause
    /// </summary>
    /// <param name="withRowWindowClause">The WithRowWindow clause to evaluate.</param>
    /// <returns>The query plan node.</returns>
    internal override Node Visit(WithRowWindowClause withRowWindowClause)
    {
      Op rowWindowOp = new RowWindowOp(withRowWindowClause.FromRowNumber, withRowWindowClause.ToRowNumber, withRowWindowClause.WithTotalRows);
      return new Node(rowWindowOp);
    }

    /// <summary>
    /// This class is used to visit a parse tree and generate a new select statement parse tree with all the
    /// union nodes to the right side removed
    /// </summary>
    private class StripUnionProcessor : ParseTreeDuplicator
    {
      internal static SelectStatement Process(SelectStatement statement)
      {
        if (statement.Unions.Count == 0)
        {
          return statement;
        }

        StripUnionProcessor cleaner = new StripUnionProcessor();
        return statement.Accept(cleaner) as SelectStatement;
      }

      internal override SwqlExpression Visit(UnionClause clause)
      {
        return null;
      }

      internal override SwqlExpression Visit(FromClause from)
      {
        return from;
      }
    }

    /// <summary>
    /// Class that visits the specified expression to determine if it contains
    /// any aggregate expressions.
    /// </summary>
    private class AggregateExpressionChecker : DefaultSwqlExpressionVisitor
    {
      private bool hasAggregates;

      private AggregateExpressionChecker()
      {
      }

      /// <summary>
      /// Determines whether the expression contains any aggregate expressions.
      /// </summary>
      /// <param name="expression">The expression to check.</param>
      /// <returns><c>true</c> if the expression contains aggregates; otherwise <c>false</c>.</returns>
      internal static bool HasAggregates(SwqlExpression expression)
      {
        AggregateExpressionChecker checker = new AggregateExpressionChecker();
        expression.Accept(checker);
        return checker.hasAggregates;
      }

      internal override void Visit(AggregateExpression aggregateExpression)
      {
        this.hasAggregates = true;
      }

      internal override void Visit(SelectStatement statement)
      {
        // Once an aggregate is found, nested selects are not searched further.
        if (this.hasAggregates)
        {
          return;
        }

        // Aggregates inside a nested select belong to that select, not to the outer one.
        bool found = this.hasAggregates;
        base.Visit(statement);
        this.hasAggregates = found;
      }
    }
#endregion
  }
}
