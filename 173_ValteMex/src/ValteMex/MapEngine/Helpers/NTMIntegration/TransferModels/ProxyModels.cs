/*
 * Serializable transfer models describe one network map as a named map with a size and background
 * image, plus flat lists of nodes, interfaces and edges. Edges and interfaces refer to nodes by
 * integer id rather than holding object references, so the lists can be serialized independently.
 * Images are exposed as Image properties marked XmlIgnore and kept as encoded data: the background
 * as a base64 JPEG string, the node image as BMP bytes. NetObject properties are excluded from XML
 * and carry runtime-only objects alongside the data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Serialization;

namespace ValteMex.MapEngine.Helpers.NTMIntegration.TransferModels;

[Serializable]
public class ProxyMapData
{
  /// <summary>
  /// The constructor creates empty lists so callers can add nodes, interfaces and edges straight
  /// away without null checks.
  /// </summary>
  public ProxyMapData()
  {
    NodeCollection = new List<ProxyNodeData>();
    InterfaceCollection = new List<ProxyInterfaceData>();
    EdgeCollection = new List<ProxyEdgeData>();
  }

  public string MapName { get; set; }

  public string BackgroundImageStream { get; set; }

  /// <summary>
  /// Decoded from BackgroundImageStream on every read, so each get returns a new Bitmap; a null
  /// stream gives a null image.
  /// </summary>
  [XmlIgnore]
  public Image BackgroundImage
  {
    get
    {
      return BackgroundImageStream != null ? NTM.NAIntegrationLogic.Helpers.ImageConverterHelper.Base64ToImage(BackgroundImageStream) : null;
    }
    set
    {
      // The image is copied into a new Bitmap and stored as base64 JPEG text through
      // ImageConverterHelper, so a stored image comes back JPEG-compressed rather than
      // pixel-identical.
      BackgroundImageStream = NTM.NAIntegrationLogic.Helpers.ImageConverterHelper.ImageToBase64(new System.Drawing.Bitmap(value));
    }
  }

  public System.Drawing.Size Size { get; set; }

  public List<ProxyNodeData> NodeCollection { get; set; }

  public List<ProxyInterfaceData> InterfaceCollection { get; set; }

  public List<ProxyEdgeData> EdgeCollection { get; set; }
}

[Serializable]
public class ProxyNodeData
{
  public int NodeID { get; set; }

  public string IPAddress { get; set; }

  public short SnmpVersion { get; set; }

  public int SubType { get; set; }

  public string SubTypeName { get; set; }

  public string HostName { get; set; }

  public string DNS { get; set; }

  public string Vendor { get; set; }

  public string VendorIcon { get; set; }

  public string MachineType { get; set; }

  public string SysDescription { get; set; }

  public string SysName { get; set; }

  public string Location { get; set; }

  public string Contact { get; set; }

  public System.Drawing.Point NodeStylePosition { get; set; }

  public string NodeStyleLabel { get; set; }

  /// <summary>
  /// Holds the node image as BMP bytes; it is private and hidden from designers and editors, and is
  /// reached only through NodeStyleImage.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  [Browsable(false)]
  private byte[] NodeStyleImageByte { get; set; }

  /// <summary>
  /// Each read builds a new Bitmap over a MemoryStream of the stored bytes, and a null byte array
  /// gives a null image.
  /// </summary>
  [XmlIgnore]
  public Image NodeStyleImage
  {
    get
    {
      if (NodeStyleImageByte == null)
        return null;
      return new System.Drawing.Bitmap(new MemoryStream(NodeStyleImageByte));
    }
    set
    {
      using (MemoryStream memoryStream = new MemoryStream())
      {
        // Saved as BMP, which is lossless, unlike the JPEG encoding used for the map background.
        value.Save(memoryStream, ImageFormat.Bmp);
        NodeStyleImageByte = memoryStream.ToArray();
      }
    }
  }

  [XmlIgnore]
  public object NetObject { get; set; }
}

[Serializable]
public class ProxyInterfaceData
{
  public int NodeId { get; set; }

  public int InterfaceId { get; set; }

  public int Index { get; set; }

  public string Name { get; set; }

  public int Type { get; set; }

  public int SubType { get; set; }

  public string TypeName { get; set; }

  public string TypeDescription { get; set; }

  public string PhysicalAddress { get; set; }

  public string IfName { get; set; }

  public string Alias { get; set; }

  public double InterfaceSpeed { get; set; }

  [XmlIgnore]
  public object NetObject { get; set; }
}

[Serializable]
public class ProxyEdgeData
{
  public int SourceNodeId { get; set; }

  public int TargetNodeId { get; set; }

  /// <summary>
  /// Nullable, so an edge can be recorded between two nodes without naming a specific interface at
  /// either end.
  /// </summary>
  public int? SourceInterfaceId { get; set; }

  public int? TargetInterfaceId { get; set; }

  public string Label { get; set; }

  public System.Drawing.Color Color { get; set; }
}
