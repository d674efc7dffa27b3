using log4net;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;


namespace ValteMex.Data.Query.LogicalQueryPlan
{
  /// <summary>
  /// Generates a query plan that only enumerates the schema of a select statement.
  /// </summary>
  internal class SchemaOnlyQueryPlanGenerator
  {
    internal static QueryPlan GenerateQueryPlan(SelectStatement selectStatement)    
    {
      // Raw is the default when the statement has no XML return clause.
      var xmlFormat = XmlReturnFormat.Raw;
      if (selectStatement.Return is XmlReturnClause)
      {
        xmlFormat = ((XmlReturnClause)selectStatement.Return).Format;
      }
      // The plan is a single QuerySchemaEnumerationOp node, so no scan or filter runs.
      return new QueryPlan(new Node(new QuerySchemaEnumerationOp(selectStatement)), false, xmlFormat);
    }

  }
}
