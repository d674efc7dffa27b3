using System;
using System.Web;
using System.Web.UI;

namespace ValteMex.Reporting.Impl.Rendering
{
    /// <summary>
    /// Renders the header output of the report
    /// </summary>
    internal static class RenderHeader
    {
        /// <summary>
        /// Renders the logo, title and subtitle of a visible header; nothing when it is missing or hidden.
        /// </summary>
        /// <param name="parent">The parent object</param>
        /// <param name="writer">The buffer to output to</param>
        public static void Render(RenderLayout parent, HtmlTextWriter writer)
        {
            var header = parent.ReportConfig.Header;
            if (header == null || !header.Visible)
                return;

            writer.WriteLine("<div class='sw-rpt-header'>");
            if (!String.IsNullOrWhiteSpace(header.Logo))
                writer.WriteLine("<img class='sw-rpt-logo' src='{0}' />", HttpUtility.HtmlAttributeEncode(header.Logo));
            if (!String.IsNullOrWhiteSpace(header.Title))
            {
                writer.Write("<div class='sw-rpt-title'>");
                writer.WriteEncodedText(header.Title);
                writer.WriteLine("</div>");
            }
            if (!String.IsNullOrWhiteSpace(header.SubTitle))
            {
                writer.Write("<div class='sw-rpt-subtitle'>");
                writer.WriteEncodedText(header.SubTitle);
                writer.WriteLine("</div>");
            }
            writer.WriteLine("</div>");
        }
    }
}
