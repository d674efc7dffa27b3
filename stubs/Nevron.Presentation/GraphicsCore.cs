// Stands in for the Nevron graphics core (Nevron.GraphicsCore): points, sizes, rectangles, lengths and
// the stroke, fill, shadow and text styles that shapes carry.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Nevron.GraphicsCore
{
    public struct NPointF
    {
        public NPointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public NPointF(PointF point)
            : this(point.X, point.Y)
        {
        }

        public float X { get; set; }

        public float Y { get; set; }

        public PointF ToPointF()
        {
            return new PointF(X, Y);
        }
    }

    public struct NSizeF
    {
        public NSizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public NSizeF(SizeF size)
            : this(size.Width, size.Height)
        {
        }

        public float Width { get; set; }

        public float Height { get; set; }

        public SizeF ToSizeF()
        {
            return new SizeF(Width, Height);
        }
    }

    public struct NRectangleF
    {
        public static readonly NRectangleF Empty = new NRectangleF();

        public NRectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public NRectangleF(NPointF location, NSizeF size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public NRectangleF(RectangleF rect)
            : this(rect.X, rect.Y, rect.Width, rect.Height)
        {
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public NPointF Location
        {
            get { return new NPointF(X, Y); }
        }

        public NSizeF Size
        {
            get { return new NSizeF(Width, Height); }
        }

        public NPointF Center
        {
            get { return new NPointF(X + Width / 2, Y + Height / 2); }
        }

        public NRectangleF Union(NRectangleF other)
        {
            return new NRectangleF(RectangleF.Union(ToRectangleF(), other.ToRectangleF()));
        }

        public float Right
        {
            get { return X + Width; }
        }

        public float Bottom
        {
            get { return Y + Height; }
        }

        public NPointF LeftBottom
        {
            get { return new NPointF(X, Bottom); }
        }

        public bool Contains(NPointF point)
        {
            return point.X >= X && point.X <= Right && point.Y >= Y && point.Y <= Bottom;
        }

        public RectangleF ToRectangleF()
        {
            return new RectangleF(X, Y, Width, Height);
        }
    }

    /// <summary>A point whose coordinates are lengths.</summary>
    public struct NPointL
    {
        public NPointL(float x, float y)
        {
            X = new NLength(x);
            Y = new NLength(y);
        }

        public NLength X { get; set; }

        public NLength Y { get; set; }
    }

    public struct NSizeL
    {
        public NSizeL(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public struct NPoint
    {
        public NPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }

    public struct NLength
    {
        public NLength(float value)
        {
            Value = value;
        }

        public float Value { get; set; }

        public static implicit operator NLength(float value)
        {
            return new NLength(value);
        }
    }

    public struct NMargins
    {
        public static readonly NMargins Empty = new NMargins(0);

        public NMargins(float all)
            : this(all, all, all, all)
        {
        }

        public NMargins(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Right { get; set; }

        public float Top { get; set; }

        public float Bottom { get; set; }
    }

    public struct NContentAlignment
    {
        public NContentAlignment(ContentAlignment alignment)
        {
            Alignment = alignment;
        }

        public ContentAlignment Alignment { get; set; }
    }

    public enum NGraphicsUnit
    {
        Pixel,
        Inch
    }

    public enum LinePattern
    {
        Solid,
        Dash,
        BackwardStroke,
        CrossStroke
    }

    public enum DashMode
    {
        Flat,
        Round
    }

    public enum ShadowType
    {
        None,
        Solid,
        Hard
    }

    public enum GradientStyle
    {
        Horizontal,
        Vertical,
        Linear90
    }

    public enum HorzAlign
    {
        Center,
        Left,
        Right
    }

    public enum MapLayout
    {
        Stretched,
        Centered,
        Tiled,
        Tile,
        Fit,
        Box
    }

    public enum ArrowheadShape
    {
        None,
        OpenArrow
    }

    public enum BackplaneShape
    {
        Rectangle
    }

    public static class KnownArgbColorValue
    {
        public static readonly Color White = Color.White;
    }

    public abstract class NStyleBase : ICloneable
    {
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class NStrokeStyle : NStyleBase
    {
        public NStrokeStyle()
            : this(1, Color.Black)
        {
        }

        public NStrokeStyle(Color color)
            : this(1, color)
        {
        }

        public NStrokeStyle(float width, Color color)
            : this(width, color, LinePattern.Solid)
        {
        }

        public NStrokeStyle(float width, Color color, LinePattern pattern)
        {
            Width = new NLength(width);
            Color = color;
            Pattern = pattern;
            Factor = 1;
        }

        public NLength Width { get; set; }

        public Color Color { get; set; }

        public LinePattern Pattern { get; set; }

        public int Factor { get; set; }

        public int CustomPattern { get; set; }

        public DashCap DashCap { get; set; }

        public DashMode DashMode { get; set; }

        public LineCap EndCap { get; set; }

        public LineJoin LineJoin { get; set; }
    }

    public class NShadowStyle : NStyleBase
    {
        public NShadowStyle()
        {
        }

        public NShadowStyle(Color color)
        {
            Color = color;
        }

        public NShadowStyle(ShadowType type, Color color, NPointL offset)
        {
            Type = type;
            Color = color;
            Offset = offset;
        }

        public ShadowType Type { get; set; }

        public Color Color { get; set; }

        public NPointL Offset { get; set; }

        public NLength OffsetX { get; set; }

        public NLength OffsetY { get; set; }

        public float Scale { get; set; }
    }

    public abstract class NFillStyle : NStyleBase
    {
    }

    public class NColorFillStyle : NFillStyle
    {
        public NColorFillStyle(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class NTextureMappingStyle : NStyleBase
    {
        public MapLayout MapLayout { get; set; }
    }

    public class NImageFillStyle : NFillStyle
    {
        public NImageFillStyle()
            : this(null)
        {
        }

        public NImageFillStyle(Image image)
        {
            Bitmap = image as Bitmap ?? (image == null ? null : new Bitmap(image));
            TextureMappingStyle = new NTextureMappingStyle();
        }

        public Bitmap Bitmap { get; set; }

        public NTextureMappingStyle TextureMappingStyle { get; set; }
    }

    public class NGradientFillStyle : NFillStyle
    {
        public GradientStyle Style { get; set; }

        public Color BeginColor { get; set; }

        public Color EndColor { get; set; }
    }

    public class NFontStyle : NStyleBase
    {
        public NFontStyle()
            : this("Arial", 9)
        {
        }

        public NFontStyle(string name, float emSize)
        {
            Name = name;
            EmSize = emSize;
        }

        public string Name { get; set; }

        public float EmSize { get; set; }

        public FontStyle Style { get; set; }
    }

    public class NStringFormatStyle : NStyleBase
    {
        public HorzAlign HorzAlign { get; set; }
    }

    public class NStandardFrameStyle : NStyleBase
    {
        public Color InnerBorderColor { get; set; }
    }

    public class NBackplaneStyle : NStyleBase
    {
        public bool Visible { get; set; }

        public BackplaneShape Shape { get; set; }

        public NStandardFrameStyle StandardFrameStyle { get; set; }
    }

    public class NTextStyle : NStyleBase
    {
        public NTextStyle()
        {
            FontStyle = new NFontStyle();
            ShadowStyle = new NShadowStyle();
            StringFormatStyle = new NStringFormatStyle();
            BackplaneStyle = new NBackplaneStyle();
        }

        public NFontStyle FontStyle { get; set; }

        public NFillStyle FillStyle { get; set; }

        public NPointL Offset { get; set; }

        public NShadowStyle ShadowStyle { get; set; }

        public NStringFormatStyle StringFormatStyle { get; set; }

        public NBackplaneStyle BackplaneStyle { get; set; }
    }

    public class NArrowheadStyle : NStyleBase
    {
        public ArrowheadShape Shape { get; set; }
    }
}
