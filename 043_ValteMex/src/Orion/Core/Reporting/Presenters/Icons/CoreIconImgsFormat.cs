/*
 * Icon presenter that builds image URIs by inserting a cell value into a composite format string;
 * for example "/img/{0}.gif" with value "3" gives "/img/3.gif". The format comes from the
 * constructor and can be replaced by an ImageFormat context value in Load. When AllowFormatEdit is
 * true, RenderEditUI exposes the format for editing. Relative URIs for rows from another server
 * get that server's federation image prefix.
 */
namespace ValteMex.Orion.Core.Reporting.Presenters.Icons
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.UI;

    using ValteMex.Orion.Core.Common.Caching;
    using ValteMex.Orion.Core.Common.Federation;
    using ValteMex.Reporting;
    using ValteMex.Reporting.Models.Data;
    using ValteMex.Reporting.Models.Selection;

	internal class CoreIconImgsFormat : CoreIcons
    {
        public const string ParamImageFormat = "ImageFormat";

        public const string ParamAllowFormatEdit = "AllowFormatEdit";

        protected string _uriFormat;

        protected bool _allowEdit;

        /// <summary>
        /// The constructor's format is kept only if nothing assigned _uriFormat while the base
        /// constructor ran.
        /// </summary>
        public CoreIconImgsFormat(IEnumerable<ContextValue> defValues, string imageUriFormat, int height, int width) : base(defValues, height, width)
        {
            if (_uriFormat == null)
            {
                _uriFormat = imageUriFormat;
            }
        }

        public override void Reset()
        {
            _uriFormat = null;
        }

        /// <summary>
        /// ImageFormat replaces the format, and AllowFormatEdit sets the flag only when it parses
        /// as a boolean. Names match case-insensitively, and a null list counts as empty.
        /// </summary>
        public override void Load(IEnumerable<ContextValue> values)
        {
            base.Load(values);
            foreach (var value in values ?? Enumerable.Empty<ContextValue>())
            {
                if (ParamImageFormat.Equals(value.Name, StringComparison.OrdinalIgnoreCase))
                {
                    _uriFormat = value.Value;
                }

                bool flag;
                if (ParamAllowFormatEdit.Equals(value.Name, StringComparison.OrdinalIgnoreCase) && bool.TryParse(value.Value, out flag))
                {
                    _allowEdit = flag;
                }
            }
        }

        protected override string GetImageUri(IDataPresenterValues values)
        {
            // Uses the first required value when there is one, otherwise the transformed value. A
            // blank value yields an empty URI with no formatting.
            var obj = (values.RequredValueCount > 0) ? Convert.ToString(values.GetRequiredValue(0)) : Convert.ToString(values.TransformedValue);
            if (string.IsNullOrWhiteSpace(obj))
            {
                return string.Empty;
            }

            string uri = string.Format(this._uriFormat, obj);
            uri = ConvertRelativeRemoteServerUriToImageHandlerUri(values, uri);

            // When no icon exists at the URI, the format is filled with "0" instead, and that
            // fallback is returned without the server prefix.
            if (!ExistIconImageOnUri(uri))
            {
                return string.Format(this._uriFormat, "0");
            }

            return uri;
        }

        protected string ConvertRelativeRemoteServerUriToImageHandlerUri(IDataPresenterValues value, string uri)
        {
            // Only relative URIs from a server other than the local site get the prefix. Local
            // rows and absolute URIs pass through unchanged.
            if (value.ServerOriginID.HasValue && value.ServerOriginID.Value != OrionSitesCache.Instance.GetLocalOrionSiteID() && IsRelativeUri(uri))
            {
                uri = String.Format("{0}{1}", FederationUrlHelper.GetImagePrefix(value.ServerOriginID.Value), uri);
            }

            return uri;
        }
        
        public override bool RenderEditUI(IRenderContext host, HtmlTextWriter control, string prefix)
        {
            // Without the edit flag the base editor renders. Otherwise the flag and the current
            // format are written as HTML-attribute-encoded form fields named from the prefix.
            if (!this._allowEdit)
            {
                return base.RenderEditUI(host, control, prefix);
            }

            control.Write("<input type='hidden' name='" + HttpUtility.HtmlAttributeEncode(prefix + "_AllowFormatEdit") + "' value='true'>");
            control.Write("<input type='text' name='" + HttpUtility.HtmlAttributeEncode(prefix + "_ImageFormat") + "' value='" + HttpUtility.HtmlAttributeEncode(this._uriFormat ?? string.Empty) + "'>");

            if (this.IsWaterMark
                && (this.RequiredProperties == null || !this.RequiredProperties.Any(x => x != null)))
            {
                control.Write("<input type='hidden' name='" + HttpUtility.HtmlAttributeEncode(prefix + "_WatermarkSource") + "' value='" + WatermarkSource.Column.ToString() + "'>");
            }

            return true;
        }
    }
}
