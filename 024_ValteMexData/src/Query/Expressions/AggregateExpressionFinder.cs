/*
 * Walks an expression tree with the visitor pattern and collects every AggregateExpression it
 * reaches, in visit order. Composite nodes (arithmetic, comparison, logical, text, unary,
 * function, CASE) recurse into their operands. Column, null, scalar and IsA nodes end the descent.
 * The int each Visit returns carries no meaning and is always 0; the result is built up in the
 * finder's list and handed back by Find.
 */
namespace ValteMex.Data.Query.Expressions
{
  using System.Collections.Generic;
  
  internal class AggregateExpressionFinder : DefaultQueryExpressionVisitor<int>
  {
    /// <summary>
    /// Each call to Find creates a new finder, so results never carry over from one search to the
    /// next; the same instance reached twice would be added twice.
    /// </summary>
    private List<AggregateExpression> aggregateExpressions = new List<AggregateExpression>();

    /// <summary>
    /// Calling Find with a null expression throws NullReferenceException at the Accept call.
    /// </summary>
    public static List<AggregateExpression> Find(Expression expr)
    {
      AggregateExpressionFinder finder = new AggregateExpressionFinder();
      expr.Accept(finder);
      return finder.aggregateExpressions;
    }

    public override int Visit(ArithmeticExpression expr)
    {
      expr.LeftOperand.Accept(this);
      expr.RightOperand.Accept(this);

      return 0;
    }

    public override int Visit(BaseFunctionExpression expr)
    {
      foreach (var argumentExpression in expr.ArgumentExpressions)
      {
        argumentExpression.Accept(this);
      }

      return 0;
    }

    public override int Visit(ColumnExpression expr)
    {
      return 0;
    }

    public override int Visit(ComparisonExpression expr)
    {
      expr.LeftOperand.Accept(this);
      expr.RightOperand.Accept(this);

      return 0;
    }

    /// <summary>
    /// This is the fallback for expression classes that have no overload here: it throws and names
    /// the runtime type, so an unhandled node fails loudly instead of having its aggregates
    /// silently skipped.
    /// </summary>
    public override int Visit(Expression expr)
    {
      throw new System.InvalidOperationException("QueryExpressionVisitor<T> needs an overload for " + expr.GetType().FullName);
    }

    public override int Visit(IsAExpression expr)
    {
      return 0;
    }

    public override int Visit(LogicalExpression expr)
    {
      expr.LeftOperand.Accept(this);
      expr.RightOperand.Accept(this);

      return 0;
    }

    public override int Visit(NullExpression expr)
    {
      return 0;
    }

    public override int Visit<SType>(ScalarExpression<SType> expr)
    {
      return 0;
    }

    public override int Visit(TextExpression expr)
    {
      expr.LeftOperand.Accept(this);
      expr.RightOperand.Accept(this);

      return 0;
    }

    public override int Visit(UnaryExpression expr)
    {
      expr.Operand.Accept(this);
      return 0;
    }

    /// <summary>
    /// The argument is visited before the aggregate is added, so the list is post-order. For an
    /// aggregate whose argument holds another aggregate, the inner one is listed first and the
    /// outer one second.
    /// </summary>
    public override int Visit(AggregateExpression expr)
    {
      expr.Argument.Accept(this);
      this.aggregateExpressions.Add(expr);
      return 0;
    }

    public override int Visit(SearchedCaseExpression expr)
    {
      foreach (var whenClause in expr.WhenClauses)
      {
        whenClause.WhenExpression.Accept(this);
        whenClause.ResultExpression.Accept(this);
      }

      // ELSE is optional, and a null ElseExpression is skipped.
      if (expr.ElseExpression != null)
      {
        expr.ElseExpression.Accept(this);
      }

      return 0;
    }

    public override int Visit(SimpleCaseExpression expr)
    {
      expr.InputExpression.Accept(this);
      // The input expression is visited first, and then the searched-case overload walks the WHEN,
      // THEN and ELSE parts.
      Visit((SearchedCaseExpression)(expr));

      return 0;
    }

    
  }
}
