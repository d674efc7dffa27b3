/*
 * Base class for icon presenters. In normal mode it replaces a cell's text with an img tag; in
 * watermark mode it wraps the cell in a div with the icon as its background. Subclasses supply the
 * URI through GetImageUri. The constructor stores the default size and then applies the config
 * through Load, which can override that size. IsWaterMark picks the rendering path:
 * TransmuteAndAnnotate acts only when it is false, and RenderCellStart and RenderCellEnd act only
 * when it is true. The static GetWatermarkSource lets the factory choose between entity and column
 * status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using ValteMex.Reporting;
using ValteMex.Reporting.Impl.Presentation;
using ValteMex.Reporting.Models.Cache;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting.Presenters.Icons
{
	internal abstract class CoreIcons : IDataPresenter, IReportSubContext
	{
		public enum WatermarkSource
		{
			NotSpecified = 0,
			Entity,
			Column
		}

		protected bool isLoaded = false;
		protected const string ParamImageSize = "ImageSize";
		protected const string ParamWatermarkSource = "WatermarkSource";
		private const int PaddingBetweenIconAndText = 4;
		protected int _imageHeight;
		protected int _imageWidth;

		protected abstract string GetImageUri(IDataPresenterValues values);

		public bool IsWaterMark { get; set; }
		public string Entity { get; set; }

		/// <summary>
		/// Absolute http/https URIs and paths under /Server/ return true without any check. Only
		/// other relative paths are looked up on disk through MapPath, and any exception there,
		/// such as having no current HttpContext, gives false.
		/// </summary>
		protected bool ExistIconImageOnUri(string uri)
		{
			try
			{
				return IsRelativeUri(uri) && !IsRemoteSiteUri(uri) ? File.Exists(HttpContext.Current.Server.MapPath(uri)) : true;
			}
			catch (Exception e)
			{
				// Shouldn't happen on regular situations
			}
			return false;
		}

		/// <summary>
		/// Only the exact, case-sensitive "http:" and "https:" prefixes count as absolute, so an
		/// empty or scheme-less string is treated as relative.
		/// </summary>
		protected bool IsRelativeUri(string uri)
		{
			// well sometimes empty is relative uri is this should be handled somewhere in other place
			return !uri.Trim().StartsWith("http:") && !uri.Trim().StartsWith("https:");
		}

		protected bool IsRemoteSiteUri(string uri)
		{
			return uri.Trim().StartsWith("/Server/", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Height and width are set before Load runs, so an ImageSize value in the config overrides
		/// them.
		/// </summary>
		public CoreIcons(IEnumerable<ContextValue> defValues, int height, int width)
		{
			_imageHeight = height;
			_imageWidth = width;
			Load(defValues ?? Enumerable.Empty<ContextValue>());
		}

		public FieldRef[] RequiredProperties { get; set; }

		public int RenderOrder { get { return 1881145344; } }

		/// <summary>
		/// Watermark icons report no minimum size because they are drawn as a background, not as an
		/// image in the cell. The tuple order is height, then width.
		/// </summary>
		public Tuple<int, int> MinimumDimentions
		{
			get
			{
				if (IsWaterMark)
				{
					return null;
				}
				return new Tuple<int, int>(_imageHeight, _imageWidth);
			}
		}

		public void PreRenderInitialize(IRenderContext host, bool forEdit)
		{

		}

		/// <summary>
		/// The cell text is replaced by an img tag whose src is attribute-encoded, and the text is
		/// marked as encoded. A blank URI or a missing local file leaves the text unchanged.
		/// </summary>
		public void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values)
		{
			if (IsWaterMark)
				return;

			string imageUri = GetImageUri(values);
			if (string.IsNullOrWhiteSpace(imageUri))
			{
				return;
			}

			if (!ExistIconImageOnUri(imageUri))
			{
				return;
			}

			text.Text = string.Format(
				"<img src='{0}' class='sw-rpt-txticon' width='{1}' height='{2}' />",
				HttpUtility.HtmlAttributeEncode(imageUri),
				_imageWidth,
				_imageHeight);

			text.IsEncoded = true;
		}

		public void RenderCellStart(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
		{
			if (!IsWaterMark)
			{
				return;
			}

			// A missing local file falls back to the unknown vendor image, and an empty URI gives
			// no background. The div is still written in both cases, so the closing tag from
			// RenderCellEnd always has a match.
			string imageUri = GetImageUri(values);

			string imgStyle = string.Empty;
			if (!string.IsNullOrEmpty(imageUri))
			{
				imgStyle = string.Format("background-image: url({0});", ExistIconImageOnUri(imageUri) ?
					HttpUtility.HtmlEncode(imageUri) :
					HttpUtility.HtmlEncode("/netperfmon/images/vendors/Unknown.gif"));
			}

			// Left padding is the icon width plus 4 pixels, e.g. 20px for a 16-pixel icon, so the
			// text starts after the background image.
			string divStyle = string.Format("<div class='sw-rpt-watericon' style='display:inline; {0} padding-left: {1}px; min-height: {2}px;'>",
				imgStyle, _imageWidth + PaddingBetweenIconAndText, _imageHeight);

			control.Write(divStyle);
		}

		public void RenderCellEnd(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
		{
			if (IsWaterMark)
			{
				control.Write("</div>");
			}
		}

		public virtual bool RenderEditUI(IRenderContext host, HtmlTextWriter control, string prefix)
		{
			return false;
		}

		public virtual void Reset()
		{

		}

		public virtual void Load(IEnumerable<ContextValue> values)
		{
			foreach (ContextValue bkValue in values ?? Enumerable.Empty<ContextValue>())
			{
				if (ParamImageSize.Equals(bkValue.Name, StringComparison.OrdinalIgnoreCase))
				{
					// ImageSize reads as height x width: "24x32" sets height 24 and width 32. A
					// value without an 'x', or with a non-integer part, throws.
					int[] numbers = bkValue.Value.Split('x').Select(int.Parse).ToArray();

					_imageHeight = numbers[0];
					_imageWidth = numbers[1];
				}
				if (ParamWatermarkSource.Equals(bkValue.Name, StringComparison.OrdinalIgnoreCase))
				{
					if (StringComparer.OrdinalIgnoreCase.Equals(bkValue.Value, WatermarkSource.Column.ToString()) && !isLoaded && RequiredProperties != null)
					{
						if (RequiredProperties.Any(x => x != null))
						{
							RequiredProperties = new FieldRef[] { };
						}
					}
				}
			}

			isLoaded = true;
		}

		public IEnumerable<KeyValuePair<string, string>> Validate()
		{
			return null;
		}

		public static WatermarkSource GetWatermarkSource(DataSource source, ValteMex.Reporting.Models.Selection.Field field, IEnumerable<ContextValue> config)
		{
			// if its a node, then lets use node specific status icons
			if (null != source && source.SupportsAdvancedFiltering())
			{
				// Node Status on a source that supports advanced filtering always uses Entity,
				// before any config is read. The entity name is compared ignoring case, but the
				// property name is case-sensitive.
				if ("Orion.Nodes".Equals(field.RefID.EntityName, StringComparison.OrdinalIgnoreCase)
				    && "Status".Equals(field.RefID.PropertyName))
				{
					return WatermarkSource.Entity;
				}
			}

			// is watermark config set
			ContextValue waterMarkCfg = (config ?? Enumerable.Empty<ContextValue>())
				.FirstOrDefault(x => StringComparer.OrdinalIgnoreCase.Equals(x.Name, ParamWatermarkSource));

			// No config at all defaults to Entity. A value that does not parse, ignoring case, as
			// a WatermarkSource gives NotSpecified, which the factory then settles from the field
			// itself.
			if (null == waterMarkCfg)
			{
				// no configuration, default to entity
				return WatermarkSource.Entity;
			}

			WatermarkSource watermarkSource;
			if (!Enum.TryParse<WatermarkSource>(waterMarkCfg.Value, true, out watermarkSource))
			{
				return WatermarkSource.NotSpecified;
			}

			return watermarkSource;
		}
	}
}
