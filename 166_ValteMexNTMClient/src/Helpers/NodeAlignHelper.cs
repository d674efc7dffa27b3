/*
 * Lines up or evenly spaces a selection of rectangle shapes on a diagram. AlignSelectedNodes hands
 * off to one private routine per alignment, which reads a reference coordinate through GetLocation
 * and then moves each shape with MoveNodeToLocation. Every position is measured at a reference
 * point chosen by NodeLocationCalculatingMethod, either the center or one corner. GetLocation
 * reads that point from a shape, and CalculateNewLocation turns a wanted reference point back into
 * the top-left Location the shape stores. Alignments take their target from the first shape in the
 * list, while distributions span the current extremes of the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nevron.Diagram;
using Nevron.GraphicsCore;

namespace ValteMex.NTM.Client.Helpers
{
    public static class NodeAlignHelper
    {
        /// <summary>
        /// Returns the smallest X of the chosen reference point by sorting the shapes and taking
        /// the first one, so the list must not be empty or First throws.
        /// </summary>
        private static float GetMinX(List<NRectangleShape> nodes, NodeLocationCalculatingMethod method = NodeLocationCalculatingMethod.ByCenter)
        {
            return GetLocation(nodes.OrderBy(n => GetLocation(n, method).X).First(), method).X;
        }

        private static float GetMinY(List<NRectangleShape> nodes, NodeLocationCalculatingMethod method = NodeLocationCalculatingMethod.ByCenter)
        {
            return GetLocation(nodes.OrderBy(n => GetLocation(n, method).Y).First(), method).Y;
        }

        /// <summary>
        /// Mirrors the minimum helpers with a descending sort, giving the largest coordinate of the
        /// reference point.
        /// </summary>
        private static float GetMaxX(List<NRectangleShape> nodes, NodeLocationCalculatingMethod method = NodeLocationCalculatingMethod.ByCenter)
        {
            return GetLocation(nodes.OrderByDescending(n => GetLocation(n, method).X).First(), method).X;
        }

        private static float GetMaxY(List<NRectangleShape> nodes, NodeLocationCalculatingMethod method = NodeLocationCalculatingMethod.ByCenter)
        {
            return GetLocation(nodes.OrderByDescending(n => GetLocation(n, method).Y).First(), method).Y;
        }

        /// <summary>
        /// Selections of zero or one shape are left alone because there is nothing to align
        /// against. Alignment values not listed in the switch do nothing.
        /// </summary>
        public static void AlignSelectedNodes(NodeAlignment alignment, List<NRectangleShape> selectedNodes)
        {
            if (selectedNodes.Count <= 1)
                return;
            switch (alignment)
            {
                case NodeAlignment.Left:
                    AlignSelectdNodesLeft(selectedNodes);
                    break;
                case NodeAlignment.Right:
                    AlignSelectdNodesRight(selectedNodes);
                    break;
                case NodeAlignment.Top:
                    AlignSelectdNodesTop(selectedNodes);
                    break;
                case NodeAlignment.Bottom:
                    AlignSelectdNodesBottom(selectedNodes);
                    break;
                case NodeAlignment.Horizontal:
                    AlignSelectdNodesCenterHorizontal(selectedNodes);
                    break;
                case NodeAlignment.Vertical:
                    AlignSelectdNodesCenterVertical(selectedNodes);
                    break;
                case NodeAlignment.DistributeHorizontal:
                    DistributeSelectdNodesHorizontal(selectedNodes);
                    break;
                case NodeAlignment.DistributeVertical:
                    DistributeSelectdNodesVertical(selectedNodes);
                    break;
            }
        }

        /// <summary>
        /// Uses the first shape's left edge (Location.X) as the target while every shape keeps its
        /// own top Y, so only horizontal position changes. The first shape is moved onto its own
        /// position, which leaves it where it is.
        /// </summary>
        private static void AlignSelectdNodesLeft(List<NRectangleShape> selectedNodes)
        {
            var method = NodeLocationCalculatingMethod.ByTopLeftBorder;
            var firstX = GetLocation(selectedNodes[0], method).X;

            foreach (var node in selectedNodes)
            {
                MoveNodeToLocation(new NPointF
                    {
                        X = firstX,
                        Y = GetLocation(node, method).Y,
                    },
                    node, 
                    method);
            }
        }

        /// <summary>
        /// Matches right edges. With the first shape at X 100 and width 50 the target edge is 150,
        /// so a shape 30 wide gets Location.X 120.
        /// </summary>
        private static void AlignSelectdNodesRight(List<NRectangleShape> selectedNodes)
        {
            var method = NodeLocationCalculatingMethod.ByTopRightBorder;
            var firstX = GetLocation(selectedNodes[0], method).X;

            foreach (var node in selectedNodes)
            {
                MoveNodeToLocation(new NPointF
                {
                    X = firstX,
                    Y = GetLocation(node, NodeLocationCalculatingMethod.ByTopRightBorder).Y,
                },
                node,
                method);
            }
        }

        /// <summary>
        /// Sets every top edge to the first shape's Location.Y and keeps each shape's left X.
        /// </summary>
        private static void AlignSelectdNodesTop(List<NRectangleShape> selectedNodes)
        {
            var method = NodeLocationCalculatingMethod.ByTopLeftBorder;
            var firstY = GetLocation(selectedNodes[0], method).Y;

            foreach (var node in selectedNodes)
            {
                MoveNodeToLocation(new NPointF
                {
                    X = GetLocation(node, method).X,
                    Y = firstY,
                },
                node,
                method);
            }
        }

        /// <summary>
        /// Matches bottom edges, read as Location.Y plus Height, so Y grows downward here. Shapes
        /// of different heights therefore end up with different Location.Y values.
        /// </summary>
        private static void AlignSelectdNodesBottom(List<NRectangleShape> selectedNodes)
        {
            var method = NodeLocationCalculatingMethod.ByBottomLeftBorder;
            var firstY = GetLocation(selectedNodes[0], method).Y;

            foreach (var node in selectedNodes)
            {
                MoveNodeToLocation(new NPointF
                {
                    X = GetLocation(node, method).X,
                    Y = firstY,
                },
                node,
                method);
            }
        }

        /// <summary>
        /// Centers every shape on one horizontal line through the first shape's vertical center and
        /// keeps each shape's center X.
        /// </summary>
        private static void AlignSelectdNodesCenterHorizontal(List<NRectangleShape> selectedNodes)
        {
            var method = NodeLocationCalculatingMethod.ByCenter;
            var firstYBottom = GetLocation(selectedNodes[0], NodeLocationCalculatingMethod.ByBottomLeftBorder).Y;
            var firstYTop  = GetLocation(selectedNodes[0], NodeLocationCalculatingMethod.ByTopRightBorder).Y;
            
            // Takes the midpoint of the first shape's top and bottom edges. Location.Y 10 and
            // Height 20 give bottom 30 and top 10, so centerY is 30 + (10 - 30) / 2 = 20.
            var centerY = firstYBottom + (firstYTop - firstYBottom) / 2;
            foreach (var node in selectedNodes)
            {                
                MoveNodeToLocation(new NPointF
                {
                    X = GetLocation(node, method).X,
                    Y = centerY,
                },
                node,
                method);
            }
        }

        /// <summary>
        /// Centers every shape on one vertical line through the first shape's horizontal center and
        /// keeps each shape's center Y.
        /// </summary>
        private static void AlignSelectdNodesCenterVertical(List<NRectangleShape> selectedNodes)
        {
            var method = NodeLocationCalculatingMethod.ByCenter;
            var firstXLeft = GetLocation(selectedNodes[0], NodeLocationCalculatingMethod.ByBottomLeftBorder).X;
            var firstXRight = GetLocation(selectedNodes[0], NodeLocationCalculatingMethod.ByTopRightBorder).X;

            // Takes the midpoint of the first shape's left edge (bottom-left X) and right edge
            // (top-right X). For example, X 40 and width 60 give 40 + 60 / 2 = 70.
            var centerX = firstXLeft + (firstXRight - firstXLeft) / 2;
            foreach (var node in selectedNodes)
            {
                MoveNodeToLocation(new NPointF
                {
                    X = centerX,
                    Y = GetLocation(node, method).Y,
                },
                node,
                method);
            }
        }

        private static void DistributeSelectdNodesVertical(List<NRectangleShape> selectedNodes)
        {
            // With two shapes both are already the extremes, so distribution needs at least three.
            // This also ensures GetMinY and GetMaxY never see an empty list.
            if (selectedNodes.Count <= 2)
                return;

            var method = NodeLocationCalculatingMethod.ByCenter;
            var minY = GetMinY(selectedNodes);
            // Gap between consecutive centers. Centers at Y 0, 10 and 40 give a step of (40 - 0) /
            // 2 = 20, so the sorted shapes land at 0, 20 and 40 and the two outermost stay put.
            var step = (GetMaxY(selectedNodes) - minY) / (selectedNodes.Count - 1);

            var y = minY;
            // Shapes are placed in ascending center order so each keeps its rank. OrderBy is
            // stable, so shapes with equal centers keep their order from the list.
            var sortedNodes = SortByY(selectedNodes, method, true);
            foreach (var node in sortedNodes)
            {
                MoveNodeToLocation(new NPointF
                {
                    X = GetLocation(node, method).X, 
                    Y = y,
                }, 
                node, 
                method);
                // Advances the target for the next shape. The last one receives minY plus (Count -
                // 1) steps, which is the original maximum up to float rounding.
                y += step;
            }
        }

        /// <summary>
        /// Works like the vertical distribution but along X, keeping each shape's center Y.
        /// </summary>
        private static void DistributeSelectdNodesHorizontal(List<NRectangleShape> selectedNodes)
        {
            if (selectedNodes.Count <= 2)
                return;

            var method = NodeLocationCalculatingMethod.ByCenter;
            var minX = GetMinX(selectedNodes);
            var step = (GetMaxX(selectedNodes) - minX) / (selectedNodes.Count - 1);

            var x = minX;
            var sortedNodes = SortByX(selectedNodes, method, true);
            foreach (var node in sortedNodes)
            {
                MoveNodeToLocation(new NPointF
                {
                    X = x,
                    Y = GetLocation(node, method).Y,
                },
                node, method);
                // Advances the target X by one step for the next shape in ascending order.
                x += step;
            }
        }

        /// <summary>
        /// Only Location is written, so the shape's size is unchanged. The wanted reference point
        /// is first converted to a top-left corner.
        /// </summary>
        private static void MoveNodeToLocation(NPointF newLocation, NRectangleShape node, NodeLocationCalculatingMethod method)
        {
            node.Location = CalculateNewLocation(node, newLocation, method);
        }

        /// <summary>
        /// Reverses GetLocation. It subtracts Width, Height or both for the right and bottom
        /// references, and half of each for the center, so the returned point is the top-left
        /// corner that places the reference point at newLocation.
        /// </summary>
        private static NPointF CalculateNewLocation(NShape node, NPointF newLocation, NodeLocationCalculatingMethod method)
        {           
            switch (method)
            {
                case NodeLocationCalculatingMethod.ByCenter:
                    return new NPointF(newLocation.X - node.Width/2, newLocation.Y - node.Height / 2);
                case NodeLocationCalculatingMethod.ByTopLeftBorder:
                    return newLocation;
                case NodeLocationCalculatingMethod.ByTopRightBorder:
                    return new NPointF
                    {
                        X = newLocation.X - node.Width,
                        Y = newLocation.Y
                    };
                case NodeLocationCalculatingMethod.ByBottomLeftBorder:
                    return new NPointF
                    {
                        X = newLocation.X,
                        Y = newLocation.Y - node.Height
                    };
                case NodeLocationCalculatingMethod.ByBottomRightBorder:
                    return new NPointF
                    {
                        X = newLocation.X - node.Width,
                        Y = newLocation.Y - node.Height
                    };
                // Any other method value is rejected with an ArgumentException naming the
                // parameter.
                default:
                    throw new ArgumentException(string.Format("Method \"{0}\" not supported ", method), "method");
            }
        }

        /// <summary>
        /// Returns a new sorted list and leaves the caller's list order untouched. The descending
        /// branch is not used by the callers in this class.
        /// </summary>
        private static List<NRectangleShape> SortByX(List<NRectangleShape> listToSort, NodeLocationCalculatingMethod method, bool isAscending)
        {
            return isAscending ?
                listToSort.OrderBy(node => GetLocation(node, method).X).ToList() :
                listToSort.OrderByDescending(node => GetLocation(node, method).X).ToList();
        }

        private static List<NRectangleShape> SortByY(List<NRectangleShape> listToSort, NodeLocationCalculatingMethod method, bool isAscending)
        {
            return isAscending ?
                listToSort.OrderBy(node => GetLocation(node, method).Y).ToList() :
                listToSort.OrderByDescending(node => GetLocation(node, method).Y).ToList();
        }

        /// <summary>
        /// Builds the reference point from the shape's top-left Location and its Width and Height,
        /// except for the center, which is read from the shape's Center. The top-right and
        /// bottom-left points double as the right, left, top and bottom edges used by the alignment
        /// routines.
        /// </summary>
        private static NPointF GetLocation(NRectangleShape node, NodeLocationCalculatingMethod method)
        {
            switch (method)
            {
                case NodeLocationCalculatingMethod.ByCenter:
                    return node.Center;
                case NodeLocationCalculatingMethod.ByTopLeftBorder:
                    return node.Location;
                case NodeLocationCalculatingMethod.ByTopRightBorder:
                    return new NPointF
                    {
                        X = node.Location.X + node.Width,
                        Y = node.Location.Y
                    };
                case NodeLocationCalculatingMethod.ByBottomLeftBorder:
                    return new NPointF
                    {
                        X = node.Location.X,
                        Y = node.Location.Y + node.Height
                    };
                case NodeLocationCalculatingMethod.ByBottomRightBorder:
                    return new NPointF
                    {
                        X = node.Location.X + node.Width,
                        Y = node.Location.Y + node.Height
                    };
                default:
                    throw new ArgumentException(string.Format("Method \"{0}\" not supported ", method), "method");
            }
        }
    }
}
