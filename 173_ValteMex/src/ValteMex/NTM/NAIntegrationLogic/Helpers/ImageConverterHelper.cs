/*
 * Converts bitmaps to base64 JPEG text and back, as ProxyMapData does for its background image.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ValteMex.NTM.NAIntegrationLogic.Helpers;

public static class ImageConverterHelper
{
  public static string ImageToBase64(Bitmap bmp)
  {
    using (MemoryStream memoryStream = new MemoryStream())
    {
      // The input is copied into a new Bitmap and saved as JPEG, so the conversion is lossy.
      using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(bmp))
        bitmap.Save(memoryStream, ImageFormat.Jpeg);
      return Convert.ToBase64String(memoryStream.ToArray());
    }
  }

  public static Bitmap Base64ToImage(string base64String)
  {
    byte[] buffer = Convert.FromBase64String(base64String);
    using (MemoryStream memoryStream = new MemoryStream(buffer, 0, buffer.Length))
    {
      memoryStream.Write(buffer, 0, buffer.Length);
      // Image.FromStream needs its stream for the image's lifetime, so the result is copied into a
      // new Bitmap that no longer depends on the disposed stream.
      using (Image image = Image.FromStream(memoryStream, true))
        return new Bitmap(image);
    }
  }
}
