using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ValteMex.NTM.Client.Helpers
{
    public static class ImageConverterHelper
    {
        public static string ImageToBase64(Bitmap bmp)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Copies into a new Bitmap before saving, so the caller's bitmap is left open and
                // unchanged. Output is JPEG, so transparency and exact pixels are lost.
                Bitmap bitmap = new Bitmap(bmp);
                bitmap.Save(ms, ImageFormat.Jpeg);
                bitmap.Dispose();

                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static Bitmap Base64ToImage(string base64String)
        {
            // Read all bytes from the base64 string
            byte[] imageBytes = Convert.FromBase64String(base64String);
            // The stream is disposed on return, so the decoded image is copied into a new
            // Bitmap that does not depend on the source stream of Image.FromStream.
            using (MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length))
            {
                // Write byte[] to memory stream
                ms.Write(imageBytes, 0, imageBytes.Length);
                // Convert memory stream to image
                using (Image img = Image.FromStream(ms, true))
                {
                    return new Bitmap(img);
                }
            }
        }
    }
}
