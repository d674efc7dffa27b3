using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ValteMex.Licensing.Gen4.Properties
{
    /// <summary>
    /// Texts of this part, read from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("ValteMex.Licensing.Gen4.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string BtnTextEnterActivationKey => ResourceManager.GetString("BtnTextEnterActivationKey", Culture);
        internal static string MAINTCHECK_VB1_1 => ResourceManager.GetString("MAINTCHECK_VB1_1", Culture);
        internal static string MAINTCHECK_VB1_3 => ResourceManager.GetString("MAINTCHECK_VB1_3", Culture);
        internal static string MAINTCHECK_VB1_4 => ResourceManager.GetString("MAINTCHECK_VB1_4", Culture);
        internal static string MAINTCHECK_VB1_5 => ResourceManager.GetString("MAINTCHECK_VB1_5", Culture);
        internal static string MaintenanceExpiredHtml => ResourceManager.GetString("MaintenanceExpiredHtml", Culture);
        internal static Icon ValteMexIcon => (Icon)ResourceManager.GetObject("ValteMexIcon", Culture);
        internal static string Winforms_UI_Font => ResourceManager.GetString("Winforms_UI_Font", Culture);
    }
}
