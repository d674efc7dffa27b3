namespace ValteMex.NTM.Client.Visio
{
    /// <summary>
    /// A point on the Visio page, in inches; Y grows upward.
    /// </summary>
    public class Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>The vector from other to this point.</summary>
        public Vector Substract(Point other)
        {
            return new Vector(X - other.X, Y - other.Y);
        }
    }

    /// <summary>
    /// A size or a displacement on the Visio page, in inches.
    /// </summary>
    public class Vector
    {
        public Vector(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public Vector Multiply(double factor)
        {
            return new Vector(X * factor, Y * factor);
        }
    }
}
