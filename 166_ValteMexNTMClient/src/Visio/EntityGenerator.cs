/*
 * Builds the shapes, pages, connector paths and glue records of a Visio XML drawing as in-memory
 * schema objects, formatting every numeric cell with the invariant culture. Every page and shape
 * gets its ID from one shared generator, so IDs follow the order of calls on a single instance.
 * Nodes must be created before connections are emitted: CreateNode writes each endpoint's shape ID
 * and connection-point index into the ConnectionPointHolder objects, and CreateConnections later
 * reads them back. Small helpers (CreateHolder, the two XForm builders, CreateImage,
 * CreateRectangle) supply the positioned, sized shells that the public builders fill with text,
 * geometry, images and protection cells.
 */
namespace ValteMex.NTM.Client.Visio
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using Nevron.Diagram;
    using Nevron.GraphicsCore;

    using ValteMex.NTM.Client.Properties;
    using ValteMex.NTM.MapModel.DataAbstractionLayer;

    using Font = System.Drawing.Font;

    // ReSharper disable once InconsistentNaming
    public class EntityGenerator
    {
        /// <summary>
        /// Character size written into the Size cell of text labels, legend entries, the legend
        /// title and the panel text. Interface and etherchannel labels instead take their size from
        /// the font passed in.
        /// </summary>
        private const double FontSizeInInches = 0.138;
     

        /// <summary>
        /// Each call to GetNext here supplies a page or shape ID, and the generator is created with
        /// 1ul. Every builder in this class draws from it, so the IDs depend on the order in which
        /// the builders are called on this instance.
        /// </summary>
        private readonly IdGenerator<ulong> shapeIdGenerator = IdGenerator.CreateForUlong(1ul);

        /// <summary>
        /// Cache behind ReadOnlyShapeProtection. It stays null until the property is first read.
        /// </summary>
        private Protection_Type readOnlyProtection;

        /// <summary>
        /// Returns a Protection section of lock cells that is appended to shapes in evaluation mode
        /// and to every part of the evaluation panel. It is built once and the same instance is
        /// returned afterwards, so many shapes hold a reference to one shared object.
        /// </summary>
        public Protection_Type ReadOnlyShapeProtection
        {
            get
            {
                // Lazy construction: the seventeen cells are allocated on the first read only, and
                // later reads return the cached object unchanged.
                if (this.readOnlyProtection == null)
                {
                        this.readOnlyProtection = new Protection_Type();
                        // Begin, end and select locks get "0" and the other fourteen lock cells
                        // get "1".
                        var lockAspectType = new LockAspect_Type { Value = "1" };
                        var lockBeginType = new LockBegin_Type { Value = "0" };
                        var lockCalcHW = new LockCalcWH_Type { Value = "1" };
                        var lockCropType = new LockCrop_Type { Value = "1" };
                        var lockCustPropType = new LockCustProp_Type { Value = "1" };
                        var lockDeleteType = new LockDelete_Type { Value = "1" };
                        var lockEndType = new LockEnd_Type { Value = "0" };
                        var lockFormatType = new LockFormat_Type { Value = "1" };
                        var lockGroupType = new LockGroup_Type { Value = "1" };
                        var lockHeightType = new LockHeight_Type { Value = "1" };
                        var lockMoveXType = new LockMoveX_Type { Value = "1" };
                        var lockMoveYType = new LockMoveY_Type { Value = "1" };
                        var lockRotateHeight = new LockRotate_Type { Value = "1" };
                        var lockSelectType = new LockSelect_Type { Value = "0" };
                        var lockTextEditType = new LockTextEdit_Type { Value = "1" };
                        var lockVtxEditType = new LockVtxEdit_Type { Value = "1" };
                        var lockWidthType = new LockWidth_Type { Value = "1" };

                        // Every lock cell derives from Cell_Type, so they fit in one array that
                        // becomes the section's Items.
                        this.readOnlyProtection.Items = new Cell_Type[]
                                                   {
                                                       lockAspectType,
                                                       lockBeginType,
                                                       lockCalcHW,
                                                       lockCropType,
                                                       lockCustPropType,
                                                       lockDeleteType,
                                                       lockEndType,
                                                       lockFormatType,
                                                       lockGroupType,
                                                       lockHeightType,
                                                       lockMoveXType,
                                                       lockMoveYType,
                                                       lockRotateHeight,
                                                       lockSelectType,
                                                       lockTextEditType,
                                                       lockVtxEditType,
                                                       lockWidthType
                                                   };
                }

                return this.readOnlyProtection;
            }
        }

        /// <summary>
        /// Returns a page whose only child is a PageSheet holding PageProps with the width and
        /// height from pageSize. The page takes the next shape ID, and pageName is written to
        /// NameU.
        /// </summary>
        public Page_Type CreatePage(Vector pageSize, string pageName)
        {
            // Items starts as an empty array so the Append calls below have a sequence to extend.
            Page_Type page = new Page_Type() { Items = new object[] { }, ID = this.shapeIdGenerator.GetNext(), IDSpecified = true, NameU = pageName };

            // Invariant formatting always writes a dot as the decimal separator, so a size of 11.5
            // is written as "11.5" whatever the machine locale.
            PageWidth_Type widthContainer = new PageWidth_Type() { Value = pageSize.X.ToString(CultureInfo.InvariantCulture) };
            PageHeight_Type heightContainer = new PageHeight_Type() { Value = pageSize.Y.ToString(CultureInfo.InvariantCulture) };

            PageProps_Type pageProps = new PageProps_Type()
                                           {
                                               Items = new Cell_Type[] { }.Append(widthContainer).Append(heightContainer).ToArray()
                                           };

            // The PageSheet is wrapped in its own object array and then appended to the page's
            // Items, making it the page's first and only child.
            PageSheet_Type pageSheetContainer = new PageSheet_Type() { Items = new object[] { }.Append(pageProps).ToArray() };
            page.Items = page.Items.Append(pageSheetContainer).ToArray();

            return page;
        }

        /// <summary>
        /// Builds a text shape whose XForm places its corner at textLocation with size
        /// textVectorSize. It then appends character, paragraph and text elements, plus the shared
        /// protection in evaluation mode. The document argument is not read.
        /// </summary>
        public Shape_Type CreateTextLabel(string text, Point textLocation, Vector textVectorSize, NDrawingDocument document, bool isEvalMode, LabelTextAlignment alignment)
        {
            string horzAlignValue;
            // Maps the alignment to a HorzAlign cell value: Rigth gives "2", Center gives "1", and
            // every other value gives "3".
            switch (alignment)
            {
                case LabelTextAlignment.Rigth:
                    horzAlignValue = "2";
                    break;
                case LabelTextAlignment.Center:
                    horzAlignValue = "1";
                    break;
                default:
                    horzAlignValue = "3";
                    break;
            }

            Text_Type textContainer = new Text_Type { Text = new[] { text } };
            // Row IX 0 is the single character-format row. Its size comes from FontSizeInInches
            // and not from any font.
            Char_Type characterProperties = new Char_Type() { IX = 0u, IXSpecified = true, Size = new Size_Type() { Value = FontSizeInInches.ToString(CultureInfo.InvariantCulture) } };
            Para_Type paragraphProperties = new Para_Type() { HorzAlign = new HorzAlign_Type() { Value = horzAlignValue } };
            // The holder already contains an XForm as its first item. The formatting and text are
            // appended after it.
            var holder = this.CreateHolder(textLocation, textVectorSize);
            holder.Items = holder.Items.Append(characterProperties).Append(paragraphProperties).Append(textContainer).ToArray();
            // In evaluation mode the shared protection instance is added as the holder's last
            // item.
            if (isEvalMode)
            {
                holder.Items = holder.Items.Append(this.ReadOnlyShapeProtection).ToArray();
            }

            return holder;
        }

        /// <summary>
        /// Builds a node as a holder spanning lb to rt, with a child image shape centred
        /// horizontally at the top of the node. It adds one connection row per connector end and a
        /// tooltip comment. It also writes the holder's ID and the assigned row index back into
        /// each ConnectionPointHolder, and CreateConnections later depends on those values.
        /// </summary>
        public Shape_Type CreateNode(
            Image image,
            SizeF imageSize,
            Point lb,
            Point rt,
            SizeF nodeSize,
            List<KeyValuePair<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>>> connectionsFromShape,
            List<KeyValuePair<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>>> connectionsToShape,
            string tooltipText,
            bool isEvalMode)
        {
            // The horizontal margin that centres the image. For a node 1.0 wide and an image 0.5
            // wide, offsetX is 0.25, so the image spans x 0.25 to 0.75.
            float offsetX = (nodeSize.Width - imageSize.Width) / 2f;

            // Image coordinates are relative to the node holder. The image's top edge sits at
            // nodeSize.Height: with height 0.8 and image height 0.5 it spans y 0.3 to 0.8.
            Point imageLb = new Point(offsetX, nodeSize.Height - imageSize.Height);
            Point imageRt = new Point(nodeSize.Width - offsetX, nodeSize.Height);

            // Protection is applied to the child image and to the holder separately, so both are
            // covered when isEvalMode is set.
            Shape_Type imageShape = this.CreateImage(imageLb, imageRt, image);
            if (isEvalMode)
            {
                imageShape.Items = imageShape.Items.Append(this.ReadOnlyShapeProtection).ToArray();
            }

            // A Shapes container holds the image as the node's only sub-shape.
            Shapes_Type imageShapeContainer = new Shapes_Type() { Shape = new Shape_Type[] { imageShape } };

            // The holder is created after the image, so it takes the next ID after the image's ID.
            Shape_Type holder = this.CreateHolder(lb, rt);
            // Items1 holds sub-shapes, separate from the cell sections in Items. It is set to an
            // empty array before the image container is appended.
            holder.Items1 = new Shapes_Type[] { };
            holder.Items1 = holder.Items1.Append(imageShapeContainer).ToArray();

            // One running counter numbers the rows for both loops. With two outgoing and one
            // incoming connector, the rows get IX 0, 1 and 2, and later become Connections.X1 to
            // X3.
            ulong index = 0;
            foreach (KeyValuePair<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>> pair in connectionsFromShape)
            {
                // Item1 is the start end of each connector. Recording this node's ID here is what
                // lets CreateConnections point a connector's BeginX at this shape.
                pair.Value.Item1.VisioId = holder.ID;
                Connection_Type fromConnection = new Connection_Type() { IX = index, IXSpecified = true };
                // Connection points arrive in page coordinates and are stored relative to the
                // node's lb corner. For example, point (3.2, 4.0) with lb (3.0, 3.5) becomes (0.2,
                // 0.5).
                X_Type fromX = new X_Type() { Value = (pair.Value.Item1.ConnectionPoint.X - lb.X).ToString(CultureInfo.InvariantCulture) };
                Y_Type fromY = new Y_Type() { Value = (pair.Value.Item1.ConnectionPoint.Y - lb.Y).ToString(CultureInfo.InvariantCulture) };
                fromConnection.Items = new Cell_Type[] { fromX, fromY };
                holder.Items = holder.Items.Append(fromConnection).ToArray();
                // This zero-based index is stored for CreateConnections, which adds 1 to it to
                // form the cell name.
                pair.Value.Item1.ConnectionPointIndex = index;
                index += 1;
            }

            // Incoming connectors use Item2, the end side of each tuple, and continue the
            // numbering after the outgoing rows.
            foreach (KeyValuePair<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>> pair in connectionsToShape)
            {
                pair.Value.Item2.VisioId = holder.ID;
                Connection_Type toConnection = new Connection_Type() { IX = index, IXSpecified = true };
                X_Type toX = new X_Type() { Value = (pair.Value.Item2.ConnectionPoint.X - lb.X).ToString(CultureInfo.InvariantCulture) };
                Y_Type toY = new Y_Type() { Value = (pair.Value.Item2.ConnectionPoint.Y - lb.Y).ToString(CultureInfo.InvariantCulture) };
                toConnection.Items = new Cell_Type[] { toX, toY };
                holder.Items = holder.Items.Append(toConnection).ToArray();
                pair.Value.Item2.ConnectionPointIndex = index;
                index += 1;
            }

            // The tooltip goes into the Comment cell of a Misc section appended after all
            // connection rows.
            var comment = new Comment_Type() { Value = tooltipText };
            Misc_Type misc = new Misc_Type { Items = new Cell_Type[] { comment } };
            holder.Items = holder.Items.Append(misc).ToArray();

            // The protection section is appended last, after the Misc section.
            if (isEvalMode)
            {
                holder.Items = holder.Items.Append(this.ReadOnlyShapeProtection).ToArray();
            }

            return holder;
        }

        /// <summary>
        /// Builds a connector shape along a polyline. Its geometry is expressed relative to the
        /// first point. It gets line colour and pattern, connector misc and layout cells, a
        /// tooltip, and a text label placed at the path midpoint. It returns null when no points
        /// are given.
        /// </summary>
        public Shape_Type CreatePath(
            NDrawingDocument document,
            Font font,
            Point[] points,
            string colorDefinition,
            string tooltipText,
            string labelText,
            bool isEvalMode,
            string linePattern,
            bool hasConnectorJumps)
        {
            // The geometry section is created before the empty check but is used only when there
            // are points.
            Geom_Type geometry = new Geom_Type() { Del = ISOBoolean.Item0 };

            // A null or empty array yields null instead of a shape, so callers must handle a null
            // result.
            if (points == null || points.Length == 0)
            {
                return null;
            }

            // The first and last points define the connector's begin and end cells, its pin and
            // its width and height. Intermediate points affect only the geometry rows and the
            // label position.
            Point first = points[0];
            Point last = points[points.Length - 1];
            double pathWidth = double.MinValue;
            double pathHeight = double.MinValue;

            foreach (Point point1 in points)
            {
                foreach (Point point2 in points)
                {
                    pathWidth = Math.Max(pathWidth, Math.Abs(point1.X - point2.X));
                    pathHeight = Math.Max(pathHeight, Math.Abs(point1.Y - point2.Y));
                }
            }

            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double minX = double.MaxValue;
            double minY = double.MaxValue;

            foreach (var point in points)
            {
                maxX = Math.Max(maxX, point.X);
                maxY = Math.Max(maxY, point.Y);

                minX = Math.Min(minX, point.X);
                minY = Math.Min(minY, point.Y);
            }

            // The 1D transform records begin and end in page coordinates. For points (1,1), (3,1),
            // (3,4) these are begin (1,1) and end (3,4).
            XForm1D_Type xForm1D = new XForm1D_Type
                                       {
                                           Items = new Cell_Type[]
                                                       {
                                                           new BeginX_Type { Value = first.X.ToString(CultureInfo.InvariantCulture) },
                                                           new BeginY_Type { Value = first.Y.ToString(CultureInfo.InvariantCulture) },
                                                           new EndX_Type { Value = last.X.ToString(CultureInfo.InvariantCulture) },
                                                           new EndY_Type { Value = last.Y.ToString(CultureInfo.InvariantCulture) }
                                                       }
                                       };

            // LocPin is half of the end-minus-begin delta, so it can be negative when the path
            // runs left or down. The same values are reused for the label of a two-point path.
            LocPinX_Type lineLocPinX = new LocPinX_Type { F = "Width*0.5", Value = ((last.X - first.X) / 2).ToString(CultureInfo.InvariantCulture) };
            LocPinY_Type lineLocPinY = new LocPinY_Type { F = "Height*0.5", Value = ((last.Y - first.Y) / 2).ToString(CultureInfo.InvariantCulture) };

            // Pin is the midpoint of begin and end, and Width and Height are the signed deltas.
            // For begin (1,1) and end (3,4), that gives pin (2, 2.5), width 2 and height 3.
            XForm_Type xForm = new XForm_Type
                                   {
                                       Items = new Cell_Type[]
                                                   {
                                                       new PinX_Type { Value = ((last.X + first.X) / 2).ToString(CultureInfo.InvariantCulture) },
                                                       new PinY_Type { Value = ((last.Y + first.Y) / 2).ToString(CultureInfo.InvariantCulture) },
                                                       new Width_Type { Value = (last.X - first.X).ToString(CultureInfo.InvariantCulture) },
                                                       new Height_Type { Value = (last.Y - first.Y).ToString(CultureInfo.InvariantCulture) },
                                                       lineLocPinX,
                                                       lineLocPinY,
                                                       new ResizeMode_Type { F = "Inh", Value = "0" }
                                                   }
                                   };

            // Every point is shifted by the first point, so the geometry starts at (0,0). For
            // example, (1,1), (3,1), (3,4) becomes (0,0), (2,0), (2,3).
            Point[] transformedPoints = new Point[points.Length];

            for (int i = 0; i < points.Length; i++)
            {
                transformedPoints[i] = new Point(points[i].X - first.X, points[i].Y - first.Y);
            }

            var startPoint = transformedPoints[0];
            var restPoints = transformedPoints.Skip(1).ToList();

            // The first geometry row is always a MoveTo at 0,0 with IX 1, matching the shifted
            // first point.
            MoveTo_Type moveTo = new MoveTo_Type { IX = 1, X = new X_Type { F = "Width*0", Value = "0" }, Y = new Y_Type { F = "Width*0", Value = "0" } };
            List<LineTo_Type> restPointsConnectors = new List<LineTo_Type>();
            // The index starts at 1 and is incremented before each use, so the LineTo rows get IX
            // 2, 3, and so on after the MoveTo.
            int index = 1;
            foreach (var point in restPoints)
            {
                index++;
                // Each component is 1 when the shifted point differs from the origin on that axis
                // and 0 otherwise. The result goes into the formula, so (2,0) becomes "Width*1"
                // and "Height*0".
                var scaleVector = this.GetScaleVector(startPoint, point);
                // A NaN coordinate is written as "0" in the value. The formula text is still built
                // from the scale vector.
                LineTo_Type lineTo = new LineTo_Type { IX = (ulong)index, X = new X_Type { F = "Width*" + scaleVector.X.ToString(CultureInfo.InvariantCulture), Value = !double.IsNaN(point.X) ? point.X.ToString(CultureInfo.InvariantCulture) : "0" }, Y = new Y_Type { F = "Height*" + scaleVector.Y.ToString(CultureInfo.InvariantCulture), Value = !double.IsNaN(point.Y) ? point.Y.ToString(CultureInfo.InvariantCulture) : "0" } };
                restPointsConnectors.Add(lineTo);
            }

            // NoFill precedes the MoveTo in the geometry items, so the closed or open path is
            // never filled.
            NoFill_Type noFill = new NoFill_Type { Value = "1" };
            Line_Type line = new Line_Type
                                 {
                                     Items = new Cell_Type[]
                                                 {
                                                     new LineColor_Type { Value = colorDefinition },
                                                     new LinePattern_Type { Value = linePattern }
                                                 }
                                 };

            // The geometry order is NoFill, MoveTo, then one LineTo per remaining point in input
            // order.
            var concatenatedPoints = new object[] { noFill, moveTo }.Concat(restPointsConnectors);

            geometry.Items = concatenatedPoints.ToArray();

            // A path with exactly two points counts as a direct connection, which changes the
            // routing cells in the returned Layout section.
            var connectorStyle = this.ApplyConnectorStyleToGeomerty(points.Length == 2, hasConnectorJumps);
            var misc = connectorStyle.Item1;
            var layout = connectorStyle.Item2;

            var comment = new Comment_Type { Value = tooltipText };
            // The tooltip Comment cell is appended after the six connector cells already in the
            // Misc section.
            misc.Items = misc.Items.Append(comment).ToArray();

            double labelPositionX;
            double labelPositionY;

            // Three or more points (two or more LineTo rows) place the label halfway along the
            // path length. With two or fewer points, the label sits at the LocPin, which is the
            // straight-line midpoint.
            if (restPointsConnectors.Count >= 2)
            {
                // Segment lengths are computed on the shifted points, so the label position is
                // local to the connector like the geometry.
                var lineLengths = this.GetLinesLength(transformedPoints);

                var pathLength = this.GetPathLength(lineLengths);
                // For shifted points (0,0), (2,0), (2,3), the segments are 2 and 3, the total is 5
                // and the midpoint distance is 2.5, so the label lands at (2, 0.5).
                var tranformedTextPoint = this.GetTextLocation(transformedPoints, pathLength);
                labelPositionX = tranformedTextPoint.X;
                labelPositionY = tranformedTextPoint.Y;
            }
            else
            {
                // These parse back the invariant strings just written for the LocPin cells. For a
                // single point both are 0.
                labelPositionX = double.Parse(lineLocPinX.Value, CultureInfo.InvariantCulture);
                labelPositionY = double.Parse(lineLocPinY.Value, CultureInfo.InvariantCulture);
            }

            // The label box is measured with the given font, padded by 20 on each axis, then
            // converted from the document's measurement unit to inches.
            var visibleLabelSize = TextRenderer.MeasureText(labelText, font);
            var labelSizeInches = this.ConvertToInches(document, new NSizeF(visibleLabelSize.Width + 20, visibleLabelSize.Height + 20));

            Text_Type linePlacedText = new Text_Type { Text = new[] { labelText } };
            // The text transform sets both the text pin and the local text pin to the label
            // position. Its width and height are the padded, converted measurement, and the angle
            // is 0.
            TextXForm_Type textXForm = new TextXForm_Type
                                           {
                                               Items = new Cell_Type[]
                                                           {
                                                               new TxtPinX_Type { Value = labelPositionX.ToString(CultureInfo.InvariantCulture) },
                                                               new TxtPinY_Type { Value = labelPositionY.ToString(CultureInfo.InvariantCulture) },
                                                               new TxtWidth_Type { Value = labelSizeInches.Width.ToString(CultureInfo.InvariantCulture) },
                                                               new TxtHeight_Type { Value = labelSizeInches.Height.ToString(CultureInfo.InvariantCulture) },
                                                               new TxtLocPinX_Type { Value = labelPositionX.ToString(CultureInfo.InvariantCulture), F = "TxtWidth*0.5" },
                                                               new TxtLocPinY_Type { Value = labelPositionY.ToString(CultureInfo.InvariantCulture), F = "TxtHeight*0.5" },
                                                               new TxtAngle_Type { Value = 0.ToString(CultureInfo.InvariantCulture) }
                                                           }
                                           };

            // Items are ordered XForm, XForm1D, Line, Misc, Layout, Geometry, Text, TextXForm,
            // with protection appended after them in evaluation mode. The connector's ID comes
            // from the shared generator at this point.
            Shape_Type connection = new Shape_Type
                                        {
                                            ID = this.shapeIdGenerator.GetNext(),
                                            IDSpecified = true,
                                            Type = "Shape",
                                            Items = new object[] { xForm, xForm1D, line, misc, layout, geometry, linePlacedText, textXForm }
                                        };

            if (isEvalMode)
            {
                connection.Items = connection.Items.Append(this.ReadOnlyShapeProtection).ToArray();
            }

            return connection;
        }

        /// <summary>
        /// Builds a centred text shape for an interface name. Its box is the measured text size in
        /// inches, positioned so that location is the box centre.
        /// </summary>
        public Shape_Type CreateInterfaceLabel(NDrawingDocument document, string interfaceName, Point location, bool isEvalMode, Font font)
        {
            var interfaceNameSize = TextRenderer.MeasureText(interfaceName, font);
            var convertedSize = this.ConvertToInches(
                document,
                new NSizeF(interfaceNameSize.Width, interfaceNameSize.Height));

            Vector interfaceNameSizeVector = new Vector(convertedSize.Width, convertedSize.Height);

            // Half the converted size is subtracted so the holder's corner lands below and left of
            // location. A 1.0 by 0.2 label at (5,5) gets its corner at (4.5, 4.9).
            Point interfaceNameLocation = new Point(location.X - (convertedSize.Width / 2), location.Y - (convertedSize.Height / 2));

            // SizeInPoints divided by 72 gives inches, so a 9-point font writes 0.125.
            Char_Type characterProperties = new Char_Type()
                                                {
                                                    IX = 0u,
                                                    IXSpecified = true,
                                                    Size = new Size_Type() { Value = (font.SizeInPoints / 72f).ToString(CultureInfo.InvariantCulture) }
                                                };
            // HorzAlign "1" is the same value CreateTextLabel uses for Center.
            Para_Type paragraphProperties = new Para_Type() { HorzAlign = new HorzAlign_Type() { Value = "1" } };

            Text_Type interfaceNameTextContainer = new Text_Type { Text = new[] { interfaceName } };
            Shape_Type interfaceShape = this.CreateHolder(interfaceNameLocation, interfaceNameSizeVector);
            interfaceShape.Items = interfaceShape.Items.Append(characterProperties).Append(paragraphProperties).Append(interfaceNameTextContainer).ToArray();

            if (isEvalMode)
            {
                interfaceShape.Items = interfaceShape.Items.Append(this.ReadOnlyShapeProtection).ToArray();
            }

            return interfaceShape;
        }

        /// <summary>
        /// Like CreateInterfaceLabel, but the holder is built by CreateEtherLabelHolder. That
        /// helper puts the pin at location and the local pin at the label's full width and height,
        /// then rotates by angle.
        /// </summary>
        public Shape_Type CreateEtherchannelLabel(NDrawingDocument document, string interfaceName, Point location, bool isEvalMode, Font font, float angle)
        {
            var interfaceNameSize = TextRenderer.MeasureText(interfaceName, font);
            var convertedSize = this.ConvertToInches(
                document,
                new NSizeF(interfaceNameSize.Width, interfaceNameSize.Height));

            Vector interfaceNameSizeVector = new Vector(convertedSize.Width, convertedSize.Height);

            Char_Type characterProperties = new Char_Type()
            {
                IX = 0u,
                IXSpecified = true,
                Size = new Size_Type() { Value = (font.SizeInPoints / 72f).ToString(CultureInfo.InvariantCulture) }
            };
            Para_Type paragraphProperties = new Para_Type() { HorzAlign = new HorzAlign_Type() { Value = "1" } };

            Text_Type interfaceNameTextContainer = new Text_Type { Text = new[] { interfaceName } };
            // Location is passed through unshifted. Because LocPin equals the size, location
            // coincides with the label's (Width, Height) local corner, and rotation by angle
            // happens around that point.
            Shape_Type interfaceShape = this.CreateEtherLabelHolder(location, interfaceNameSizeVector, angle);
            interfaceShape.Items = interfaceShape.Items.Append(characterProperties).Append(paragraphProperties).Append(interfaceNameTextContainer).ToArray();

            if (isEvalMode)
            {
                interfaceShape.Items = interfaceShape.Items.Append(this.ReadOnlyShapeProtection).ToArray();
            }

            return interfaceShape;
        }

        /// <summary>
        /// Linear interpolation between start and end, where percantage is a fraction and not a
        /// value out of 100. For start (0,0), end (4,2) and 0.25, the result is (1, 0.5). Values
        /// outside 0 to 1 extrapolate past the ends.
        /// </summary>
        public Point GetPointOnLineFromPercentage(Point start, Point end, float percantage)
        {
            var disX = (end.X - start.X) * percantage;
            var disY = (end.Y - start.Y) * percantage;

            return new Point(start.X + disX, start.Y + disY);
        }

        /// <summary>
        /// Euclidean distance in which any NaN coordinate counts as 0. For (0,0) to (3,4) the
        /// result is 5.
        /// </summary>
        private double GetLineLength(Point start, Point end)
        {
            var startX = GetValueOrDefault(start.X);
            var startY = GetValueOrDefault(start.Y);
            var endX = GetValueOrDefault(end.X);
            var endY = GetValueOrDefault(end.Y);

            return Math.Sqrt(Math.Pow(startX - endX, 2) + Math.Pow(startY - endY, 2));
        }

        /// <summary>
        /// Lazily yields one length per consecutive pair, so n points give n-1 values and a single
        /// point yields nothing.
        /// </summary>
        private IEnumerable<double> GetLinesLength(IEnumerable<Point> points)
        {
            Point prev = null;

            foreach (Point p in points)
            {
                if (prev != null)
                {
                    double result = this.GetLineLength(prev, p);
                    yield return result;
                }

                prev = p;
            }
        }

        /// <summary>
        /// Aggregate without a seed throws on an empty sequence. CreatePath calls this only when
        /// there are at least two segments.
        /// </summary>
        private double GetPathLength(IEnumerable<double> linesLengths)
        {
            return linesLengths.Aggregate((x, y) => x + y);
        }

        /// <summary>
        /// Walks the segments, accumulating length until it reaches half of pathLength. It then
        /// interpolates inside that segment and returns the point, or null if the threshold is
        /// never reached. The points are expected to be relative to the path's first point.
        /// </summary>
        private Point GetTextLocation(IEnumerable<Point> points, double pathLength)
        {
            Point resultLocation = null;
            Point prev = null;

            double startLength = 0;
            // The target distance is half the total. For a total of 5, the walk stops in the first
            // segment whose running sum is at least 2.5.
            double expectedLength = pathLength / 2;

            foreach (var curr in points)
            {
                if (prev != null)
                {
                    double currentLength = this.GetLineLength(prev, curr);
                    startLength += currentLength;

                    // The >= comparison means a midpoint falling exactly on a vertex is resolved
                    // in the segment that ends at that vertex, with percentInThisSegment equal to
                    // 100.
                    if (startLength >= expectedLength)
                    {
                        var lengthOfEndpointDistance = startLength - expectedLength;
                        // Fraction of this segment, out of 100, needed to reach the midpoint. For
                        // a segment of 3 with a running sum of 5 and a target of 2.5, the
                        // overshoot is 2.5 and the result is (3 - 2.5) * 100 / 3 ≈ 16.67.
                        double percentInThisSegment = ((currentLength - lengthOfEndpointDistance) * 100) / (currentLength);

                        double lowerMinX = Math.Abs(GetValueOrDefault(prev.X));
                        double lowerMinY = Math.Abs(GetValueOrDefault(prev.Y));
                        double upperMinX = Math.Abs(GetValueOrDefault(curr.X));
                        double upperMinY = Math.Abs(GetValueOrDefault(curr.Y));

                        // Each axis starts from the smaller absolute endpoint value and adds the
                        // segment's absolute extent times the percentage. For y from 0 to 3 at
                        // 16.67%, that is 0 + 3 * 0.1667 = 0.5.
                        double aproxMaxPointValue = (lowerMinX < upperMinX) ? lowerMinX : upperMinX;
                        aproxMaxPointValue = aproxMaxPointValue + ((Math.Abs(upperMinX - lowerMinX) * percentInThisSegment) / 100);

                        double aproxMinPointValue = (lowerMinY < upperMinY) ? lowerMinY : upperMinY;
                        aproxMinPointValue = aproxMinPointValue + ((Math.Abs(lowerMinY - upperMinY) * percentInThisSegment) / 100);

                        // Absolute values were used above, so the sign of the current vertex's
                        // coordinate is restored on each axis afterwards.
                        if (GetValueOrDefault(curr.X) < 0)
                        {
                            aproxMaxPointValue *= -1;
                        }

                        if (GetValueOrDefault(curr.Y) < 0)
                        {
                            aproxMinPointValue *= -1;
                        }

                        resultLocation = new Point(aproxMaxPointValue, aproxMinPointValue);

                        break;
                    }
                }

                prev = curr;
            }

            // Returns null when no segment reaches the target. CreatePath reads X and Y from this
            // result without a check.
            return resultLocation;
        }

        /// <summary>
        /// Maps NaN to 0.0 and passes every other value through unchanged, including infinities.
        /// </summary>
        private double GetValueOrDefault(double value)
        {
            return double.IsNaN(value) ? default(double) : value;
        }

        /// <summary>
        /// Converts from whatever unit the drawing document is set to into inches, using the
        /// document's own Nevron converter.
        /// </summary>
        private NSizeF ConvertToInches(NDrawingDocument drawingDocument, NSizeF size)
        {
            return drawingDocument.MeasurementUnitConverter.ConvertSize(drawingDocument.MeasurementUnit, NGraphicsUnit.Inch, size);
        }

        /// <summary>
        /// Builds a standalone ellipse shape centred at center and rotated by angle. Its outline is
        /// the 16-segment polygon from GetEllipseGeom, with the given line colour and an explicit
        /// Fill section.
        /// </summary>
        public Shape_Type CreateEllipse(Point center, SizeF size, float angle, string color)
        {
                Shape_Type ellipse = new Shape_Type { ID = this.shapeIdGenerator.GetNext(), IDSpecified = true, NameU = "Ellipse", Type = "Shape" };

                // The LocPin is half the size, so the pin is the ellipse centre and rotation by
                // angle happens about that centre.
                XForm_Type xform = new XForm_Type
                                       {
                                           Items = new Cell_Type[]
                                                       {
                                                           new PinX_Type { Value = center.X.ToString(CultureInfo.InvariantCulture) },
                                                           new PinY_Type { Value = center.Y.ToString(CultureInfo.InvariantCulture) },
                                                           new Width_Type { Value = size.Width.ToString(CultureInfo.InvariantCulture) },
                                                           new Height_Type { Value = size.Height.ToString(CultureInfo.InvariantCulture) },
                                                           new LocPinX_Type { F = "Width*0.5", Value = (size.Width / 2).ToString(CultureInfo.InvariantCulture) },
                                                           new LocPinY_Type { F = "Height*0.5", Value = (size.Height / 2).ToString(CultureInfo.InvariantCulture) },
                                                           new ResizeMode_Type { F = "Inh", Value = "0" },
                                                           new Angle_Type { Value = angle.ToString(CultureInfo.InvariantCulture) }
                                                       }
                                       };

                // Fill cells are written out in full, most with the "Inh" formula. FillPattern is
                // the only one without a formula.
                Fill_Type fill = new Fill_Type
                                     {
                                         Items = new Cell_Type[]
                                                     {
                                                         new FillForegnd_Type { F = "Inh", Value = "1" },
                                                         new FillBkgnd_Type { F = "Inh", Value = "0" },
                                                         new FillPattern_Type { Value = "0" },
                                                         new ShdwForegnd_Type { F = "Inh", Value = "0" },
                                                         new ShdwBkgnd_Type { F = "Inh", Value = "1" },
                                                         new ShdwPattern_Type { F = "Inh", Value = "0" },
                                                         new FillForegndTrans_Type { F = "Inh", Value = "0" },
                                                         new FillBkgndTrans_Type { F = "Inh", Value = "0" },
                                                         new ShdwForegndTrans_Type { F = "Inh", Value = "0" },
                                                         new ShdwBkgndTrans_Type { F = "Inh", Value = "0" },
                                                         new ShapeShdwType_Type { F = "Inh", Value = "0" },
                                                         new ShapeShdwOffsetX_Type { F = "Inh", Value = "0" },
                                                         new ShapeShdwOffsetY_Type { F = "Inh", Value = "0" },
                                                         new ShapeShdwObliqueAngle_Type { F = "Inh", Value = "0" },
                                                         new ShapeShdwScaleFactor_Type { F = "Inh", Value = "1" }
                                                     }
                                     };

                Line_Type line = new Line_Type
                                     {
                                         Items = new Cell_Type[]
                                                     {
                                                         new LineWeight_Type { Value = 0.016666668f.ToString(CultureInfo.InvariantCulture) },
                                                         new LineColor_Type { Value = color },
                                                         new LinePattern_Type { F = "Inh", Value = "1" }
                                                     }
                                     };

                // The geometry is sized from the same size passed to the XForm, so the polygon
                // exactly fills the shape box.
                Geom_Type geometry = GetEllipseGeom(size);

                // Items are XForm, Geometry, Line, Fill, with no protection even in evaluation
                // mode, because this method has no mode flag.
                ellipse.Items = new object[] { xform, geometry, line, fill };

                return ellipse;

        }

        /// <summary>
        /// Approximates an ellipse inscribed in a box of the given size as a closed polygon. It
        /// uses a MoveTo, fifteen LineTo rows from the computed points, and a final LineTo tied to
        /// the first row by formula.
        /// </summary>
        private static Geom_Type GetEllipseGeom(SizeF size)
        {
            List<PointF> points = new List<PointF>();

            // Ellipse
            float angle = -((float)Math.PI);
            // Semi-axes are half the width and height. Points are offset by these values so the
            // ellipse sits inside 0..Width and 0..Height instead of being centred on the origin.
            float longAxis = size.Width / 2;
            float shortAxis = size.Height / 2;

            // Sixteen steps of 2π/16 each, so the loop below computes 17 points and the last one
            // lands back on the first.
            int density = 16; // points in circle for geom
            float step = 2 * (float)Math.PI / density; // angle step between points

            // create points
            for (int i = 0; i < density + 1; i++)
            {
                // Starting at angle -π, the first point is (0, shortAxis), the middle of the left
                // edge. The angle then decreases by π/8 each time.
                points.Add(new PointF(longAxis + (longAxis * (float)Math.Cos(angle)), shortAxis + (shortAxis * (float)Math.Sin(angle))));
                angle -= step;
            }

            // create moveTo container
            PointF firstPoint = points[0];
            // The first point becomes the MoveTo with IX 1.
            List<object> geomPoints = new List<object>()
                                          {
                                              new MoveTo_Type
                                                  {
                                                      IX = 1,
                                                      IXSpecified = true,
                                                      X = new X_Type { Value = firstPoint.X.ToString(CultureInfo.InvariantCulture) },
                                                      Y = new Y_Type { Value = firstPoint.Y.ToString(CultureInfo.InvariantCulture) }
                                                  },
                                          };

            // fill rest of points
            for (int i = 1; i < points.Count - 1; i++)
            {
                // Points 1 to 15 become LineTo rows with IX 2 to 16. The 17th computed point,
                // which coincides with the first, is skipped.
                PointF polygonPoint = points[i];
                geomPoints.Add(new LineTo_Type
                                   {
                                       IX = (ulong)i + 1,
                                       IXSpecified = true,
                                       X = new X_Type { Value = polygonPoint.X.ToString(CultureInfo.InvariantCulture) },
                                       Y = new Y_Type { Value = polygonPoint.Y.ToString(CultureInfo.InvariantCulture) }
                                   });
            }

            // add point to close ellipse
            var lastPoint = points[0];

            // The closing row gets IX 17 (points.Count). Its formulas reference Geometry1.X1 and
            // Y1, so it follows the MoveTo if that point changes.
            geomPoints.Add(new LineTo_Type
                               {
                                   IX = (ulong)points.Count,
                                   IXSpecified = true,
                                   X = new X_Type { F = "Geometry1.X1", Value = lastPoint.X.ToString(CultureInfo.InvariantCulture) },
                                   Y = new Y_Type { F = "Geometry1.Y1", Value = lastPoint.Y.ToString(CultureInfo.InvariantCulture) }
                               });

            // Geometry section IX 0 is the only section in the returned shape.
            return new Geom_Type
                       {
                           IX = 0,
                           IXSpecified = true,
                           Items = geomPoints.ToArray(),
                       };
        }

        /// <summary>
        /// Builds a grouped legend: a border rectangle, one row per coloured entry and a title row,
        /// all placed near the right side of the page. It returns the group wrapped in a Shapes
        /// container ready to add to a page.
        /// </summary>
        public Shapes_Type AddLegend(NSizeF nodeSize, NSizeF imageSize, NSizeF pageSize)
        {
            // key is the legend entry description, value is the colour image shown next to it
            Dictionary<string, Image> legendData = new Dictionary<string, Image>
                                                       {
                                                           { Resources.LSGUICODE_AK0_28, this.DrawRectangle(Color.FromArgb(183,183,183)) },
                                                           { Resources.LSGUICODE_YP0_111, this.DrawRectangle(Color.FromArgb(255, 130, 19)) },
                                                           { Resources.LSGUICODE_AK0_56, this.DrawRectangle(Color.FromArgb(87,58,145)) },
                                                           { Resources.LSGUICODE_AK0_55, this.DrawRectangle(Color.FromArgb(241, 73, 231)) },
                                                           { Resources.LSGUICODE_AK0_54, this.DrawRectangle(Color.FromArgb(73,210,242)) },
                                                           { Resources.LSGUICODE_AK0_53, this.DrawRectangle(Color.FromArgb(102,204,102)) },
                                                           { Resources.LSGUICODE_AK0_52, this.DrawRectangle(Color.FromArgb(168, 112, 0)) }
                                                       };

            // Child shapes are collected here in order: border first, then the entries, then the
            // title.
            List<Shape_Type> legend = new List<Shape_Type>();

            // For example, a page 11 wide with a node 1.5 by 0.5 gives a legend start at (9.0,
            // 0.5).
            Point legendBeginLocation = new Point(
                pageSize.Width - nodeSize.Width - nodeSize.Height, // X => page witdh - node width - image padding
                nodeSize.Height); // Y => start from second row

            // variable to calculate box over legend
            float imagePadding = (nodeSize.Height - imageSize.Height) / 2f;
            // Seven colour entries plus the title give 8 rows. If two of the resource strings
            // above were equal, the dictionary initializer would throw on the duplicate key.
            int numberOfEntries = legendData.Count + 1; // title included
            // The box is one node wide and eight nodes high, padded on every side. With a node 1.5
            // by 0.5 and an image 0.3 high, the padding is 0.1 and the size is 1.7 by 4.2.
            NSizeF legendBoxOverSize = new NSizeF((nodeSize.Width + (imagePadding * 2)), (nodeSize.Height * numberOfEntries) + (imagePadding * 2));
            // The group's corners in page coordinates extend the legend start by the padding on
            // each side. Child positions below are relative to this group.
            Point legendBoxOverLb = new Point(legendBeginLocation.X - imagePadding, legendBeginLocation.Y - imagePadding);
            Point legendBoxOverTr = new Point(legendBeginLocation.X + nodeSize.Width + imagePadding, legendBeginLocation.Y + (nodeSize.Height * numberOfEntries) + imagePadding);

            // The border rectangle fills the whole group, from its local origin to its full size.
            Shape_Type legendBoxOver = this.CreateRectangle(legendBoxOverSize, new Point(0, 0), new Point(legendBoxOverSize.Width, legendBoxOverSize.Height));
            legend.Add(legendBoxOver);

            // The image corner starts at row 0. The row's opposite corner is one node high and one
            // node plus padding wide, so each entry holder spans exactly one row.
            Point imageBegin = new Point(imagePadding, 0); // for initial LB point image will be over header text, so for first node do not use padding for Y
            Point nodeBegin = new Point(nodeSize.Width + imagePadding, nodeSize.Height); // first row is header text so move one row downward

            foreach (var node in legendData)
            {
                legend.Add(
                    this.CreateLegendNode(
                        node.Value,
                        new SizeF(imageSize.Width, imageSize.Height),
                        node.Key,
                        imageBegin,
                        nodeBegin,
                        new SizeF(nodeSize.Width, nodeSize.Height)));

                // Both corners advance by one node height per entry, so after seven entries the
                // next row starts at 7 node heights.
                imageBegin = new Point(imageBegin.X, imageBegin.Y + nodeSize.Height);
                nodeBegin = new Point(nodeBegin.X, nodeBegin.Y + nodeSize.Height);
            }

            // The title takes the row after the last entry. Its left edge is shifted one more
            // padding to the right, so it starts at twice the padding.
            Shape_Type legendTitle = this.CreateHolder(new Point(imageBegin.X + imagePadding, imageBegin.Y), nodeBegin);

            Text_Type legendTitleTextContainer = new Text_Type { Text = new[] { Resources.LSGUICODE_AC0_22 } };
            Char_Type characterProperties = new Char_Type()
                                                {
                                                    IX = 0u,
                                                    IXSpecified = true,
                                                    Size = new Size_Type() { Value = FontSizeInInches.ToString(CultureInfo.InvariantCulture) }
                                                };
            // HorzAlign "0" is used for the title and for the entry texts, unlike the "1" used for
            // centred labels.
            Para_Type paragraphProperties = new Para_Type() { HorzAlign = new HorzAlign_Type() { Value = "0" } };

            legendTitle.Items = legendTitle.Items.Append(characterProperties).Append(paragraphProperties).Append(legendTitleTextContainer).ToArray();

            legend.Add(legendTitle);

            // The group container uses the page-coordinate corners computed above. Type "Group"
            // makes its Items1 children sub-shapes of one selectable group.
            Shape_Type groupContainer = this.CreateHolder(legendBoxOverLb, legendBoxOverTr);
            groupContainer.Type = "Group";
            Shapes_Type shapes = new Shapes_Type { Shape = legend.ToArray() };
            groupContainer.Items1 = new Shapes_Type[] { shapes };

            Shapes_Type shapesContainer = new Shapes_Type { Shape = new Shape_Type[] { groupContainer } };

            return shapesContainer;
        }

        /// <summary>
        /// Builds a grouped, protected panel containing a bordered text box with the given text
        /// near the page's lower-left corner. The pageSize argument is not read. Protection is
        /// appended regardless of any evaluation flag.
        /// </summary>
        public Shapes_Type AddEvalPanel(string text, NPointF textSize, NSizeF pageSize)
        {
            List<Shape_Type> panel = new List<Shape_Type>();

            // The panel's anchor point near the page origin. The offsets 0.19 and 0.1 below are
            // measured from it.
            Point letterBeginLocation = new Point(
                0.29000000000000004,
                0.29000000000000004);

            NSizeF letterBoxOverSize = new NSizeF(textSize.X, textSize.Y);
            // Lower-left and upper-right of the text area. With textSize (2, 0.5), they come out
            // as (0.1, 0.1) and (2.1, 0.6).
            Point letterBoxOverLb = new Point(letterBeginLocation.X - 0.19, letterBeginLocation.Y - 0.19);
            Point letterBoxOverTr = new Point(letterBeginLocation.X + textSize.X - 0.19, letterBeginLocation.Y + textSize.Y - 0.19);

            // The border is expanded by 0.1 on every side, so with the example above it spans (0,
            // 0) to (2.2, 0.7). Its geometry formulas follow the holder's width and height.
            Shape_Type letterBoxOver = this.CreateRectangle(letterBoxOverSize, new Point(letterBoxOverLb.X - 0.1, letterBoxOverLb.Y - 0.1), new Point(letterBoxOverTr.X + 0.1, letterBoxOverTr.Y + 0.1));
            
            var letterBoxOverItems = letterBoxOver.Items;
            Line_Type lineText = new Line_Type()
                                     {
                                         Items = new Cell_Type[]
                                                     {
                                                         new LineColor_Type { Value = "#585858" },
                                                         new LineWeight_Type { Value = "0.03" }
                                                     }
                                     };

            // The grey Line section is appended after the rectangle's XForm and Geometry.
            letterBoxOver.Items = letterBoxOverItems.Append(lineText).ToArray();
            panel.Add(letterBoxOver);

            // The title holder covers the unexpanded text area, inside the border.
            Shape_Type panelTitle = this.CreateHolder(new Point(letterBoxOverLb.X, letterBoxOverLb.Y), new Point(letterBoxOverTr.X, letterBoxOverTr.Y));

            Text_Type titleTextContainer = new Text_Type { Text = new[] { text } };
            Char_Type characterProperties = new Char_Type()
                                                {
                                                    IX = 0u,
                                                    IXSpecified = true,
                                                    Size = new Size_Type() { Value = FontSizeInInches.ToString(CultureInfo.InvariantCulture) },
                                                    Color = new Color_Type() { Value = "#585858"},
                                                    Style = new Style_Type() { Value = "17"}
                                                };
            Para_Type paragraphProperties = new Para_Type() { HorzAlign = new HorzAlign_Type() { Value = "0" } };

            panelTitle.Items = panelTitle.Items.Append(characterProperties).Append(paragraphProperties).Append(titleTextContainer).ToArray();

            panel.Add(panelTitle);

            // Protection
            panel.ForEach(s => s.Items = s.Items.Append(this.ReadOnlyShapeProtection).ToArray());

            // Dynamic Group
            Shape_Type groupContainer = this.CreateHolder(new Point(letterBeginLocation.X - 0.1, letterBeginLocation.Y - 0.1), new Point(letterBoxOverTr.X + 0.19 + 0.1, letterBoxOverTr.Y + 0.19 + 0.1));
            // The group spans (0.19, 0.19) to the text area's top-right plus 0.29. Both children
            // and the group itself get the shared protection.
            groupContainer.Type = "Group";
            Shapes_Type shapes = new Shapes_Type { Shape = panel.ToArray() };
            groupContainer.Items1 = new Shapes_Type[] { shapes };

            groupContainer.Items = groupContainer.Items.Append(this.ReadOnlyShapeProtection).ToArray();

            Shapes_Type shapesContainer = new Shapes_Type { Shape = new Shape_Type[] { groupContainer } };

            return shapesContainer;
        }

        /// <summary>
        /// Builds a shape from lb to rt with a closed four-sided geometry. Its vertex formulas are
        /// multiples of Width and Height, so the outline follows the holder's size. The size
        /// argument only seeds the cell values.
        /// </summary>
        private Shape_Type CreateRectangle(NSizeF size, Point lb, Point rt)
        {
            Shape_Type polygon = this.CreateHolder(lb, rt);

            // The rows go MoveTo at the local origin, then across the bottom, up the right, back
            // along the top, and a closing LineTo tied to Geometry1.X1 and Y1.
            Geom_Type geometry = new Geom_Type
                                     {
                                         IX = 0,
                                         IXSpecified = true,
                                         Items = new object[]
                                                     {
                                                         new MoveTo_Type
                                                             {
                                                                 IX = 1,
                                                                 IXSpecified = true,
                                                                 X = new X_Type { F = "Width*0", Value = "0" },
                                                                 Y = new Y_Type { F = "Height*0", Value = "0" }
                                                             },
                                                         new LineTo_Type
                                                             {
                                                                 IX = 2,
                                                                 IXSpecified = true,
                                                                 X = new X_Type { F = "Width*1", Value = size.Width.ToString(CultureInfo.InvariantCulture) },
                                                                 Y = new Y_Type { F = "Height*0", Value = "0" }
                                                             },
                                                         new LineTo_Type
                                                             {
                                                                 IX = 3,
                                                                 IXSpecified = true,
                                                                 X = new X_Type { F = "Width*1", Value = size.Width.ToString(CultureInfo.InvariantCulture) },
                                                                 Y = new Y_Type { F = "Height*1", Value = size.Height.ToString(CultureInfo.InvariantCulture) }
                                                             },
                                                         new LineTo_Type
                                                             {
                                                                 IX = 4,
                                                                 IXSpecified = true,
                                                                 X = new X_Type { F = "Width*0", Value = "0" },
                                                                 Y = new Y_Type { F = "Height*1", Value = size.Height.ToString(CultureInfo.InvariantCulture) }
                                                             },
                                                         new LineTo_Type
                                                             {
                                                                 IX = 5,
                                                                 IXSpecified = true,
                                                                 X = new X_Type { F = "Geometry1.X1", Value = "0" },
                                                                 Y = new Y_Type { F = "Geometry1.Y1", Value = "0" }
                                                             }
                                                     }
                                     };

            // The geometry is appended after the XForm that CreateHolder created.
            polygon.Items = polygon.Items.Append(geometry).ToArray();

            return polygon;
        }

        /// <summary>
        /// Returns a new 20×20 bitmap filled with the given colour. The graphics context and brush
        /// are disposed before returning, and the caller owns the bitmap.
        /// </summary>
        private Image DrawRectangle(Color color)
        {
            Bitmap bitmap = new Bitmap(20, 20, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics graphics = Graphics.FromImage(bitmap);
            SolidBrush brush = new SolidBrush(color);
            graphics.FillRectangle(brush, 0, 0, 20, 20);
            graphics.Dispose();
            brush.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Builds one legend row as a group holder from lb to rt. It contains a square image inset
        /// by the vertical margin and a text shape to its right that fills the rest of the row.
        /// </summary>
        private Shape_Type CreateLegendNode(Image image, SizeF imageSize, string text, Point lb, Point rt, SizeF nodeSize)
        {
            // The vertical margin, also reused as the horizontal inset. For a node 1.5 by 0.5 and
            // an image 0.3 by 0.3, offsetY is 0.1 and the image spans (0.1, 0.1) to (0.4, 0.4).
            float offsetY = (nodeSize.Height - imageSize.Height) / 2f;
            Point imageLb = new Point(offsetY, offsetY);
            Point imageRt = new Point(imageSize.Width + offsetY, imageSize.Height + offsetY);

            Shape_Type imageShape = this.CreateImage(imageLb, imageRt, image);
            // The text starts one margin past the image, at (0.5, 0.1) in the example, and ends at
            // the row's right edge, 0.1 below its top.
            Point textLb = new Point(imageSize.Width + (offsetY * 2), offsetY);
            Point textRt = new Point(nodeSize.Width, nodeSize.Height - offsetY);

            Shape_Type descriptionShape = this.CreateHolder(textLb, textRt);

            Text_Type descriptionTextContainer = new Text_Type { Text = new[] { text } };
            Char_Type characterProperties = new Char_Type()
            {
                IX = 0u,
                IXSpecified = true,
                Size = new Size_Type() { Value = FontSizeInInches.ToString(CultureInfo.InvariantCulture) }
            };
            Para_Type paragraphProperties = new Para_Type() { HorzAlign = new HorzAlign_Type() { Value = "0" } };
            descriptionShape.Items = descriptionShape.Items.Append(characterProperties).Append(paragraphProperties).Append(descriptionTextContainer).ToArray();

            Shapes_Type shapes = new Shapes_Type { Shape = new Shape_Type[] { imageShape, descriptionShape } };
            
            // The group holder is created after its two children, so its ID is higher than both of
            // theirs.
            Shape_Type groupContainer = this.CreateHolder(lb, rt);
            groupContainer.Items1 = new Shapes_Type[0];
            groupContainer.Items1 = groupContainer.Items1.Append(shapes).ToArray();

            return groupContainer;
        }

        /// <summary>
        /// Emits two glue records per connector: BeginX to the start node's connection row and EndX
        /// to the end node's row. The dictionary key is used as FromSheet, so keys must be the
        /// connector shapes' IDs, and CreateNode must already have filled VisioId and
        /// ConnectionPointIndex.
        /// </summary>
        public Connects_Type CreateConnections(Dictionary<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>> connections)
        {
            Connects_Type container = new Connects_Type();
            List<Connect_Type> connectionsList = new List<Connect_Type>();

            foreach (KeyValuePair<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>> connection in connections)
            {
                // The cell names are one-based while the stored indexes are zero-based, so index 0
                // becomes "Connections.X1".
                Connect_Type connectFrom = new Connect_Type { FromSheet = connection.Key, FromSheetSpecified = true, ToSheet = connection.Value.Item1.VisioId, ToSheetSpecified = true, FromCell = "BeginX", ToCell = string.Format("Connections.X{0}", connection.Value.Item1.ConnectionPointIndex + 1) };
                Connect_Type connectTo = new Connect_Type { FromSheet = connection.Key, FromSheetSpecified = true, ToSheet = connection.Value.Item2.VisioId, ToSheetSpecified = true, FromCell = "EndX", ToCell = string.Format("Connections.X{0}", connection.Value.Item2.ConnectionPointIndex + 1) };

                connectionsList.Add(connectFrom);
                connectionsList.Add(connectTo);
            }

            container.Connect = connectionsList.ToArray();

            return container;
        }

        /// <summary>
        /// Creates an ID-bearing shape whose only item is an XForm spanning lb to rt. For lb (1,2)
        /// and rt (3,3), the size is (2,1), the pin is (2, 2.5) and the local pin is (1, 0.5).
        /// </summary>
        private Shape_Type CreateHolder(Point lb, Point rt)
        {
            Shape_Type holder = new Shape_Type { ID = this.shapeIdGenerator.GetNext(), IDSpecified = true };
            // The size is rt minus lb, so an rt below or left of lb gives a negative width or
            // height.
            XForm_Type xform = this.CreateRectangleXForm(lb, rt.Substract(lb));
            holder.Items = new object[] { xform };

            return holder;
        }

        /// <summary>
        /// Same as the corner-to-corner overload, but takes a corner and a size directly and passes
        /// the angle through to the XForm.
        /// </summary>
        private Shape_Type CreateHolder(Point location, Vector size, float angle = 0)
        {
            Shape_Type holder = new Shape_Type { ID = this.shapeIdGenerator.GetNext(), IDSpecified = true };
            XForm_Type xform = this.CreateRectangleXForm(location, size, angle);
            holder.Items = new object[] { xform };

            return holder;
        }

        /// <summary>
        /// Uses the etherchannel XForm, whose pin is the given point instead of the box centre.
        /// </summary>
        private Shape_Type CreateEtherLabelHolder(Point location, Vector size, float angle = 0)
        {
            Shape_Type holder = new Shape_Type { ID = this.shapeIdGenerator.GetNext(), IDSpecified = true };
            XForm_Type xform = this.CreateEtherLabelXForm(location, size, angle);
            holder.Items = new object[] { xform };

            return holder;
        }

        /// <summary>
        /// Builds a Foreign shape spanning lb to rt that embeds the image as base64 PNG. The
        /// Foreign section's image width and height are tied to the shape's size by formula.
        /// </summary>
        public Shape_Type CreateImage(Point lb, Point rt, Image image)
        {
            Shape_Type holder = this.CreateHolder(lb, rt);
            holder.Type = "Foreign";
            Foreign_Type foreign = this.CreateImageForeign(rt.Substract(lb));
            ForeignData_Type foreignData = this.CreateImageForeignData(image);

            holder.Items = holder.Items.Append(foreign).Append(foreignData).ToArray();

            return holder;
        }

        /// <summary>
        /// Image offsets are 0, and the image width and height use Width*1 and Height*1, so the
        /// picture fills the shape.
        /// </summary>
        private Foreign_Type CreateImageForeign(Vector size)
        {
            Foreign_Type foreign = new Foreign_Type();
            ImgOffsetX_Type imgOffsetX = new ImgOffsetX_Type { F = "ImgWidth*0", Value = "0" };
            ImgOffsetY_Type imgOffsetY = new ImgOffsetY_Type { F = "ImgHeight*0", Value = "0" };
            ImgWidth_Type imgWidth = new ImgWidth_Type { F = "Width*1", Value = size.X.ToString(CultureInfo.InvariantCulture) };
            ImgHeight_Type imgHeight = new ImgHeight_Type { F = "Height*1", Value = size.Y.ToString(CultureInfo.InvariantCulture) };

            foreign.Items = new Cell_Type[] { imgOffsetX, imgOffsetY, imgWidth, imgHeight };

            return foreign;
        }

        /// <summary>
        /// Encodes the image as PNG into a memory stream and stores it as base64 in the ForeignData
        /// value.
        /// </summary>
        private ForeignData_Type CreateImageForeignData(Image image)
        {
            ForeignData_Type foreignData = new ForeignData_Type { ForeignType = "Bitmap", CompressionType = "PNG" };

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The source image is copied into a new Bitmap for saving. The copy is disposed,
                // and the caller's image is left alone.
                Bitmap imageBitmap = new Bitmap(image);
                imageBitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                imageBitmap.Dispose();

                foreignData.Value = Convert.ToBase64String(memoryStream.ToArray());
            }

            return foreignData;
        }

        /// <summary>
        /// The pin is start plus half the size, so start is the box's lower-left corner in the
        /// parent's coordinates. The local pin is the centre, so rotation by angle happens about
        /// the centre.
        /// </summary>
        private XForm_Type CreateRectangleXForm(Point start, Vector size, float angle = 0.0f)
        {
            XForm_Type xForm = new XForm_Type { };
            // For a size of (2,1), halfSize is (1, 0.5). It is added to start for the pin, and the
            // LocPin cells repeat it with Width*0.5 and Height*0.5 formulas.
            Vector halfSize = size.Multiply(0.5);

            PinX_Type pinX = new PinX_Type { Value = (start.X + halfSize.X).ToString(CultureInfo.InvariantCulture) };
            PinY_Type pinY = new PinY_Type { Value = (start.Y + halfSize.Y).ToString(CultureInfo.InvariantCulture) };
            Width_Type width = new Width_Type { Value = size.X.ToString(CultureInfo.InvariantCulture) };
            Height_Type height = new Height_Type { Value = size.Y.ToString(CultureInfo.InvariantCulture) };
            LocPinX_Type locPinX = new LocPinX_Type { F = "Width*0.5", Value = (size.X / 2).ToString(CultureInfo.InvariantCulture) };
            LocPinY_Type locPinY = new LocPinY_Type { F = "Height*0.5", Value = (size.Y / 2).ToString(CultureInfo.InvariantCulture) };
            ResizeMode_Type resizeMode = new ResizeMode_Type { F = "Inh", Value = "0" };
            Angle_Type angleContainer = new Angle_Type { Value = angle.ToString(CultureInfo.InvariantCulture) };

            xForm.Items = new Cell_Type[] { pinX, pinY, width, height, locPinX, locPinY, resizeMode, angleContainer };

            return xForm;
        }

        /// <summary>
        /// Unlike CreateRectangleXForm, the pin is start itself and the local pin is the full size,
        /// with no formulas.
        /// </summary>
        private XForm_Type CreateEtherLabelXForm(Point start, Vector size, float angle = 0.0f)
        {
            XForm_Type xForm = new XForm_Type();

            PinX_Type pinX = new PinX_Type { Value = start.X.ToString(CultureInfo.InvariantCulture) };
            PinY_Type pinY = new PinY_Type { Value = start.Y.ToString(CultureInfo.InvariantCulture) };
            Width_Type width = new Width_Type { Value = size.X.ToString(CultureInfo.InvariantCulture) };
            Height_Type height = new Height_Type { Value = size.Y.ToString(CultureInfo.InvariantCulture) };
            // The LocPin values have no formulas, so they keep the original size even if Width or
            // Height changes later.
            LocPinX_Type locPinX = new LocPinX_Type { Value = size.X.ToString(CultureInfo.InvariantCulture) };
            LocPinY_Type locPinY = new LocPinY_Type { Value = size.Y.ToString(CultureInfo.InvariantCulture) };
            ResizeMode_Type resizeMode = new ResizeMode_Type { F = "Inh", Value = "0" };
            Angle_Type angleContainer = new Angle_Type { Value = angle.ToString(CultureInfo.InvariantCulture) };

            xForm.Items = new Cell_Type[] { pinX, pinY, width, height, locPinX, locPinY, resizeMode, angleContainer };

            return xForm;
        }


        /// <summary>
        /// Method return vector for scale connector size
        /// </summary>
        /// <param name="start">Point what was before current point</param>
        /// <param name="end">Current point</param>
        /// <returns>Returns vector [X, Y] with values 0/1 for Width and Height</returns>
        private Vector GetScaleVector(Point start, Point end)
        {
            var disX = end.X - start.X;
            var disY = end.Y - start.Y;

            // Any nonzero difference counts as movement on that axis. In CreatePath, start is
            // always the shifted first point (0,0), so this tests whether the point's own
            // coordinate is nonzero.
            bool vectorX = !(Math.Abs(disX - 0) <= double.Epsilon);
            bool vectorY = !(Math.Abs(disY - 0) <= double.Epsilon);

            return new Vector(vectorX ? 1 : 0, vectorY ? 1 : 0);
        }

        /// <summary>
        /// Returns a fresh Misc section with six fixed cells and a Layout section whose routing
        /// cells depend on the two flags. CreatePath appends the tooltip to the Misc section before
        /// adding both to the connector.
        /// </summary>
        private Tuple<Misc_Type, Layout_Type> ApplyConnectorStyleToGeomerty(bool directConnection, bool hasConnectorJumps)
        {
            Misc_Type misc = new Misc_Type();
            NoAlignBox_Type noAlignBox = new NoAlignBox_Type { Value = "1" };
            DynFeedback_Type dynFeedback = new DynFeedback_Type { Value = "2" };
            GlueType_Type glueType = new GlueType_Type { Value = "2" };
            ObjType_Type objType = new ObjType_Type { Value = "2" };
            NoLiveDynamics_Type liveDynamics = new NoLiveDynamics_Type { Value = "1" };
            DropOnPageScale_Type dropOnPage = new DropOnPageScale_Type { Value = "1" };

            misc.Items = new Cell_Type[] { noAlignBox, dynFeedback, glueType, objType, liveDynamics, dropOnPage };

            Layout_Type layout = new Layout_Type();

            // For a two-point path, the route style is "2" and the route extension "1". Otherwise
            // both are "0". The jump cells switch separately on hasConnectorJumps.
            ShapeRouteStyle_Type shapeRouteStyle = new ShapeRouteStyle_Type { Value = directConnection ? "2" : "0" };
            ConFixedCode_Type conFixedCode = new ConFixedCode_Type { Value = "2" };
            ConLineRouteExt_Type conLineRouteExt = new ConLineRouteExt_Type { Value = directConnection ? "1" : "0" };
            ShapeSplittable_Type shapeSplittable = new ShapeSplittable_Type { Value = "1" };
            ConLineJumpCode_Type conLineJumpCode = new ConLineJumpCode_Type { Value = hasConnectorJumps ? "2" : "1" };
            ConLineJumpStyle_Type conLineJumpStyle = new ConLineJumpStyle_Type { Value = hasConnectorJumps ? "1" : "0" };

            layout.Items = new Cell_Type[] { shapeRouteStyle, conFixedCode, conLineRouteExt, shapeSplittable, conLineJumpCode, conLineJumpStyle };

            return new Tuple<Misc_Type, Layout_Type>(misc, layout);
        }
    }
}
