/*
 * Builds the HTML report used in the export zip. It holds a fixed head and styles, a heading
 * naming the node pair, and a table of the failed and warning results ordered by priority.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public sealed class HtmlWriter
    {
        /// <summary>
        /// Copied into the StringBuilder rather than passed to string.Format, which is why its CSS
        /// braces need no escaping. Any literal brace added to the three format strings below would
        /// have to be doubled.
        /// </summary>
        private const string Template = @"
<!DOCTYPE html PUBLIC "" -//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">
<html x-ms-format-detection=""none"">
<head>
<title>AD Results</title>
<link rel=""stylesheet"" type=""text/css"" href=""http://fonts.googleapis.com/css?family=Open+Sans:300italic,400italic,600italic,700italic,800italic,400,300,600,700,800"" />
<meta name=""format-detection"" content=""telephone=no""/>
<style>
html * {
    font-family: 'Open Sans';
}
.semiBold {
    font-weight: 600;
}
table {
    width:100%;
    border-collapse:collapse;
}
th {
    background-color: #eaeaea;
    color: #909090;
    padding-left: 36px;
}
td {
    color: #2d5c77;
    max-width: 0;
    overflow: hidden;
    white-space: normal;
    border: none;
}
table tr:nth-child(2n+1)
{
    background-color: #ecedee;
}
a {
    color: #0079aa;
    text-decoration: none;
}
.td_Desc {
    overflow: hidden;
    line-height: 1.5em;
    white-space: normal;
}
.td_Desc:before {
    content:'';
    float: left;
    width: 5px;
}
.td_Desc:after {
    content:'\02026';
    box-sizing: content-box;
    -webkit-box-sizing: content-box;
    -moz-box-sizing: content-box;
    float: right;
    position: relative;
    top: -25px;
    left: 100%;
    width: 3em;
    margin-left: -3em;
    padding-right: 5px;
    text-align: right;
    background: -webkit-gradient(linear, left top, right top, from(rgba(255, 255, 255, 0)), to(white), color-stop(50%, white));
    background: -moz-linear-gradient(to right, rgba(255, 255, 255, 0), white 50%, white);
    background: -o-linear-gradient(to right, rgba(255, 255, 255, 0), white 50%, white);
    background: -ms-linear-gradient(to right, rgba(255, 255, 255, 0), white 50%, white);
    background: linear-gradient(to right, rgba(255, 255, 255, 0), white 50%, white);
}
</style>
</head><body>
<H1>Active Diagnostics Results</H1>
";

        private const string ResultForNodes = @"
<H2>Test results for connections between nodes: SourceNodeId {0}, DestinationNodeId {1}</H2>
";

        /// <summary>
        /// {0} is the section heading and {1} the rows; this string also carries the closing body
        /// and html tags.
        /// </summary>
        private const string IssuesTemplate = @"
<H3 style=""color: #2d5c77;"">{0}</H3>
<table>
 <tr>
        <th width=""30%"" align=""left"">Title</th>
        <th width=""70%"" align=""left"">Description</th>
   </tr>
{1}
   </table>
</body>
</html>
";

        /// <summary>
        /// Placeholders follow the argument order in Write: {0} DisplayName, {1} TestId, {2}
        /// Category, {3} Status, {4} Duration, {5} Resolution. Status therefore appears first in
        /// the cell although it is argument {3}.
        /// </summary>
        private const string Contents = @"
   <tr>
        <td valign = ""top"">
{0}
        </td>
        <td>
            <div class=""td_Desc"">
            <b>Status:</b> {3} <br/>
            <b>TestId:</b> {1} <br/>
            <b>Category:</b> {2} <br/>
            <b>Duration:</b> {4} <br/>
            <b>Resolution:</b> {5} <br/>

            </div>
        </td>
    </tr>
    ";

        public static string Write(IEnumerable<ActiveDiagnosticResult> results, int sourceNodeId, int destinationNodeId)
        {
            // build template
            var html = new StringBuilder(Template);
            var issues = new StringBuilder();

            // OrderBy is stable, so results with equal Priority keep their input order.
            var items = results.OrderBy(x => x.Priority).ToList();
            html.AppendLine(string.Format(ResultForNodes, sourceNodeId, destinationNodeId));
            // Only Failure and Warning results get rows; every other status is left out of the
            // report.
            foreach (var item in items.Where(x => x.Status == DiagnosticStatus.Failure || x.Status == DiagnosticStatus.Warning))
            {
                // Status prints as its enum name and Duration in TimeSpan's default form, for
                // example 00:01:30 for ninety seconds.
                issues.AppendLine(string.Format(Contents, item.DisplayName, item.TestId, item.Category, item.Status, item.Duration, item.Resolution));
            }

            // get the rendered template
            if (issues.Length > 0)
            {
                var issuesSection = string.Format(IssuesTemplate, "Outcomes :", issues);
                html.AppendLine(issuesSection);
            }

            return html.ToString();
        }
    }
}
