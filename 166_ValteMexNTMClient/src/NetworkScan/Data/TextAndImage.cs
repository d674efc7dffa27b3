/*
 * Pairs a display string with an optional image for list or grid cells.
 */
#region

using System.Drawing;

#endregion

namespace ValteMex.NTM.Client.NetworkScan.Data
{
    public class TextAndImage
    {
        public string? Text { get; set; }
        public Bitmap? Image { get; set; }

        public override string? ToString()
        {
            // With no Text, it falls back to the type name.
            return Text ?? base.ToString();
        }
    }
}
