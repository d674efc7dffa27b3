/*
 * Turns icon files kept in one shared per-machine folder into ready-to-draw images for diagram
 * nodes, and keeps that folder stocked. The static constructor fixes the folder path and builds
 * the default role-to-icon rules. SaveDefaultIcons and SaveFileResource write embedded icon bytes
 * into the folder, and CopyImageToProgramData imports a user image under a fresh GUID name,
 * padding raster images to a square. GetImage renders an SVG or scales a raster file to the
 * requested size, can stamp a neighbours badge in the top-right corner, and keeps the result in
 * one of three static caches keyed by file name and size. All state is static, so every caller in
 * the process shares the caches and the folder path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram.Shapes;
using ValteMex.Logging;
using ValteMex.NTM.Client.IconsLayout.Contracts;
using ValteMex.NTM.Client.IconsLayout.IconRules;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Common.Enums;
using Svg;

namespace ValteMex.NTM.Client.IconsLayout
{
    public class ImageHelper
    {
        #region Public Members
        /// <summary>
        /// Fraction of the icon's width and height used for the neighbours badge. At 0.4 a 48x48
        /// icon gets a 19.2x19.2 badge.
        /// </summary>
        internal const float NeighborsSymbolSize = 0.4f;

        /// <summary>
        /// Plain rendered icons keyed by (file name relative to the icon folder, requested size). A
        /// hit is returned as the same Image instance, so callers share it.
        /// </summary>
        private static readonly Dictionary<Tuple<string, SizeF>, Image> _imagesCache = new Dictionary<Tuple<string, SizeF>, Image>();
        /// <summary>
        /// Icons with the normal neighbours badge already drawn in, under the same key shape as the
        /// plain cache. A badged and a plain image of one file and size can therefore coexist.
        /// </summary>
        private static readonly Dictionary<Tuple<string, SizeF>, Image> _selectedImagesCache = new Dictionary<Tuple<string, SizeF>, Image>();
        /// <summary>
        /// Icons with the hovered neighbours badge drawn in, kept apart from the other two caches.
        /// </summary>
        private static readonly Dictionary<Tuple<string, SizeF>, Image> _selectedHoveredImagesCache = new Dictionary<Tuple<string, SizeF>, Image>();
        /// <summary>
        /// Natural pixel size per relative file name as read by GetImageSize. Only files that
        /// existed are stored, so a missing file is checked again on the next call.
        /// </summary>
        private static readonly Dictionary<string, SizeF> _imagesDefaultSizeCache = new Dictionary<string, SizeF>();
        /// <summary>
        /// Rendered badge images keyed by badge size. DrawHasNeighborsSymbol reads this, and
        /// rendering is skipped on a hit.
        /// </summary>
        private static readonly Dictionary<SizeF, Image> _neighbourSymbols = new Dictionary<SizeF, Image>();

        /// <summary>
        /// Default icon rules for node roles
        /// </summary>
        public static ReadOnlyCollection<IIconRule> DefaultRules { get; private set; }
        private static Log _log = new Log();

        /// <summary>
        /// Preset square sizes in pixels that callers can pass to GetImage. The size is part of
        /// each cache key, so every distinct size is rendered and cached separately.
        /// </summary>
        public static readonly SizeF XtraSmallIconSize = new SizeF(16f, 16f);
        public static readonly SizeF SmallIconSize = new SizeF(32f, 32f);
        public static readonly SizeF MediumIconSize = new SizeF(48f, 48f);
        public static readonly SizeF DefaultIconSize = new SizeF(48f, 48f);
        public static readonly SizeF LargeIconSize = new SizeF(96f, 96f);
        public static readonly SizeF XtraLargeIconSize = new SizeF(64f, 64f);

        /// <summary>
        /// Static field initializers, including the caches and _log, run before this body.
        /// _directoryPath is set before DefaultRules so every later path helper sees the folder.
        /// </summary>
        static ImageHelper()
        {
            var shapesFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The trailing backslash matters because GetImageSize, GetImage and
            // DrawHasNeighborsSymbol build paths by plain string concatenation with a bare file
            // name.
            _directoryPath = string.Format(@"{0}\ValteMex\Network Topology Mapper\Icons\", shapesFolder);
            // Exposed read-only so callers cannot add or remove default rules. The rule objects
            // themselves remain settable.
            DefaultRules = GetDefaultRules().AsReadOnly();
        }

        /// <summary>
        /// Each rule pairs a NodeRole name, compared as a string, with the SVG file name of its
        /// default icon. NodeRole.None maps to the generic unknown-node icon. These file names
        /// match the ones written by SaveDefaultIcons.
        /// </summary>
        private static List<IIconRule> GetDefaultRules()
        {
            return new List<IIconRule>
                {
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__EnergyWise_Device.svg",
                            Value = NodeRole.EnergyWiseDevice.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Firewall.svg",
                            Value = NodeRole.Firewall.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__HyperV_Guest.svg",
                            Value = NodeRole.HyperVGuest.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__HyperV_Host.svg",
                            Value = NodeRole.HyperVHost.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Generic_Nodes_ICMP.svg",
                            Value = NodeRole.ICMPNode.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__L2L3_Switch.svg",
                            Value = NodeRole.L2L3Switch.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Network_Segment.svg",
                            Value = NodeRole.NetworkSegment.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Printer.svg",
                            Value = NodeRole.Printer.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Router.svg",
                            Value = NodeRole.Router.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Router_Wireless_Access_Point.svg",
                            Value = NodeRole.RouterWirelessAP.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Generic_Nodes_SNMP.svg",
                            Value = NodeRole.SNMPNode.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Server.svg",
                            Value = NodeRole.Server.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Generic_Nodes_Unknown.svg",
                            Value = NodeRole.None.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Switch.svg",
                            Value = NodeRole.Switch.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__VMware_Datacenter.svg",
                            Value = NodeRole.VmWareDataCenter.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__VMware_Guest.svg",
                            Value = NodeRole.VmWareGuest.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__VMware_Host.svg",
                            Value = NodeRole.VmWareHost.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__VoIP_Phone.svg",
                            Value = NodeRole.VoIPPhone.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Generic_Nodes_WMI.svg",
                            Value = NodeRole.WMINode.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Wireless_Access_Point.svg",
                            Value = NodeRole.WirelessAP.ToString()
                        },
                    new NodeRoleIconRule
                        {
                            FileName = @"NTM__Wireless_Controller.svg",
                            Value = NodeRole.WirelessController.ToString()
                        },
                };
        }

        /// <summary>
        /// Points a rule back at its role's default icon and returns the resulting file name. A
        /// null rule returns an empty string. A rule whose Value matches no default keeps and
        /// returns its current FileName.
        /// </summary>
        public static string RestoreDefaultIconForRule(IIconRule iconRule)
        {
            if (iconRule == null)
            {
                return string.Empty;
            }

            // Rewrites every default icon file first, so a default icon the user overwrote or
            // deleted is back on disk before the rule is repointed.
            SaveDefaultIcons();
            // Match is by exact, case-sensitive string equality of Value. The first default with
            // the same role name wins.
            var defaultRule = DefaultRules.FirstOrDefault(x => x.Value == iconRule.Value);
            if (defaultRule != null)
            {
                iconRule.FileName = defaultRule.FileName;
                string imageNewPath = GetImageFullPath(defaultRule.FileName);

                // Reached only if the bulk save above failed for this file. The resource is then
                // looked up by its file name through the resource manager and written again.
                if (!File.Exists(imageNewPath))
                {
                    SaveFileResource((byte[])Resources.ResourceManager.GetObject(defaultRule.FileName, Resources.Culture), imageNewPath);
                }
            }

            return iconRule.FileName;
        }

        /// <summary>
        /// Returns the natural pixel size of an icon given its name relative to the icon folder,
        /// caching the answer per name. A missing file yields a zero size, which is not cached.
        /// </summary>
        public static SizeF GetImageSize(string filePath)
        {
            if (_imagesDefaultSizeCache.ContainsKey(filePath))
            {
                return _imagesDefaultSizeCache[filePath];
            }
            var fileFullPath = string.Format(@"{0}{1}", _directoryPath, filePath);
            if (File.Exists(fileFullPath))
            {
                // The loaded image only supplies its Size here. The integer Size is widened to
                // SizeF so it matches the cache's value type.
                var imgSize = Image.FromFile(fileFullPath).Size;
                var svgImgSize = new SizeF(imgSize.Width, imgSize.Height);
                _imagesDefaultSizeCache.Add(filePath, svgImgSize);
                return svgImgSize;
            }
            return new Size();
        }

        /// <summary>
        /// Returns the icon rendered at the given size, or null when the file is not in the icon
        /// folder. hovered matters only when hasHiddenNeighbours is true: no badge uses the plain
        /// cache, a badge uses the normal or the hovered badge cache.
        /// </summary>
        public static Image GetImage(string fileName, SizeF size,
            bool hasHiddenNeighbours = false, bool hovered = false)
        {
            Image image = null;
            var fileFullPath = string.Format(@"{0}{1}", _directoryPath, fileName);
            // The existence check runs on every call, even when a cached image exists. Deleting
            // the file makes later calls return null, although the cache entry stays.
            if (File.Exists(fileFullPath))
            {
                var key = new Tuple<string, SizeF>(fileName, size);
                if (!hasHiddenNeighbours)
                {
                    // An empty action leaves the rendered bitmap untouched, so plain icons share
                    // the same render-and-cache path as badged ones.
                    image = GetImage(fileName, size, key, image, fileFullPath, _imagesCache, img => { });
                }
                else if (!hovered)
                {
                    image = GetImage(fileName, size, key, image, fileFullPath, _selectedImagesCache, DrawHasNeighborsSymbol);
                }
                else
                {
                    image = GetImage(fileName, size, key, image, fileFullPath, _selectedHoveredImagesCache, DrawHasNeighborsSymbolHovered);
                }
            }
            return image;
        }

        /// <summary>
        /// On a cache miss this renders the file at the requested size, lets the decorator draw
        /// onto the bitmap, then caches the decorated result. Later hits therefore already carry
        /// the badge. The incoming image argument is only overwritten.
        /// </summary>
        private static Image GetImage(string fileName, SizeF size, Tuple<string, SizeF> key, Image image, string filePath, Dictionary<Tuple<string, SizeF>, Image> imagesCache, Action<Bitmap> drawHasNeighborsSymbol)
        {
            if (imagesCache.ContainsKey(key))
            {
                image = imagesCache[key];
            }
            else
            {
                // Decided by the ".svg" extension alone, not by the file's content.
                if (IsSvgFile(filePath))
                {
                    // Starts as an empty document so that, when Open throws, the Draw call below
                    // still has an object to work on.
                    SvgDocument svgDocument = new SvgDocument();
                    try
                    {
                        svgDocument = SvgDocument.Open(filePath);
                        // Setting Width and Height makes Draw produce a bitmap of exactly the
                        // requested size. For example, 48x48 yields a 48x48 bitmap whatever the
                        // SVG's own dimensions.
                        svgDocument.Width = size.Width;
                        svgDocument.Height = size.Height;
                    }
                    catch (Exception ex)
                    {
                        // A bad SVG both alerts the user and is logged. Execution then continues
                        // with the empty document rather than returning.
                        MessageBox.Show(@"Unable to open SVG file. SVG file format is wrong");
                        _log.ErrorFormat("Error has occured While Changing Icon. Exception Message: {0} ; Exception details: {1}", ex.Message, ex.StackTrace);
                    }

                    try
                    {
                        image = svgDocument.Draw();
                    }
                    catch
                    {
                        // If drawing fails, a blank bitmap of the requested size (fractions
                        // truncated) is used instead, and that blank image is badged and cached
                        // like a real one.
                        image = new Bitmap((int)size.Width, (int)size.Height);
                    }
                    drawHasNeighborsSymbol((Bitmap)image);
                    imagesCache.Add(new Tuple<string, SizeF>(fileName, size), image);
                }
                else
                {
                    // Raster files are scaled to the requested size, with fractions truncated. For
                    // example, 47.9 becomes 47.
                    image = new Bitmap(Image.FromFile(filePath), new Size((int)size.Width, (int)size.Height));
                    drawHasNeighborsSymbol((Bitmap)image);
                    imagesCache.Add(new Tuple<string, SizeF>(fileName, size), image);
                }
            }
            return image;
        }

        /// <summary>
        /// Stamps a badge scaled to 40% of the image's size into the image's top-right corner. The
        /// badge file is taken from the icon folder and is first written from resourceBytes if it
        /// is missing. If the file still cannot be found, nothing is drawn.
        /// </summary>
        private static void DrawHasNeighborsSymbol(Bitmap image, string fileName, byte[] resourceBytes)
        {
            var imageGraphics = Graphics.FromImage(image);
            // Example: for a 48x48 image the badge is 19.2x19.2, which is also the lookup key in
            // _neighbourSymbols.
            var neighborImageSize = new SizeF(image.Width*NeighborsSymbolSize, image.Height*NeighborsSymbolSize);

            Image neighborsSvg = null;
            if (_neighbourSymbols.ContainsKey(neighborImageSize))
            {
                neighborsSvg = _neighbourSymbols[neighborImageSize];
            }
            else
            {
                var neighborsSvgFilepath = string.Format(@"{0}{1}", _directoryPath, fileName);
                if (!File.Exists(neighborsSvgFilepath))
                {
                    SaveFileResource(resourceBytes, neighborsSvgFilepath);
                }

                if (File.Exists(neighborsSvgFilepath))
                {
                    var neighborIconDocument = SvgDocument.Open(neighborsSvgFilepath);
                    neighborIconDocument.Width = neighborImageSize.Width;
                    neighborIconDocument.Height = neighborImageSize.Height;
                    neighborsSvg = neighborIconDocument.Draw();
                }
            }

            if (neighborsSvg != null)
            {
                // x = 60% of the width and y = 0. Together with a 40% badge this puts the badge's
                // right edge exactly at the image's right edge. For a 48x48 image it is drawn from
                // x 28.8 to 48.
                imageGraphics.DrawImage(neighborsSvg,
                    new PointF(image.Width*0.6f, 0));
            }
        }

        /// <summary>
        /// Adapts the general badge drawer to the Action&lt;Bitmap&gt; shape that GetImage expects,
        /// using the normal badge file and its embedded bytes.
        /// </summary>
        private static void DrawHasNeighborsSymbol(Bitmap image)
        {
            DrawHasNeighborsSymbol(image, @"NTM_maps_Add_Neighbors.svg", Resources.NTM_maps_Add_Neighbors);
        }

        /// <summary>
        /// Same as the normal badge wrapper, but uses the hovered badge file and its embedded
        /// bytes, so hover states render a different badge.
        /// </summary>
        private static void DrawHasNeighborsSymbolHovered(Bitmap image)
        {
            DrawHasNeighborsSymbol(image, @"NTM_maps_Add_Neighbors_hovered.svg", Resources.NTM_maps_Add_Neighbors_hovered);
        }

        /// <summary>
        /// Case-insensitive, so ".SVG" also counts. Null, empty or whitespace paths return false.
        /// </summary>
        private static bool IsSvgFile(string filepath)
        {
            return !string.IsNullOrWhiteSpace(filepath)
                && filepath.EndsWith(".svg", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes every built-in role icon from the embedded resources into the icon folder.
        /// File.Create overwrites existing files, so each call restores the defaults even if a user
        /// replaced one.
        /// </summary>
        public static void SaveDefaultIcons()
        {
            var resourcesList = new List<Tuple<byte[], string>>
            {
                new Tuple<byte[], string>(Resources.NTM__EnergyWise_Device, "NTM__EnergyWise_Device.svg"),
                new Tuple<byte[], string>(Resources.NTM__Firewall, "NTM__Firewall.svg"),
                new Tuple<byte[], string>(Resources.NTM__HyperV_Guest, "NTM__HyperV_Guest.svg"),
                new Tuple<byte[], string>(Resources.NTM__HyperV_Host, "NTM__HyperV_Host.svg"),
                new Tuple<byte[], string>(Resources.NTM__Generic_Nodes_ICMP, "NTM__Generic_Nodes_ICMP.svg"),
                new Tuple<byte[], string>(Resources.NTM__L2L3_Switch, "NTM__L2L3_Switch.svg"),
                new Tuple<byte[], string>(Resources.NTM__Network_Segment, "NTM__Network_Segment.svg"),
                new Tuple<byte[], string>(Resources.NTM__Printer, "NTM__Printer.svg"),
                new Tuple<byte[], string>(Resources.NTM__Router, "NTM__Router.svg"),
                new Tuple<byte[], string>(Resources.NTM__Router_Wireless_Access_Point, "NTM__Router_Wireless_Access_Point.svg"),
                new Tuple<byte[], string>(Resources.NTM__Generic_Nodes_SNMP, "NTM__Generic_Nodes_SNMP.svg"),
                new Tuple<byte[], string>(Resources.NTM__Server, "NTM__Server.svg"),
                new Tuple<byte[], string>(Resources.NTM__Generic_Nodes_Unknown, "NTM__Generic_Nodes_Unknown.svg"),
                new Tuple<byte[], string>(Resources.NTM__Switch, "NTM__Switch.svg"),
                new Tuple<byte[], string>(Resources.NTM__VMware_Datacenter, "NTM__VMware_Datacenter.svg"),
                new Tuple<byte[], string>(Resources.NTM__VMware_Guest, "NTM__VMware_Guest.svg"),
                new Tuple<byte[], string>(Resources.NTM__VMware_Host, "NTM__VMware_Host.svg"),
                new Tuple<byte[], string>(Resources.NTM__VoIP_Phone, "NTM__VoIP_Phone.svg"),
                new Tuple<byte[], string>(Resources.NTM__Generic_Nodes_WMI, "NTM__Generic_Nodes_WMI.svg"),
                new Tuple<byte[], string>(Resources.NTM__Wireless_Access_Point, "NTM__Wireless_Access_Point.svg"),
                new Tuple<byte[], string>(Resources.NTM__Wireless_Controller, "NTM__Wireless_Controller.svg"),
            };
            foreach (var resource in resourcesList)
            {
                SaveFileResource(resource.Item1, resource.Item2);
            }
        }

        /// <summary>
        /// Writes bytes to the icon folder under the bare file name of sourceFileName, so a full
        /// path and a plain name end up at the same file. Any failure is logged and swallowed. Null
        /// bytes throw at bytes.Length and are handled the same way.
        /// </summary>
        private static void SaveFileResource(byte[] bytes, string sourceFileName)
        {
            try
            {
                // Creates the folder on first use, so callers need not prepare it.
                if (!Directory.Exists(_directoryPath))
                    Directory.CreateDirectory(_directoryPath);
                var fileName = Path.GetFileName(sourceFileName);

                using (var stream = File.Create(Path.Combine(_directoryPath, fileName)))
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("File {0} can not be saved", sourceFileName, ex);
            }
        }

        /// <summary>
        /// Copy image from upload location to programData and make image square if Image is Jpg/Png.
        /// </summary>
        /// <param name="sourceFilePath">source for copy</param>
        /// <returns>new image path</returns>
        public static string CopyImageToProgramData(string sourceFilePath)
        {
            // Every failure path, including a missing source and any exception, returns an empty
            // string. Callers must treat empty as "not imported".
            try
            {
                string newImageFilePath;
                if (!File.Exists(sourceFilePath)) return string.Empty;

                // Make sure the directory exists.
                if (!Directory.Exists(_directoryPath))
                    Directory.CreateDirectory(_directoryPath);

                // Kept so the raster/SVG decision below uses the source's extension. The copy also
                // keeps that extension.
                var fileExtention = Path.GetExtension(sourceFilePath);

                // Get new image file path.
                //This will prevent duplicated file names.
                var fileName = string.Format("{0}{1}", Guid.NewGuid(), Path.GetExtension(sourceFilePath));
                newImageFilePath = Path.Combine(_directoryPath, fileName);

                //If source file path and new file path is same then don't copy the file
                if (Path.GetFullPath(sourceFilePath) == Path.GetFullPath(newImageFilePath)) return string.Empty;

                //If file exist on program data then delete it.
                if (File.Exists(newImageFilePath)) File.Delete(newImageFilePath);

                //Copy the file.
                File.Copy(sourceFilePath, newImageFilePath);

                // check file type for nonSvg images.
                if (!string.IsNullOrEmpty(fileExtention) && fileExtention.ToLower() != ".svg")
                {
                    // Files with a non-empty extension other than .svg are assumed to be loadable
                    // as raster images. A load failure is caught below and returns empty.
                    Image image = Image.FromFile(newImageFilePath);

                    //Make picture square
                    if (image.Size.Height != image.Size.Width)
                    {
                        //Create square image
                        Image squareImage = GetSquareImage(image);

                        //Dispose image file so that it can be deleted.
                        image.Dispose();

                        //Delete image file then save new squared image
                        File.Delete(newImageFilePath);
                        // The padded image replaces the copy at the same path and under the same
                        // name.
                        squareImage.Save(newImageFilePath);

                        return newImageFilePath;
                    }
                    image.Dispose();
                }

                return newImageFilePath;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Discards any directory part and keeps only the file name inside the icon folder. For
        /// example, a path ending in a.svg maps to the icon folder's a.svg.
        /// </summary>
        public static string GetImageFullPath(string filePath)
        {
            var filename = Path.GetFileName(filePath);
            return Path.Combine(_directoryPath, filename);
        }

        /// <summary>
        /// Returns a new square bitmap whose side is the larger dimension, with the original drawn
        /// unscaled and centred. The caller owns the result. The original is left untouched.
        /// </summary>
        public static Image GetSquareImage(Image originalImage)
        {
            // Example: 100x60 gives side 100. The image is drawn at x 0, y 50 - 30 = 20, leaving a
            // 20-pixel band above and below.
            int sidesize = Math.Max(originalImage.Height, originalImage.Width);
            var newImageSize = new Size(sidesize, sidesize);

            var squareImage = new Bitmap(newImageSize.Width, newImageSize.Height);
            using (Graphics drawer = Graphics.FromImage(squareImage))
            {
                drawer.FillRectangle(Brushes.Transparent, 0, 0, newImageSize.Width, newImageSize.Height);
                drawer.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                drawer.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                drawer.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // Offsets use integer division, so for an odd difference the extra pixel of
                // padding falls on the bottom or right. For example, 101x60 is drawn at y 20, with
                // 21 rows below.
                drawer.DrawImage(originalImage,
                    newImageSize.Width / 2 - originalImage.Width / 2,
                    newImageSize.Height / 2 - originalImage.Height / 2,
                    originalImage.Width,
                    originalImage.Height);
            }

            return squareImage;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Folder path in programData for saving Icons.
        /// </summary>
        private static readonly string _directoryPath;
        #endregion
    }
}
