// Stands in for the Nevron diagram renderer: draws a drawing document plainly with GDI+ (background
// image or colour, connectors as straight lines, shapes as their images or outlined boxes, text).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Nevron.GraphicsCore;

namespace Nevron.Diagram
{
    public static class NDocumentPainter
    {
        /// <summary>Draws the document; the graphics transform maps document units to the target.</summary>
        public static void Paint(Graphics graphics, NDrawingDocument document)
        {
            var bounds = document.Bounds.ToRectangleF();
            var fill = document.BackgroundStyle == null ? null : document.BackgroundStyle.FillStyle;
            PaintFill(graphics, fill, bounds, Color.White);

            var shapes = document.ActiveLayer.Children().OfType<NShape>().Where(s => s.Visible).ToList();
            foreach (var path in shapes.OfType<NPathShape>())
            {
                var stroke = path.Style == null ? null : path.Style.StrokeStyle;
                using (var pen = new Pen(stroke == null ? Color.Gray : stroke.Color, stroke == null ? 1 : Math.Max(1, stroke.Width.Value)))
                {
                    if (stroke != null && stroke.Pattern == LinePattern.Dash)
                    {
                        pen.DashStyle = DashStyle.Dash;
                    }

                    graphics.DrawLine(pen, path.StartPoint.ToPointF(), path.EndPoint.ToPointF());
                }

                foreach (var label in path.Labels.Where(l => l.Visible && !string.IsNullOrEmpty(l.Text)))
                {
                    var center = new PointF((path.StartPoint.X + path.EndPoint.X) / 2, (path.StartPoint.Y + path.EndPoint.Y) / 2);
                    graphics.DrawString(label.Text, SystemFonts.DefaultFont, Brushes.Black, center);
                }
            }

            foreach (var shape in shapes.Where(s => !(s is NPathShape)))
            {
                var rect = shape.Bounds.ToRectangleF();
                var shapeFill = shape.Style == null ? null : shape.Style.FillStyle;
                if (shapeFill != null)
                {
                    PaintFill(graphics, shapeFill, rect, Color.Transparent);
                }
                else if (!(shape is NTextShape))
                {
                    graphics.DrawRectangle(Pens.DimGray, rect.X, rect.Y, rect.Width, rect.Height);
                }

                if (!string.IsNullOrEmpty(shape.Text))
                {
                    graphics.DrawString(shape.Text, SystemFonts.DefaultFont, Brushes.Black, rect);
                }
            }
        }

        private static void PaintFill(Graphics graphics, NFillStyle fill, RectangleF rect, Color fallback)
        {
            var image = fill as NImageFillStyle;
            var color = fill as NColorFillStyle;
            if (image != null && image.Bitmap != null)
            {
                graphics.DrawImage(image.Bitmap, rect);
            }
            else if (color != null || fallback != Color.Transparent)
            {
                using (var brush = new SolidBrush(color != null ? color.Color : fallback))
                {
                    graphics.FillRectangle(brush, rect);
                }
            }
        }
    }
}
