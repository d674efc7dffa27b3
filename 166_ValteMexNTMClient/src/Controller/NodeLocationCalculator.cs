/*
 * Works out where new placeholder nodes go next to existing ones. The constructor finds the
 * bounding box of the given points and widens its vertical span to at least GridHeight around its
 * midpoint. It then starts a cursor RightSpace to the right of the rightmost point, at the top of
 * that span. Each GetNextPlaceholderLocation call returns the cursor and moves it down one
 * RowHeight, or to the top of the next column once another row would pass the bottom.
 * RefreshPlaceholder puts the cursor back at its starting point, using the bounds from
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ValteMex.NTM.Client.Controller
{
    public class NodeLocationCalculator
    {
        /// <summary>
        /// Filled by CalculateBounds; the range from minY to maxY is the vertical band the cursor
        /// cycles through, and it can be wider than the points themselves.
        /// </summary>
        private float maxX;
        private float maxY;
        private float minY;
        private PointF currentPlaceholderLocation;

        /// <summary>
        /// Used in auto layout to moving nodes
        /// </summary>
        public float RowHeight { get; set; }

        /// <summary>
        /// Used in auto layout to moving nodes
        /// </summary>
        public float ColumnWidth { get; set; }

        /// <summary>
        /// Vertical length of grid that stores nodes
        /// </summary>
        public float GridHeight { get; set; }

        /// <summary>
        /// Additional column of width
        /// </summary>
        public float RightSpace { get; set; }

        private void SetDefaultParameters()
        {
            this.RowHeight = 80;
            this.ColumnWidth = 100;
            this.GridHeight = 400;
            this.RightSpace = 150;
        }

        /// <summary>
        /// Needs at least one point, since points[0] seeds all three bounds; an empty list throws.
        /// </summary>
        private void CalculateBounds(IList<PointF> points)
        {
            this.maxX = points[0].X;
            this.maxY = points[0].Y;
            this.minY = points[0].Y;
            foreach (var p in points)
            {
                if (p.X > this.maxX)
                {
                    this.maxX = p.X;
                }
                if (p.Y > this.maxY)
                {
                    this.maxY = p.Y;
                }
                if (p.Y < this.minY)
                {
                    this.minY = p.Y;
                }
            }

            // Example: if Y runs from 100 to 200, the span of 100 is under 400, so the band
            // becomes -50 to 350 around the middle value 150.
            if (Math.Abs(this.maxY - this.minY) < this.GridHeight)
            {
                var middleY = (this.maxY + this.minY) / 2.0f;
                this.maxY = middleY + this.GridHeight / 2.0f;
                this.minY = middleY - this.GridHeight / 2.0f;
            }
        }

        public NodeLocationCalculator(IList<PointF> points)
        {
            // Must run before CalculateBounds, which reads GridHeight; changing GridHeight after
            // construction does not change the bounds.
            this.SetDefaultParameters();

            this.CalculateBounds(points);
            this.currentPlaceholderLocation = new PointF(this.maxX + this.RightSpace, this.minY);
        }

        public PointF GetNextPlaceholderLocation()
        {
            var result = this.currentPlaceholderLocation;

            // With the defaults and a band of -50 to 350, calls return Y values -50, 30, 110, 190,
            // 270 and 350, then move 100 to the right and start again at -50.
            if (this.currentPlaceholderLocation.Y + this.RowHeight > this.maxY)
            {
                this.currentPlaceholderLocation.X += this.ColumnWidth;
                this.currentPlaceholderLocation.Y = this.minY;

                return result;
            }
            else
            {
                this.currentPlaceholderLocation.Y += this.RowHeight;

                return result;
            }
        }

        public void RefreshPlaceholder()
        {
            // Restarts RightSpace past maxX, using the bounds from construction.
            this.currentPlaceholderLocation = new PointF(this.maxX + this.RightSpace, this.minY);
        }
    }
}
