/*
 * Builds the labels, spacing, fonts and colours shared by the summary panel's layout.
 */
using System.Windows.Forms;
using System.Drawing;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.Helpers
{
    internal static class SummaryHelper
    {
        public static Label GetSimpleLabel(string text, Padding margin, Font font = null, object tag = null)
        {
            // A null font leaves the label to use its parent's font.
            return new Label
            {
                AutoSize = true,
                Margin = margin,
                Text = text,
                Font = font,
                Tag = tag
            };
        }

        public static Padding GetDefaultPadding()
        {
            return new Padding(5, 2, 5, 2);
        }

        public static Padding GetSceneNamePadding()
        {
            return new Padding(11, 2, 4, 2);
        }

        public static Font GetSceneNameFont()
        {
            // Bold font from the resource family name at 8.25 points.
            return new Font(Resources.LSGUICODE_MD0_3, sceneNameFontSize, FontStyle.Bold, GraphicsUnit.Point, 0);
        }

        public static Color GetDisabledTextColor()
        {
            return Color.Gray;
        }

        /// <summary>
        /// Joins the spans with a semicolon, so rowSpan 2 and columnSpan 3 give "2;3".
        /// </summary>
        public static string GetTagString(int rowSpan, int columnSpan)
        {
            return $"{rowSpan};{columnSpan}";
        }

        private static float sceneNameFontSize = 8.25f;
    }
}
