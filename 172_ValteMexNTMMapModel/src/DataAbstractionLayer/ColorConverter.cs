/*
 * Converts a Color to and from a colon-separated string whose first field names the ColorFormat.
 * Named colors keep their name, and all other colors store their alpha, red, green and blue bytes.
 */
using System;
using System.Drawing;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    public class ColorConverter
    {
        public static string SetColor(Color color)
        {
            // Example: Color.Red gives NamedColor:Red, and Color.FromArgb(128, 10, 20, 30) gives
            // ARGBColor:128:10:20:30.
            if (color.IsNamedColor)
            {
                return $"{ColorFormat.NamedColor}:{color.Name}";
            }

            return $"{ColorFormat.ARGBColor}:{color.A}:{color.R}:{color.G}:{color.B}";
        }

        public static Color GetColor(string color)
        {
            var parts = color.Split(':');
            // The format name is matched without regard to case. An unknown name makes Enum.Parse
            // throw, and a null string throws at Split.
            var result = (ColorFormat)Enum.Parse(typeof(ColorFormat), parts[0], true);
            switch (result)
            {
                case ColorFormat.NamedColor:
                {
                    return Color.FromName(parts[1]);
                }

                case ColorFormat.ARGBColor:
                {
                    // Each part must be a number from 0 to 255; a missing part or a value such as
                    // 300 throws.
                    var a = Byte.Parse(parts[1]);
                    var r = Byte.Parse(parts[2]);
                    var g = Byte.Parse(parts[3]);
                    var b = Byte.Parse(parts[4]);
                    return Color.FromArgb(a, r, g, b);
                }
            }

            // Reached only for a ColorFormat value other than the two handled above.
            return Color.Empty;
        }
    }
}
