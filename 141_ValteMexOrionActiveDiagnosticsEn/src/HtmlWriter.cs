/*
 * Writes an HTML report of failed diagnostic nodes to a file. The nodes are grouped into three
 * priority sections titled Critical, Performance and Other. Write fills the row template once for
 * each failed node. Each row shows the node's status, explanation, resolution with an optional
 * help link, finish time and duration. The rows are then wrapped into section tables and appended
 * after the fixed page head. Explanation and resolution fall back to a node's child results when
 * the node's own text is empty.
 */
using System.Collections.Generic;
using System.Text;

using System.IO;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    internal class HtmlWriter
    {
        /// <summary>
        /// Page head with the styles and the top heading; Write starts the document with it and
        /// appends each section after it.
        /// </summary>
        private const string Template =
@"
<!DOCTYPE html PUBLIC "" -//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">
<html x-ms-format-detection=""none"">
<head>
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
        /// <summary>
        /// One report section: {0} is the section title and {1} holds the rows built from Contents.
        /// </summary>
        private const string IssuesTemplate =
@"
<H2>{0}</H2>
<table>
 <tr>
        <th width=""30%"" align=""left"">Title</th>
        <th width=""70%"" align=""left"">Description</th>
   </tr>
{1}
   </table>
";
        /// <summary>
        /// One table row: {0} display name, {1} explanation, {2} resolution, {3} status, {4} finish
        /// time, {5} duration; the resolution is rendered above the explanation.
        /// </summary>
        private const string Contents =
@"
   <tr>
        <td valign = ""top"">
{0}
        </td>
        <td>
            <div class=""td_Desc"">
            <b>Status:</b> {3} <br/>
            {2}
            {1}
            <b>Discovered:</b> {4} <br/>
            <b>Duration:</b> {5} <br/>
            </div>
        </td>
    </tr>
    ";


        public void Write(IList<IDiagnosticSuiteNode> data, string fileName)
        {
            var sb = new StringBuilder(Template );
            var item = new StringBuilder();
            // Flattening keeps suite order and then node order, which becomes the row order within
            // each section.
            var nodes = data.SelectMany(d => d.DiagnosticNodes).ToList();

            // Three passes, one per section; pass 3 also takes priority 0, so a failed node with
            // priority 0 lands under Other, while priorities above 3 or below 0 appear in no
            // section.
            for (int priority = 1; priority < 4; priority++)
            {
                // Only Failure and FailedIgnorePassedState nodes are reported; nodes in any other
                // state are left out.
                foreach (var x in nodes.Where(
                        x => (x.CurrentStatus == DiagnosticStatus.Failure ||
                        x.CurrentStatus == DiagnosticStatus.FailedIgnorePassedState)
                        && (priority < 3 ? x.Priority == priority : x.Priority == 3 || x.Priority == 0)
                        ))
                {
                    item.AppendLine(
                        string.Format(Contents, x.DisplayName, GetExplanation(x), GetResolution(x), x.CurrentStatus, x.FinishTime, x.Duration)
                                );
                }

                // A priority with no failed nodes produces no section at all.
                if (item.Length > 0)
                {
                    string section = string.Format(IssuesTemplate, priority == 1 ? "Critical" :
                                                               priority == 2 ? "Performance" : "Other", item);

                    sb.AppendLine(section);
                }
                // Cleared so that rows from one priority don't carry over into the next section.
                item.Clear();
            }

            // File.WriteAllText creates the file or overwrites an existing one.
            File.WriteAllText(fileName, sb.ToString());
        }

        /// <summary>
        /// Uses the node's own explanation; only when that is empty does it join the children's
        /// non-empty explanations, e.g. children "A", "", "B" give "A; B; ". An empty result is
        /// returned without the label, and string.Format renders a null as empty.
        /// </summary>
        private static string GetExplanation(IDiagnosticNode node)
        {
            string result = node.Explanation;
            if (string.IsNullOrEmpty(result) && node.ChildResults != null && node.ChildResults.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var issue in node.ChildResults)
                {
                    if (!string.IsNullOrEmpty(issue.Explanation))
                    {
                        sb.Append(issue.Explanation + "; ");
                    }
                }
                result = sb.ToString();
            }

            if (!string.IsNullOrEmpty(result))
            {
                result = string.Format("<b>Explanation:</b> {0} <br/>", result);
            }

            return result;
        }

        /// <summary>
        /// Joins the node's resolution with its help link; only when both are empty does the first
        /// non-empty child resolution take over, and then no link is added.
        /// </summary>
        private static string GetResolution(IDiagnosticNode node)
        {
            string result = string.Format("{0}{1}",
                    string.IsNullOrEmpty(node.Resolution) ? "" : node.Resolution + " ",
                    GetHelpLoaderLink(node)
                            );

            if (string.IsNullOrEmpty(result) && node.ChildResults != null && node.ChildResults.Length > 0)
            {

                foreach (var issue in node.ChildResults)
                {
                    if (!string.IsNullOrEmpty(issue.Resolution))
                    {
                        result = issue.Resolution;
                        break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(result))
            {
                result = string.Format("<b>Resolution:</b> {0} <br/>", result);
            }

            return result;
        }

        /// <summary>
        /// KnowledgeBaseId takes precedence; otherwise a positive KnowledgeBaseArticleNumber is
        /// used, formatted with the invariant culture, while 0 or less gives no link. A fragment id
        /// is appended after '#' when present, and the language comes from the current thread's UI
        /// culture.
        /// </summary>
        private static string GetKbLink(IDiagnosticNode issue)
        {
            string articleNr = issue.KnowledgeBaseId;
            if (string.IsNullOrEmpty(articleNr))
            {
                articleNr = issue.KnowledgeBaseArticleNumber > 0
                ? issue.KnowledgeBaseArticleNumber.ToString(System.Globalization.CultureInfo.InvariantCulture)
                : null;
            }
            if (!string.IsNullOrEmpty(articleNr))
            {
                string fragment = !string.IsNullOrEmpty(issue.KnowledgeBaseArticleFragmentId)
                    ? string.Format("#{0}", issue.KnowledgeBaseArticleFragmentId)
                    : string.Empty;
                
                string uri = string.Format("https://help.example/documentation/kbLoader.aspx?lang={0}&kb={1}{2}",
                    System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, articleNr, fragment);
                return string.Format(" See KB: <a href='{0}'>{1}</a>.", uri, articleNr);
            }

            return string.Empty;
        }

        /// <summary>
        /// A help-loader link needs both module and topic; with either one missing it falls back to
        /// the KB link, which may be empty. The link text is the topic.
        /// </summary>
        private static string GetHelpLoaderLink(IDiagnosticNode issue)
        {
            if (string.IsNullOrEmpty(issue.HelpLoaderModule) || string.IsNullOrEmpty(issue.HelpLoaderTopic))
                return GetKbLink(issue);

            string uri = string.Format("https://help.example/documentation/helploader.aspx?lang={0}&module={1}&topic={2}",
                System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, issue.HelpLoaderModule, issue.HelpLoaderTopic);
            return string.Format(" See KB: <a href='{0}'>{1}</a>.", uri, issue.HelpLoaderTopic);

        }

    }
}
