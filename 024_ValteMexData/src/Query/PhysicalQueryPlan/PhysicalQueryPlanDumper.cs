/*
 * Writes an operator tree as nested XML. Each operator becomes one op element, named by its
 * runtime class, that holds details for the operator kinds it recognises, then its output fields
 * under metaData and its children under children, written recursively. The type checks are
 * independent, so an operator matching several kinds gets the output of each. The dumper never
 * flushes or closes the writer; the caller owns it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class PhysicalQueryPlanDumper
    {
        private readonly XmlWriter _writer;
        internal PhysicalQueryPlanDumper(XmlWriter writer)
        {
            _writer = writer;
        }

        /// <summary>
        /// Writes one complete op element and, through the Children overload, the whole subtree
        /// below it, depth first.
        /// </summary>
        internal void Dump(OpBase op)
        {
            // XmlWriter accepts attributes on an element only until its first child node is
            // written. For any single op, every attribute-writing branch therefore has to run
            // before the selectors, key lists, passThrough, metaData and children elements.
            _writer.WriteStartElement("op");
            _writer.WriteAttributeString("type", op.GetType().Name);
            if (op is ProjectOp)
            {
                Dump((op as ProjectOp).Selectors);
            }
            if (op is HashAggregationOp hashOp)
            {
                // Each grouping set becomes its own groupByKeys element; two grouping sets give
                // two such elements, followed by one sortKeys element.
                hashOp.GroupingSets.ForEach(DumpGroupByKeys);
                DumpQuickSortOpKeys(hashOp.SortKeys);
            }

            if (op is QuicksortOp quickSortOp)
            {
                DumpQuickSortOpKeys(quickSortOp.SortKeys);
            }

            if (op is RowPercentScanOp rowPercentScanOp)
            {
                _writer.WriteAttributeString("topPercent", rowPercentScanOp.Percentage.ToString());
            }

            if (op is RowWindowOp rowWindowOp)
            {
                _writer.WriteAttributeString("from", rowWindowOp.FromRowNumber.ToString());
                _writer.WriteAttributeString("to", rowWindowOp.ToRowNumber.ToString());
                _writer.WriteAttributeString("withTotalRows", rowWindowOp.WithTotalRows.ToString());
            }

            if (op is FilterOp filterOp)
            {
                _writer.WriteAttributeString("filter", ExpressionDumper.Dump(filterOp.Expression));
            }

            if (op is ProviderPassThroughScanOp passThroughOp)
            {
                _writer.WriteStartElement("passThrough");
                // The statement is written as element text, so WriteValue escapes any XML-special
                // characters in it.
                _writer.WriteValue(passThroughOp.SelectStatement.ToString());
                _writer.WriteEndElement();
            }

            if (op is ProviderScanOp providerScanOp)
            {
                _writer.WriteAttributeString("name", providerScanOp.EntityRef.Alias);
                _writer.WriteAttributeString("entity", providerScanOp.EntityRef.Table.Identity);
            }

            if (op is FilteredProviderScanOp filteredProviderScanOp)
            {
                _writer.WriteAttributeString("filter", ExpressionDumper.Dump(filteredProviderScanOp.Filter));
            }

            if (op is LeftIndexedLeftOuterJoinOp lilojOp)
            {
                _writer.WriteAttributeString("filter", ExpressionDumper.Dump(lilojOp.Condition));
            }

            if (op is IndexedInnerJoinOp indexedInnerJoinOp)
            {
                _writer.WriteAttributeString("filter", ExpressionDumper.Dump(indexedInnerJoinOp.Condition));
            }

            if (op is NestedLoopLeftOuterJoinOp nestedLoopLeftOuterJoinOp)
            {
                _writer.WriteAttributeString("filter", ExpressionDumper.Dump(nestedLoopLeftOuterJoinOp.Condition));
            }

            // metaData and children are written for every operator, as empty elements when there
            // are no fields or no children.
            Dump(op.ToopleMetadata.Fields);

            Dump(op.Children);

            _writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one sortKeys element, with a key child per sort key giving its expression text
        /// and direction.
        /// </summary>
        private void DumpQuickSortOpKeys(IEnumerable<SortKey> sortKeys)
        {
            _writer.WriteStartElement("sortKeys");
            foreach (var sortKey in sortKeys)
            {
                _writer.WriteStartElement("key");
                _writer.WriteAttributeString("expr", ExpressionDumper.Dump(sortKey.Expression));
                _writer.WriteAttributeString("ascending", sortKey.Ascending.ToString());
                _writer.WriteEndElement();
            }
            _writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one groupByKeys element with a key child per grouping expression; an empty set
        /// gives an empty element.
        /// </summary>
        private void DumpGroupByKeys(IEnumerable<Expression> list)
        {
            _writer.WriteStartElement("groupByKeys");
            foreach (var expr in list)
            {
                _writer.WriteStartElement("key");
                _writer.WriteAttributeString("expr", ExpressionDumper.Dump(expr));
                _writer.WriteEndElement();
            }
            _writer.WriteEndElement();
        }

        /// <summary>
        /// Lists a ProjectOp's output selectors, each with its name, type text and dumped
        /// expression.
        /// </summary>
        private void Dump(IEnumerable<Selector> selectors)
        {
            _writer.WriteStartElement("selectors");
            foreach (var selector in selectors)
            {
                _writer.WriteStartElement("selector");
                _writer.WriteAttributeString("name", selector.Name);
                _writer.WriteAttributeString("type", selector.TypeInformation.ToString());
                _writer.WriteAttributeString("expression", ExpressionDumper.Dump(selector.Expression));
                _writer.WriteEndElement();
            }
            _writer.WriteEndElement();
        }

        /// <summary>
        /// Recursion ends at operators whose Children list is empty.
        /// </summary>
        private void Dump(IEnumerable<OpBase> childOps)
        {
            _writer.WriteStartElement("children");
            foreach (var op in childOps)
            {
                this.Dump(op);
            }
            _writer.WriteEndElement();
        }

        /// <summary>
        /// Writes each field's name, type and ordinal. The ordinal uses the invariant culture so
        /// the text does not vary with locale, and xmlPath is added only when it is set.
        /// </summary>
        private void Dump(IEnumerable<FieldMetadata> fieldMetadata)
        {
            _writer.WriteStartElement("metaData");
            foreach (var metadata in fieldMetadata)
            {
                _writer.WriteStartElement("field");
                _writer.WriteAttributeString("name", metadata.Name);
                _writer.WriteAttributeString("type", metadata.FieldType.ToString());
                _writer.WriteAttributeString("ordinal", metadata.Ordinal.ToString(CultureInfo.InvariantCulture));
                if (metadata.XmlPath != null)
                {
                    _writer.WriteAttributeString("xmlPath", metadata.XmlPath.ToString());
                }
                _writer.WriteEndElement();
            }
            _writer.WriteEndElement();
        }
    }
}
