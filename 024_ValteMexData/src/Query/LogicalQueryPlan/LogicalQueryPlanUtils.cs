/*
 * Serializes a query plan for inspection: an XML dumper walks the tree from its root and writes
 * indented XML into an in-memory string, which is returned.
 */
using System.IO;
using System.Xml;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    internal static class LogicalQueryPlanUtils
    {
        internal static string DumpQueryPlan(QueryPlan queryPlan)
        {
            StringWriter writer = new StringWriter();
            XmlDumper dumper = new XmlDumper(new XmlTextWriter(writer) { Formatting = Formatting.Indented });
            dumper.Dump(queryPlan.Root);
            return writer.ToString();
        }
    }
}
