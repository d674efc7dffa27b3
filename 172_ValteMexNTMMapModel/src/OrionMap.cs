/*
 * Reads a map text file line by line and builds a MapData from it. GetDataFromOrionMap picks out
 * two comment lines, one for the background image and one for the display name. It collects the
 * brace block that follows a node: defaults line and the block that follows an edge: defaults
 * line, and passes them to ParseNodes and ParseEdge. Edge ends are then matched to the parsed
 * nodes, so the node block must come before the edge block. When either comment was found, a .jpg
 * next to the map file is loaded and stored as a Base64 background.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.MapModel
{
    public class OrionMap
    {
        /// <summary>
        /// Prefixes and keywords of the map text; IsStartFrom compares them with the start of each
        /// trimmed line.
        /// </summary>
        const string Comment = "comment: ";
        const string BackgroundImage = "\"BackgroundImageName=";
        const string DisplayName = "\"DisplayNameMap=";
        const string Source = "source";
        const string Target = "target";
        const string Defaults = "defaults";
        const string Edge = "edge";
        const string Node = "node";
        const string Text = "text";
        const string Visible = "tseVisible";
        const string Url = "url";
        const string NodeLabel = "nodeLabel";
        const string OffsetX = "offsetX";
        const string OffsetY = "offsetY";
        const string Width = "width";
        const string Height = "height";
        const string ToolTipText = "toolTipText";
        const string Separator = ":";
        const string FigureRight = "{";
        const string FigureLeft = "}";

        public MapData GetDataFromOrionMap(string path)
        {
            string displayName = null;
            string backgroundImage = null;
            var mapData = new MapData();
            // The reader is disposed once the loop ends, including when parsing throws.
            StreamReader sr = new StreamReader(path);
            // isNodesDefault and isEdgesDefault record that a defaults line was seen. The next
            // line starting with { turns them into isNodes or isEdges, and lines are then
            // collected until the matching closing brace.
            var isNodes = false;
            var isNodesDefault = false;
            var isEdges = false;
            var isEdgesDefault = false;
            string line;
            // Tracks nesting depth inside the collected block. The opening brace is consumed
            // before collection starts, so the block's own closing brace brings the count to -1.
            int countFIgureRight = 0;
            int countFIgureRightEdges = 0;
            var nodes = new StringBuilder();
            var edges = new StringBuilder();

            using (sr)
            while ((line = sr.ReadLine()) != null)
            {
                // Comment lines are tested before the block branches, so a background or
                // display-name comment inside a block is read as metadata and not collected.
                var isComment = IsStartFrom(line, Comment);
                if (isComment && IsStartFrom(line, Comment + BackgroundImage))
                {
                    // Takes the text between the first = and the last double quote; for comment:
                    // "DisplayNameMap=Core" that is Core. If no quote follows the =, the length is
                    // negative and Substring throws.
                    backgroundImage = line.Substring(line.IndexOf('=') + 1,
                            line.LastIndexOf("\"") - line.IndexOf('=') - 1);
                }
                else if (isComment && IsStartFrom(line, Comment + DisplayName))
                {
                    displayName = line.Substring(line.IndexOf('=') + 1,
                        line.LastIndexOf("\"") - line.IndexOf('=') - 1);
                }
                else if (isEdges)
                {
                    // A line starting with { is counted and still collected, because only a
                    // closing brace can end the block.
                    if (IsStartFrom(line, FigureRight))
                    {
                        countFIgureRightEdges++;
                    }

                    if (IsStartFrom(line, FigureLeft))
                    {
                        countFIgureRightEdges--;
                        // Example: one nested { raises the count to 1, its } brings it to 0 and is
                        // kept, and the next } gives -1. That ends the block, and the final brace
                        // is not appended.
                        if (countFIgureRightEdges == -1)
                        {
                            isEdgesDefault = false;
                            isEdges = false;
                            // Parsed edges carry placeholder nodes that hold only an Id. The loop
                            // replaces them with the matching objects in mapData.Nodes, or with
                            // null when no node has that Id.
                            mapData.Edges = ParseEdge(edges.ToString());
                            foreach (var edge in mapData.Edges)
                            {
                                edge.SourceNode = mapData.Nodes.Where(t => t.Id == edge.SourceNode.Id).FirstOrDefault();
                                edge.TargetNode = mapData.Nodes.Where(t => t.Id == edge.TargetNode.Id).FirstOrDefault();
                            }
                        }
                        else
                        {
                            edges.AppendLine(line);
                        }
                    }
                    else
                    {
                        edges.AppendLine(line);
                    }
                }
                else if (isNodes)
                {
                    if (IsStartFrom(line, FigureRight))
                    {
                        countFIgureRight++;
                    }

                    if (IsStartFrom(line, FigureLeft))
                    {
                        countFIgureRight--;
                        if (countFIgureRight == -1)
                        {
                            isNodesDefault = false;
                            isNodes = false;
                            // AddRange fills ById, so a node Id that is already present or repeats
                            // within the block makes the dictionary throw.
                            mapData.Nodes.AddRange(ParseNodes(nodes.ToString()));
                        }
                        else
                        {
                            nodes.AppendLine(line);
                        }
                    }
                    else
                    {
                        nodes.AppendLine(line);
                    }
                }
                else if (IsStartFrom(line, FigureRight))
                {
                    // This branch runs only while neither block is active. A { starts collection
                    // only if a defaults line came before it; otherwise it changes nothing.
                    isNodes = isNodesDefault;
                    isEdges = isEdgesDefault;
                }
                else if (IsStartFrom(line, $"{Node}: {Defaults}"))
                {
                    // Only marks the next { line as the start of the node block; the defaults line
                    // itself is not collected.
                    isNodesDefault = true;
                }
                else if (IsStartFrom(line, $"{Edge}: {Defaults}"))
                {
                    isEdgesDefault = true;
                }
            }

            // The extracted backgroundImage text only decides whether this step runs. The image
            // that is read is always the file named like the map, with its extension replaced by
            // jpg.
            if (!string.IsNullOrWhiteSpace(backgroundImage) || !string.IsNullOrWhiteSpace(displayName))
            {
                if (mapData.Backgrounds == null)
                {
                    mapData.Backgrounds = new List<Background>();
                }

                var converter = new ImageConverter();
                // Example: maps/net.map has map as its last dot-separated part, so the path
                // becomes maps/net.jpg. A path without any dot becomes just jpg. A missing file
                // makes the Bitmap constructor throw.
                using (var image = new Bitmap(path.Substring(0, path.Length - path.Split('.').Last().Length) + "jpg"))
                {
                    // ImageConverter turns the bitmap into its encoded bytes, which are stored as
                    // a Base64 string together with the display name.
                    mapData.Backgrounds.Add(new Background()
                    {
                        DisplayNameMap = displayName,
                        BackgroundImage = Convert.ToBase64String((byte[])converter.ConvertTo(image, typeof(byte[])))
                    });
                }
            }

            return mapData;
        }

        /// <summary>
        /// Each edge: line starts a new EdgeData with that Id, and the source: and target: lines
        /// after it attach a NodeData that holds only an Id. Other lines are ignored. The text is
        /// split on Environment.NewLine, which matches the AppendLine calls that built it, and
        /// blank lines are dropped.
        /// </summary>
        private EdgeDataList ParseEdge(string edges)
        {
            var edgeDataList = new EdgeDataList();
            var linesInEdge = edges.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in linesInEdge)
            {
                if (IsStartFrom(line, $"{Edge}{Separator}"))
                {
                    // The edge is added before its source and target lines are read, so both node
                    // references are still null when EdgeDataList.Add runs.
                    edgeDataList.Add(new EdgeData()
                    {
                        Id = NumberFromString(line, $"{Edge}{Separator}")
                    });
                }

                // Source and target lines always apply to the most recent edge: line.
                var edgeData = edgeDataList.Count == 0 ? null : edgeDataList.Last();

                if (IsStartFrom(line, $"{Source}{Separator}"))
                {
                    edgeData.SourceNode = new NodeData()
                    {
                        Id = NumberFromString(line, $"{Source}{Separator}")
                    };
                }

                if (IsStartFrom(line, $"{Target}{Separator}"))
                {
                    edgeData.TargetNode = new NodeData()
                    {
                        Id = NumberFromString(line, $"{Target}{Separator}")
                    };
                }
            }

            return edgeDataList;
        }

        /// <summary>
        /// Each node: line starts a new NodeData. Later x: and y: lines set one coordinate of the
        /// latest node's Style.Location and keep the other. A nodeLabel: line switches to label
        /// mode, which gathers lines until their braces balance, so x: and y: lines inside a label
        /// do not move the node. Lines before the first node: line are ignored.
        /// </summary>
        private NodeDataList ParseNodes(string nodes)
        {
            var text = new StringBuilder();
            var isText = false;
            int countFIgureRight = 0;
            var nodeDataList = new NodeDataList();
            var linesInNode = nodes.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in linesInNode)
            {
                // Example: for the lines {, x: 5 and } the count goes 1, 1, 0, so label mode ends
                // on the closing brace and x: 5 is not applied. A first line that starts with
                // neither brace leaves the count at 0 and ends label mode after that single line.
                if (isText)
                {
                    if (IsStartFrom(line, FigureRight))
                    {
                        countFIgureRight++;    
                    }
                    else if (IsStartFrom(line, FigureLeft))
                    {
                        countFIgureRight--;
                    }

                    text.AppendLine(line);
                    if (countFIgureRight == 0)
                    {
                        isText = false;
                    }
                }
                else if (IsStartFrom(line, $"{Node}{Separator}"))
                {
                    // A node Id that repeats in the block makes NodeDataList.Add throw, because
                    // ById already holds that key.
                    nodeDataList.Add(new NodeData()
                    {
                        Id = NumberFromString(line, $"{Node}{Separator}")
                    });
                }
                else if (IsStartFrom(line, $"{NodeLabel}{Separator}") && nodeDataList.Count != 0)
                {
                    isText = true;
                    text = new StringBuilder();
                    text.AppendLine(line);
                }
                else if (IsStartFrom(line, $"x{Separator}") && nodeDataList.Count != 0)
                {
                    // Example: x: 40 sets X to 40 and keeps the current Y, while x: 40.5 fails int
                    // parsing and sets X to 0.
                    nodeDataList.Last().Style.Location = new PointF()
                    {
                        X = NumberFromString(line, $"x{Separator}"),
                        Y = nodeDataList.Last().Style.Location.Y
                    };
                }
                else if (IsStartFrom(line, $"y{Separator}") && nodeDataList.Count != 0)
                {
                    nodeDataList.Last().Style.Location = new PointF()
                    {
                        X = nodeDataList.Last().Style.Location.X,
                        Y = NumberFromString(line, $"y{Separator}")
                    };
                }
            }

            return nodeDataList;
        }

        private int NumberFromString(string line, string textBeforeNum)
        {
            // Text that is not an integer yields 0 instead of throwing.
            int.TryParse(GetValueFromString(line, textBeforeNum), out var num);
            return num;
        }

        private string GetValueFromString(string line, string textBeforeNum)
        {
            // Trims the line, drops the prefix's length from the front and trims again; for the
            // line node: 12 it returns 12. The caller must first check that the trimmed line
            // starts with the prefix, or Substring can throw.
            return line.Trim().Substring(textBeforeNum.Length, line.Trim().Length - textBeforeNum.Length).Trim();
        }

        private bool IsStartFrom(string line, string value)
        {
            // Surrounding whitespace is ignored, but the comparison is ordinal, so case must
            // match: Node: does not match node:.
            return line.Trim().StartsWith(value, StringComparison.Ordinal);
        }
    }
}
