namespace ValteMex.NTM.Client.Properties {
    internal partial class Resources {

        internal static System.Drawing.Bitmap AboutNTM {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("AboutNTM", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap AppImprovement {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("AppImprovement", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Arrow {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Arrow", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Cannot_be_drawn_icon16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Cannot_be_drawn_icon16x16", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Close_Arrow {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Close_Arrow", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap CollapseButton {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("CollapseButton", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Connect_Devices_mouse_pointer {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Connect_Devices_mouse_pointer", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap DiagnosticsFile {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("DiagnosticsFile", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap DiscoveryLog {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("DiscoveryLog", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Discovery_Top_Picture {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Discovery_Top_Picture", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ExpandButton {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ExpandButton", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ExportVisio {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ExportVisio", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Export_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Export_16x16", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap FAQ {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("FAQ", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap FolderIcon {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("FolderIcon", resourceCulture);
            }
        }

        internal static string Frequency_Once {
            get {
                return ResourceManager.GetString("Frequency_Once", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap GettingStarted_Header {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("GettingStarted_Header", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Grab {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Grab", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Help {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Help", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap InfoIcon {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("InfoIcon", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_10 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_10", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_11 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_11", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_14 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_14", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_15 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_15", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_17 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_17", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_18 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_18", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_3 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_3", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_4 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_4", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_5 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_5", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_6 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_6", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_7 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_7", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_8 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_8", resourceCulture);
            }
        }

        internal static string LSGUICODE_AB0_9 {
            get {
                return ResourceManager.GetString("LSGUICODE_AB0_9", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_1 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_1", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_11 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_11", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_12 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_12", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_13 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_13", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_14 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_14", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_15 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_15", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_16 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_16", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_17 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_17", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_18 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_18", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_19 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_19", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_20 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_20", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_21 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_21", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_22 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_22", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_23 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_23", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_24 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_24", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_25 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_25", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_26 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_26", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_27 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_27", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_4 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_4", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_5 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_5", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_8 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_8", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_9 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_9", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_1 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_1", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_10 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_10", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_104 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_104", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_105 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_105", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_106 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_106", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_107 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_107", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_108 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_108", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_109 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_109", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_11 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_11", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_110 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_110", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_111 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_111", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Licence {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Licence", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap LogAdjuster {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("LogAdjuster", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Video {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Video", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Video1 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Video1", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Welcome {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Welcome", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Zoom_Icon {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Zoom_Icon", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap arrow_icon_8x9 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("arrow_icon_8x9", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap back {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("back", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap bullet {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("bullet", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap check_icon9x9 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("check_icon9x9", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap close_inactive_icon {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("close_inactive_icon", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap custom_connections {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("custom_connections", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap error_icon_windows {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("error_icon_windows", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap forward {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("forward", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap greenCheck {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("greenCheck", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap icon_info {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("icon_info", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap loading_gen_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("loading_gen_16x16", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap warning_16x16 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("warning_16x16", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap warning_32x32 {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("warning_32x32", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap window_close {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("window_close", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap zoomIn {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("zoomIn", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap zoomOut {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("zoomOut", resourceCulture);
            }
        }

        internal static string LSGUICODE_AC0_10 {
            get {
                return ResourceManager.GetString("LSGUICODE_AC0_10", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_100 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_100", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_101 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_101", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_102 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_102", resourceCulture);
            }
        }

        internal static string LSGUICODE_AK0_103 {
            get {
                return ResourceManager.GetString("LSGUICODE_AK0_103", resourceCulture);
            }
        }
    }
}
