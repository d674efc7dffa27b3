/*
 * Rewrites a SWQL select tree so that each read of the AncestorDetailsUrls property becomes a
 * string built from DetailsUrl and, when the entity has a host relationship, the same property
 * reached through that relationship, wrapped in SplitStringToArray. It copies the tree through
 * ParseTreeDuplicator and overrides a few Visit methods, using flags to track whether it is inside
 * the statement, a source clause or a SplitStringToArray call. Each nested select gets its own
 * expander bound to the matching sub-query state. After any replacement, Process passes the result
 * through a ParseTreeDuplicatorNoState and sets state.Restart.
 */
using ValteMex.Data.Query.Swql;
using System;
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Expressions;
using ValueType = ValteMex.Data.SWQL.ValueType;

namespace ValteMex.Data.Query.Processor
{
  class AncestorDetailsUrlsPropertyExpander : ParseTreeDuplicator, IPreProcessorStep
  {
    private readonly Schema schema;

    /// <summary>
    /// Set while the top statement is being visited, so any SelectStatement met inside it is
    /// treated as a sub-query.
    /// </summary>
    private bool processingSelect = false;

    /// <summary>
    /// While set, entity expressions inside a source clause are copied unchanged.
    /// </summary>
    private bool processingSource = false;

    private bool didReplaceProperty = false;

    private readonly PreProcessorState state;

    private SelectStatement statement;

    private bool processingToArrayFunction = false;

    internal AncestorDetailsUrlsPropertyExpander(PreProcessorState state,Schema schema)
    {
      if (state == null) throw new ArgumentNullException("state");
      if (schema == null) throw new ArgumentNullException("schema");
      this.state = state;
      this.schema = schema;
    }

    public SelectStatement Process(SelectStatement select)
    {
      if (select == null) throw new ArgumentNullException("select");

      var result = (SelectStatement)select.Accept(this);
      // The inserted AncestorDetailsUrls reference on the base entity is built fresh and never
      // visited in this pass, so Restart is set to let the caller run the steps again over it.
      if (didReplaceProperty)
      {
        ParseTreeDuplicatorNoState dupBlocker = new ParseTreeDuplicatorNoState();
        result = result.Accept(dupBlocker) as SelectStatement;
        state.Restart = true;
      }

      return result;
    }

    internal override SwqlExpression Visit(SelectStatement statement)
    {
      if (processingSelect)
      {
        // The sub-query's state is found by the nested statement's Tag; a missing tag makes the
        // dictionary lookup fail.
        var subState = state.SubQueries[statement.Tag];
        var expander = new AncestorDetailsUrlsPropertyExpander(subState, schema);
        var result = (SelectStatement)statement.Accept(expander);
        // Process is never called on the nested expander, so its replacement is reported upward
        // and the outer Process sets Restart.
        if (expander.didReplaceProperty) this.didReplaceProperty = true;
        return result;
      }

      processingSelect = true;
      try
      {
        this.statement = statement;
        return base.Visit(statement);
      }
      finally
      {
        processingSelect = false;
      }
    }

    internal override SwqlExpression Visit(SourceExpression sourceExpression)
    {
      try
      {
        processingSource = true;
        return base.Visit(sourceExpression);
      }
      finally
      {
        processingSource = false;
      }
    }

    internal override SwqlExpression Visit(FunctionCallExpression function)
    {
      try
      {
        // True only for the duration of this call's own arguments, and it is overwritten by any
        // function call nested among them.
        processingToArrayFunction = function.FunctionName.Equals("SplitStringToArray", StringComparison.InvariantCultureIgnoreCase);
        return base.Visit(function);
      }
      finally
      {
        processingToArrayFunction = false;
      }
    }

    internal override SwqlExpression Visit(EntityExpression entityExpression)
    {
      var entityExp = base.Visit(entityExpression) as EntityExpression;
      if (!processingSource && entityExp.PropertyRef != null && entityExp.PropertyRef.Property != null &&  entityExp.PropertyRef.Property.Name.Equals("AncestorDetailsUrls", StringComparison.OrdinalIgnoreCase))
      {
        // Example: with source alias "n" and a host relationship whose target property name is
        // "Base", the result is SplitStringToArray(n's DetailsUrl + Separator +
        // n.Base.AncestorDetailsUrls + '').
        Relationship inheritanceBase = entityExp.PropertyRef.Parent.Entity.HostRelationship;
        List<object> newExp = new List<object>();
        newExp.Add(new EntityExpression(entityExpression.Entity, "DetailsUrl"));
        if (inheritanceBase != null)
        {
          newExp.Add(SplitStringToArrayFunctionExpression.Separator);
          string baseExpStr = entityExpression.PropertyRef.Parent.Alias + "." + inheritanceBase.Target.PropertyName;
          newExp.Add(new EntityExpression(baseExpStr, "AncestorDetailsUrls"));
        }

        didReplaceProperty = true;
        return MakeStringConcatExpression(newExp);
      }
      else if (!processingSource && entityExp.PropertyRef != null && entityExp.PropertyRef.Property != null && !entityExp.EntityDefined)
      {
        var result = new EntityExpression(entityExp.PropertyRef.Parent.Alias, entityExp.FullName)
        {
          PropertyRef = entityExp.PropertyRef,
          NavigationPropertyRef = entityExp.NavigationPropertyRef,
          ResultType = entityExp.ResultType
        };
        return result;
      }

      return entityExp;
    }

    private SwqlExpression MakeStringConcatExpression(IList<object> expressions)
    {
      // Folds from the left, so a, b, c become (a + b) + c; the list always holds at least the
      // DetailsUrl expression.
      SwqlExpression newBin = MakeStringExpression(expressions[0]);
      for (int i = 1; i < expressions.Count; i++)
      {
        newBin = new BinaryExpression(ExpressionKind.Plus, newBin, MakeStringExpression(expressions[i]));
      }

      if (!processingToArrayFunction)
      {
        // add a plus '' at the end of the list to force the FunctionConvertor
        // to not wrap the result of the TOARRAY function
        // in a ToString() call
        newBin = new BinaryExpression(ExpressionKind.Plus, newBin, new ConstantExpression(ValueType.String, String.Empty));
        return new FunctionCallExpression("SplitStringToArray", new SwqlExpression[] { newBin });
      }
      else
      {
        // Inside a SplitStringToArray call the bare concatenation is returned, so the call is not
        // wrapped twice.
        return newBin;
      }
    }

    private SwqlExpression MakeStringExpression(object expression)
    {
      // Strings such as a separator become string constants; anything else must already be a
      // SwqlExpression or the cast throws.
      if (expression is String)
      {
        return new ConstantExpression(ValueType.String, (String) expression);
      }
      else
      {
        return (SwqlExpression)expression;
      }
    }
  }
}
