using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.Extensions;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using ValteMex.Logging;
using ValteMex.MapEngine.Helpers.NTMIntegration.TransferModels;
using ValteMex.NTM.BusinessLayer.SWISIntegration;
using ValteMex.NTM.BusinessLayer.SWISIntegration.NAExport;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.NAIntegrationLogic.Helpers;

namespace ValteMex.NTM.Client.Helpers
{
    /// <summary>
    /// Exports of a drawn map: picture (PNG, PDF), the Network Atlas proxy file and its upload to
    /// the monitoring server; builds the map controls that the exports draw from.
    /// </summary>
    internal static class ExportHelper
    {
        private static readonly Log Log = new Log();

        /// <summary>The edge filters named by the sidebar and the connection types they leave out.</summary>
        private static readonly Dictionary<string, int> EdgeFilterTypes = new Dictionary<string, int>
        {
            { "FilterEdgeLayer2", ConnectionType.Layer2 },
            { "FilterEdgeLayer3", ConnectionType.Layer3 },
            { "FilterEdgeVirtualization", ConnectionType.Virtualization },
            { "FilterEdgeCustomConnections", ConnectionType.Custom }
        };

        /// <summary>Opens the exported file with the program registered for it.</summary>
        public static void OpenMapInNa(string filePath)
        {
            Process.Start(filePath);
        }

        public static void ExportToPng(string fileName, NDrawingDocument document)
        {
            using (var bitmap = new NImageExporter(document).CreateImage())
            {
                bitmap.Save(fileName, ImageFormat.Png);
            }
        }

        /// <summary>Asks for a file and writes the map's picture on one PDF page of its size.</summary>
        public static void ExportToPdf(MapData mapEntity, NDrawingDocument document)
        {
            var sfd = new SaveFileDialog
            {
                Filter = "PDF (*.pdf)|*.pdf",
                AutoUpgradeEnabled = true,
                RestoreDirectory = true,
                FileName = mapEntity.Name
            };
            if (sfd.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            try
            {
                using (var bitmap = new NImageExporter(document).CreateImage())
                using (var png = new MemoryStream())
                using (var pdf = new PdfDocument())
                {
                    bitmap.Save(png, ImageFormat.Png);
                    pdf.Info.Title = mapEntity.Name;
                    var page = pdf.AddPage();
                    var image = XImage.FromStream(png);
                    page.Width = XUnit.FromPoint(image.PointWidth);
                    page.Height = XUnit.FromPoint(image.PointHeight);
                    using (var graphics = XGraphics.FromPdfPage(page))
                    {
                        graphics.DrawImage(image, 0, 0);
                    }

                    pdf.Save(sfd.FileName);
                }
            }
            catch (IOException ex)
            {
                Log.Error("Failed to export to PDF:" + ex);
                MessageBox.Show(ex.Message, Properties.Resources.LSGUICODE_VK0_7, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the map's nodes, interfaces and shown connections to the proxy file at filePath:
        /// a zip holding the map's XML (encrypted with the password when one is given) and its
        /// SHA1 checksum.
        /// </summary>
        public static void ExportToNa(string filePath, NDrawingDocument document, MapData mapEntity, string password, List<string> excludeEdgeTypes)
        {
            var proxy = new ProxyMapData
            {
                MapName = mapEntity.Name,
                Size = new Size((int)document.Bounds.Width, (int)document.Bounds.Height)
            };

            foreach (var node in mapEntity.Nodes.Where(n => n.DiscoveryResult != null))
            {
                var entry = node.DiscoveryResult;
                proxy.NodeCollection.Add(new ProxyNodeData
                {
                    NodeID = entry.NodeID,
                    IPAddress = entry.IPAddress == null ? null : entry.IPAddress.ToString(),
                    SnmpVersion = (short)entry.SnmpVersion,
                    SubType = (int)entry.SubType,
                    SubTypeName = entry.SubType.ToString(),
                    HostName = entry.HostName,
                    DNS = entry.DNS,
                    Vendor = entry.Vendor,
                    VendorIcon = entry.VendorIcon,
                    MachineType = entry.MachineType,
                    SysDescription = entry.SysDescription,
                    SysName = entry.SysName,
                    Location = entry.Location,
                    Contact = entry.Contact,
                    NodeStylePosition = Point.Round(node.Style.Location),
                    NodeStyleLabel = node.ToString()
                });

                foreach (var iface in node.Interfaces ?? new List<InterfaceData>())
                {
                    proxy.InterfaceCollection.Add(new ProxyInterfaceData { NodeId = entry.NodeID, InterfaceId = iface.Id, Name = iface.ToString() });
                }
            }

            var excludedTypes = excludeEdgeTypes.Where(EdgeFilterTypes.ContainsKey).Select(t => EdgeFilterTypes[t]).ToList();
            foreach (var edge in mapEntity.Edges.Where(e => !excludedTypes.Contains(e.ConnectionType)))
            {
                proxy.EdgeCollection.Add(new ProxyEdgeData { SourceNodeId = edge.SourceNodeId, TargetNodeId = edge.TargetNodeId, Label = edge.ToString() });
            }

            var xml = SerializationHelper.ToXmlString(proxy);
            var data = string.IsNullOrEmpty(password) ? Encoding.UTF8.GetBytes(xml) : EncryptionHelper.EncryptStringToBytes(xml, password);
            var dataFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(filePath)), Path.GetFileNameWithoutExtension(filePath) + ".xml");
            File.WriteAllBytes(dataFile, data);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            ArchiveHelper.AddFileToZip(dataFile, EncryptionHelper.GetSHA1Checksum(data), true, Path.GetExtension(filePath));
        }

        /// <summary>Uploads the proxy file to the monitoring server's file store.</summary>
        public static void ExportToCore(string filePath, COREConnectionDetails serverDetails, bool isNew)
        {
            var entity = new ExportEntity { ProxyFilePath = filePath, Owner = Environment.UserName };
            entity.ExportDetails.MapName = Path.GetFileNameWithoutExtension(filePath);
            entity.ExportDetails.NAMapId = serverDetails.MapId.HasValue ? serverDetails.MapId.Value.ToString() : string.Empty;
            entity.ExportDetails.IsNew = isNew;
            using (var connection = new SWISConnection(serverDetails.Login, serverDetails.Password, serverDetails.ServerAddress))
            {
                new SWISVerbs(connection).InsertFile(entity.ExportDetails.MergeDetailsString(), entity.Owner, entity.FileType, entity.FileData, entity.Timestamp.ToUniversalTime());
            }
        }

        /// <summary>A map control, not shown, holding the map's nodes and connections for an export.</summary>
        public static UserControlNevron CreateControlForExport(MapData mapData)
        {
            return RestoreNevronMapByMapData(mapData, new UserControlNevron());
        }

        /// <summary>Draws the map data again into the control, in place of what it held.</summary>
        public static UserControlNevron RestoreNevronMapByMapData(MapData mapData, UserControlNevron control)
        {
            control.RemoveAllChildren(false);
            control.MapEntity = mapData;
            control.AddNodes(mapData.Nodes);
            if (mapData.Edges.Count > 0 && !string.IsNullOrEmpty(mapData.MapPath))
            {
                using (var provider = new SQLiteConnectionProvider(mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
                {
                    var factory = new DirectDataAccessorsFactory();
                    factory.Initialize(new DefaultStorage(provider));
                    control.AddEdges(mapData.Edges, factory);
                }
            }

            control.AddMapEndPointShapes();
            return control;
        }

        /// <summary>A picture of the control that the shape hosts, the size of the control.</summary>
        public static Bitmap TakeCroppedScreenShot(NWinFormControlHostShape hostShape)
        {
            var control = hostShape.Control;
            var bitmap = new Bitmap(Math.Max(1, control.Width), Math.Max(1, control.Height));
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }
    }
}
