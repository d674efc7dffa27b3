// Stands in for the Nevron diagram extensions (Nevron.Diagram.Extensions): printing through a Windows
// Forms PrintDocument, a picture of the document, and a plain SVG writer for the shapes, connectors and text of a document.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows.Forms;
using Nevron.GraphicsCore;

namespace Nevron.Diagram.Extensions
{
    public enum PagedLayout
    {
        Normal,
        Scale
    }

    public enum SvgEmbeddedImageFormat
    {
        Png,
        Jpeg,
        Bmp,
        Gif,
        Tiff
    }

    public class NGraphicsSettings
    {
        public TextRenderingHint TextRenderingHint { get; set; }
    }

    public class NPrintManager
    {
        private readonly NDrawingDocument _document;

        public NPrintManager(NDrawingDocument document)
        {
            _document = document;
            GraphicsSettings = new NGraphicsSettings();
        }

        public PageSettings PageSettings { get; set; }

        public PagedLayout Layout { get; set; }

        public NGraphicsSettings GraphicsSettings { get; private set; }

        public void Print(bool showDialog)
        {
            using (var printDocument = CreatePrintDocument())
            {
                if (showDialog)
                {
                    using (var dialog = new PrintDialog { Document = printDocument })
                    {
                        if (dialog.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }

                printDocument.Print();
            }
        }

        public void ShowPrintPreview()
        {
            using (var printDocument = CreatePrintDocument())
            using (var dialog = new PrintPreviewDialog { Document = printDocument })
            {
                dialog.ShowDialog();
            }
        }

        private PrintDocument CreatePrintDocument()
        {
            var printDocument = new PrintDocument();
            if (PageSettings != null)
            {
                printDocument.DefaultPageSettings = PageSettings;
            }

            printDocument.PrintPage += (sender, e) =>
            {
                var bounds = _document.Bounds;
                var scale = 1f;
                if (Layout == PagedLayout.Scale && bounds.Width > 0 && bounds.Height > 0)
                {
                    scale = Math.Min(e.MarginBounds.Width / bounds.Width, e.MarginBounds.Height / bounds.Height);
                }

                e.Graphics.TextRenderingHint = GraphicsSettings.TextRenderingHint;
                e.Graphics.TranslateTransform(e.MarginBounds.X, e.MarginBounds.Y);
                e.Graphics.ScaleTransform(scale, scale);
                e.Graphics.TranslateTransform(-bounds.X, -bounds.Y);
                NDocumentPainter.Paint(e.Graphics, _document);
                e.HasMorePages = false;
            };
            return printDocument;
        }
    }

    /// <summary>Draws the whole document into a bitmap of its size.</summary>
    public class NImageExporter
    {
        private readonly NDrawingDocument _document;

        public NImageExporter(NDrawingDocument document)
        {
            _document = document;
        }

        public Bitmap CreateImage()
        {
            var bounds = _document.Bounds;
            var bitmap = new Bitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width)), Math.Max(1, (int)Math.Ceiling(bounds.Height)));
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.TranslateTransform(-bounds.X, -bounds.Y);
                NDocumentPainter.Paint(graphics, _document);
            }

            return bitmap;
        }
    }

    /// <summary>Writes the document as SVG: a rect per shape, a line per connector, text, and images.</summary>
    public class NSvgExporter
    {
        private readonly NDrawingDocument _document;

        public NSvgExporter(NDrawingDocument document)
        {
            _document = document;
        }

        public bool Compress { get; set; }

        public bool AddSvgHeader { get; set; }

        public bool EnableInteractivity { get; set; }

        public bool EmbedImages { get; set; }

        public SvgEmbeddedImageFormat EmbeddedImageFormat { get; set; }

        public void SaveToFile(string filePath)
        {
            var svg = Encoding.UTF8.GetBytes(ToSvg());
            using (var file = File.Create(filePath))
            {
                if (Compress)
                {
                    using (var zip = new GZipStream(file, CompressionMode.Compress))
                    {
                        zip.Write(svg, 0, svg.Length);
                    }
                }
                else
                {
                    file.Write(svg, 0, svg.Length);
                }
            }
        }

        private string ToSvg()
        {
            var b = _document.Bounds;
            var text = new StringBuilder();
            if (AddSvgHeader)
            {
                text.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            }

            text.AppendFormat(CultureInfo.InvariantCulture,
                "<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" viewBox=\"{0} {1} {2} {3}\" width=\"{2}\" height=\"{3}\">",
                b.X, b.Y, b.Width, b.Height).AppendLine();
            var shapes = _document.ActiveLayer.Children().OfType<NShape>().Where(s => s.Visible).ToList();
            foreach (var path in shapes.OfType<NPathShape>())
            {
                var stroke = path.Style == null ? null : path.Style.StrokeStyle;
                text.AppendFormat(CultureInfo.InvariantCulture,
                    "<line id=\"{0}\" x1=\"{1}\" y1=\"{2}\" x2=\"{3}\" y2=\"{4}\" stroke=\"{5}\" />",
                    Escape(path.Name), path.StartPoint.X, path.StartPoint.Y, path.EndPoint.X, path.EndPoint.Y,
                    ColorTranslator.ToHtml(stroke == null ? Color.Gray : stroke.Color)).AppendLine();
            }

            foreach (var shape in shapes.Where(s => !(s is NPathShape)))
            {
                var r = shape.Bounds;
                var image = shape.Style == null ? null : shape.Style.FillStyle as NImageFillStyle;
                text.AppendFormat(CultureInfo.InvariantCulture, "<g id=\"{0}\">", Escape(shape.Name));
                if (EmbedImages && image != null && image.Bitmap != null)
                {
                    text.AppendFormat(CultureInfo.InvariantCulture,
                        "<image x=\"{0}\" y=\"{1}\" width=\"{2}\" height=\"{3}\" xlink:href=\"{4}\" />",
                        r.X, r.Y, r.Width, r.Height, ToDataUri(image.Bitmap));
                }
                else if (!(shape is NTextShape))
                {
                    text.AppendFormat(CultureInfo.InvariantCulture,
                        "<rect x=\"{0}\" y=\"{1}\" width=\"{2}\" height=\"{3}\" fill=\"none\" stroke=\"#696969\" />",
                        r.X, r.Y, r.Width, r.Height);
                }

                if (!string.IsNullOrEmpty(shape.Text))
                {
                    text.AppendFormat(CultureInfo.InvariantCulture,
                        "<text x=\"{0}\" y=\"{1}\" text-anchor=\"middle\" font-family=\"Arial\" font-size=\"9\">{2}</text>",
                        r.X + r.Width / 2, r.Y + r.Height / 2, Escape(shape.Text));
                }

                text.AppendLine("</g>");
            }

            return text.AppendLine("</svg>").ToString();
        }

        private string ToDataUri(Bitmap bitmap)
        {
            var format = EmbeddedImageFormat == SvgEmbeddedImageFormat.Jpeg ? ImageFormat.Jpeg
                : EmbeddedImageFormat == SvgEmbeddedImageFormat.Bmp ? ImageFormat.Bmp
                : EmbeddedImageFormat == SvgEmbeddedImageFormat.Gif ? ImageFormat.Gif
                : EmbeddedImageFormat == SvgEmbeddedImageFormat.Tiff ? ImageFormat.Tiff : ImageFormat.Png;
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, format);
                return "data:image/" + EmbeddedImageFormat.ToString().ToLowerInvariant() + ";base64," + Convert.ToBase64String(stream.ToArray());
            }
        }

        private static string Escape(string value)
        {
            return SecurityElement.Escape(value ?? string.Empty);
        }
    }
}
