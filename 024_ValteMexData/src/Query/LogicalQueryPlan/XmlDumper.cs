/*
 * Writes a logical query plan tree as nested XML, with one element per op. Most elements first
 * list the op's outputs, then any op-specific detail (a condition text, sort keys, grouping sets,
 * row-window bounds), then the child nodes nested inside before the element is closed. Dispatch is
 * by double dispatch: each node's Op.Accept calls the Visit overload for its own op type.
 * DumpToString wraps all of this with an indented XmlWriter over a StringWriter.
 */
namespace ValteMex.Data.Query.LogicalQueryPlan
{
  using System;
  using System.Globalization;
  using System.IO;
  using System.Text;
  using System.Xml;
  using ValteMex.Data.Query.Swql;
  using ValteMex.Data.SWQL.AST;
  
  internal class XmlDumper : OpVisitor
  {
    /// <summary>
    /// The writer belongs to the caller, and this class never closes or disposes it.
    /// </summary>
    private XmlWriter writer;

    #region Constructors

    internal XmlDumper(XmlWriter writer)
    {
      if (writer == null)
      {
        throw new ArgumentNullException(nameof(writer));
      }

      this.writer = writer;
    }

    #endregion
   
    internal void Dump(Node node)
    {
      node.Op.Accept(this, node);
    }

    internal static string DumpToString(Node node)
    {
      var stringWriter = new StringWriter();
      var settings = new XmlWriterSettings()
      {
        Indent = true
      };
      
      // Disposing the XmlWriter at the end of the using block flushes its buffered output into the
      // StringWriter. That is why ToString is read only after the block; reading it earlier could
      // return incomplete XML.
      using (var xmlWriter = XmlWriter.Create(stringWriter, settings))
      {
        var dumper = new XmlDumper(xmlWriter);
        dumper.Dump(node);
      }
      return stringWriter.ToString();
    }
    
    internal override void Visit(SelectionOp op, Node node)
    {
      writer.WriteStartElement("selectionOp");
      DumpOutputs(op);
      // The condition is rendered to text by ParseTreeDumper and written as the element's escaped
      // text content. An unset Condition throws NullReferenceException at Accept.
      writer.WriteStartElement("condition");
      StringBuilder builder = new StringBuilder();
      ParseTreeDumper dumper = new ParseTreeDumper(builder);
      op.Condition.Accept(dumper);
      writer.WriteValue(builder.ToString());
      writer.WriteEndElement(); // condition
      VisitChildren(node);
      writer.WriteEndElement(); // end node
    }

    internal override void Visit(UnionOp op, Node node)
    {
      writer.WriteStartElement("unionOp");
      DumpOutputs(op);
      VisitChildren(node);
      writer.WriteEndElement(); // end node
    }
    

    internal override void Visit(ProjectionOp op, Node node)
    {
      writer.WriteStartElement("projectionOp");
      DumpOutputs(op);
      VisitChildren(node);
      writer.WriteEndElement(); // end node
    }

    internal override void Visit(DistinctOp op, Node node)
    {
      writer.WriteStartElement("distinctOp");
      DumpOutputs(op);
      VisitChildren(node);
      writer.WriteEndElement(); // end node
    }

    internal override void Visit(SubqueryOp subQueryOp, Node node)
    {
      writer.WriteStartElement("subQueryOp");
      writer.WriteAttributeString("name", subQueryOp.Name);
      DumpOutputs(subQueryOp);

      // Each child is dispatched through its own op's Accept, so it is written nested inside this
      // element.
      foreach (var child in node.Children)
      {
        child.Op.Accept(this, child);
      }

      writer.WriteEndElement(); // end node
    }

    internal override void Visit(ProductOp op, Node node)
    {
      writer.WriteStartElement("productOp");
      DumpOutputs(op);

      foreach (var child in node.Children)
      {
        child.Op.Accept(this, child);
      }

      writer.WriteEndElement(); // end node
    }

    /// <summary>
    /// The queryPlan element has no outputs list and only wraps the children.
    /// </summary>
    internal override void Visit(QueryPlan exp, Node node)
    {
      writer.WriteStartElement("queryPlan");
      VisitChildren(node);
      writer.WriteEndElement(); // end node
    }

    /// <summary>
    /// A scan is written as a leaf: it has name and type attributes and its outputs, but its
    /// children are not visited.
    /// </summary>
    internal override void Visit(ScanOp rel, Node node)
    {
      writer.WriteStartElement("tableScan");
      writer.WriteAttributeString("name", rel.EntityRef.Alias);
      writer.WriteAttributeString("type", rel.EntityRef.Table.Identity);
      DumpOutputs(rel);
      writer.WriteEndElement(); // tableScan
    }

    /// <summary>
    /// Only the pass-through select statement's text is written; there is no outputs element and no
    /// children.
    /// </summary>
    internal override void Visit(PassThroughScanOp rel, Node node)
    {
      writer.WriteStartElement("passThrough");
      
      writer.WriteValue(rel.SelectStatement.ToString());
      
      writer.WriteEndElement(); // passThrough
    }

    internal override void Visit(InnerJoinOp joinOp, Node node)
    {
      writer.WriteStartElement("joinOp");
      DumpOutputs(joinOp);
      writer.WriteStartElement("condition");
      StringBuilder builder = new StringBuilder();
      ParseTreeDumper dumper = new ParseTreeDumper(builder);
      joinOp.Condition.Accept(dumper);
      writer.WriteValue(builder.ToString());
      writer.WriteEndElement(); // condition
      // Exactly the first two children are written, left then right, so a node with fewer than two
      // children throws here.
      VisitNode(node.Children[0]);
      VisitNode(node.Children[1]);
      writer.WriteEndElement(); // join
    }

    internal override void Visit(LeftOuterJoinOp joinOp, Node node)
    {
      writer.WriteStartElement("leftOuterJoinOp");
      DumpOutputs(joinOp);
      writer.WriteStartElement("condition");
      StringBuilder builder = new StringBuilder();
      ParseTreeDumper dumper = new ParseTreeDumper(builder);
      joinOp.Condition.Accept(dumper);
      writer.WriteValue(builder.ToString());
      writer.WriteEndElement(); // condition
      VisitNode(node.Children[0]);
      VisitNode(node.Children[1]);
      writer.WriteEndElement(); // join
    }

    /// <summary>
    /// Writes one column element per sort key, in key order, with its expression text and ASC or
    /// DESC. Only the first child is visited.
    /// </summary>
    internal override void Visit(SortOp sortOp, Node node)
    {
      writer.WriteStartElement("sortOp");
      DumpOutputs(sortOp);
      writer.WriteStartElement("columns");
      foreach (var sortKey in sortOp.SortKeys)
      {
        writer.WriteStartElement("column");
        writer.WriteAttributeString("expr", sortKey.Expression.ToString());
        writer.WriteAttributeString("direction", sortKey.Ascending ? "ASC" : "DESC");
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
      VisitNode(node.Children[0]);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one set element per grouping set, each listing its expressions as column elements.
    /// </summary>
    internal override void Visit(GroupByOp groupByOp, Node node)
    {
      writer.WriteStartElement("groupBy");
      DumpOutputs(groupByOp);
      writer.WriteStartElement("sets");
      foreach (var groupingSet in groupByOp.GroupingSets)
      {
        writer.WriteStartElement("set");
        foreach (var expression in groupingSet)
        {
          writer.WriteStartElement("column");
          writer.WriteAttributeString("expr", expression.ToString());
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
      VisitNode(node.Children[0]);
      writer.WriteEndElement();
    }

    internal override void Visit(RowWindowOp rowWindowOp, Node node)
    {
      writer.WriteStartElement("rowWindowOp");
      writer.WriteAttributeString("fromRowNumber", rowWindowOp.FromRowNumber.ToString());
      writer.WriteAttributeString("toRowNumber", rowWindowOp.ToRowNumber.ToString());
      writer.WriteAttributeString("withTotalRows", rowWindowOp.WithTotalRows.ToString(CultureInfo.InvariantCulture));
      DumpOutputs(rowWindowOp);
      VisitNode(node.Children[0]);
      writer.WriteEndElement();
    }

    internal override void Visit(RowPercentageOp rowPercentageOp, Node node)
    {
      writer.WriteStartElement("rowPercentageOp");
      writer.WriteAttributeString("percentage", rowPercentageOp.Percentage.ToString());
      DumpOutputs(rowPercentageOp);
      VisitNode(node.Children[0]);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Written as an empty element, with no outputs and no children.
    /// </summary>
    internal override void Visit(QuerySchemaEnumerationOp querySchemaEnumerationOp, Node node)
    {
      writer.WriteStartElement("querySchemaEnumerationOp");
      writer.WriteEndElement();
    }
    
    /// <summary>
    /// For each output, writes its full name, type, kind and ToString. For a SetOpVarRef, ToString
    /// returns FullName, so its info attribute equals its name.
    /// </summary>
    private void DumpOutputs(Op op)
    {
      writer.WriteStartElement("outputs");
      foreach (var output in op.Outputs)
      {
        writer.WriteStartElement("output");
        writer.WriteAttributeString("name", output.FullName);
        writer.WriteAttributeString("type", output.TypeInformation.ToString());
        writer.WriteAttributeString("kind", output.Kind.ToString());
        writer.WriteAttributeString("info", output.ToString());
        writer.WriteEndElement();
      }
      writer.WriteEndElement(); // outputs
    }
  }
}
