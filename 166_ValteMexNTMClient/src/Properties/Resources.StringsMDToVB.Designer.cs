namespace ValteMex.NTM.Client.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {
        
        internal static string LSGUICODE_MD0_19 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_19", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_2 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_2", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_20 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_20", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_21 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_21", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_22 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_22", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_23 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_23", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_24 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_24", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_25 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_25", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_26 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_26", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_27 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_27", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_28 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_28", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_29 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_29", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_3 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_3", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_30 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_30", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_32 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_32", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_33 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_33", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_34 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_34", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_35 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_35", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_36 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_36", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_37 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_37", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_38 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_38", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_39 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_39", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_40 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_40", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_41 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_41", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_42 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_42", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_43 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_43", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_44 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_44", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_45 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_45", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_5 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_5", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_6 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_6", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_7 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_7", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_8 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_8", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MD0_9 {
            get {
                return ResourceManager.GetString("LSGUICODE_MD0_9", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_1 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_1", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_10 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_10", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_11 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_11", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_12 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_12", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_13 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_13", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_14 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_14", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_2 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_2", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_3 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_3", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_4 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_4", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_5 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_5", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_6 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_6", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_7 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_7", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_8 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_8", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MG0_9 {
            get {
                return ResourceManager.GetString("LSGUICODE_MG0_9", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_07 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_07", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_08 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_08", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_09 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_09", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_1 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_1", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_10 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_10", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_11 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_11", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_12 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_12", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_13 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_13", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_14 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_14", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_15 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_15", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_16 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_16", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_17 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_17", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_18 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_18", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_19 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_19", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_2 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_2", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_20 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_20", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_21 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_21", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_22 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_22", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_23 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_23", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_24 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_24", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_25 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_25", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_26 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_26", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_27 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_27", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_28 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_28", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_29 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_29", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_3 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_3", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_4 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_4", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_5 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_5", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_MyD_6 {
            get {
                return ResourceManager.GetString("LSGUICODE_MyD_6", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_1 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_1", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_10 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_10", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_11 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_11", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_12 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_12", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_13 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_13", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_14 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_14", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_2 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_2", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_3 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_3", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_4 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_4", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_5 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_5", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_6 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_6", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_7 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_7", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_8 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_8", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PH0_9 {
            get {
                return ResourceManager.GetString("LSGUICODE_PH0_9", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_1 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_1", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_10 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_10", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_11 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_11", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_2 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_2", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_3 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_3", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_4 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_4", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_5 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_5", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_6 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_6", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_7 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_7", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_8 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_8", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_PR_9 {
            get {
                return ResourceManager.GetString("LSGUICODE_PR_9", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_1 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_1", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_10 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_10", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_11 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_11", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_12 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_12", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_13 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_13", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_14 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_14", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_15 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_15", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_16 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_16", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_17 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_17", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_18 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_18", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_19 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_19", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_2 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_2", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_20 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_20", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_21 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_21", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_22 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_22", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_23 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_23", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_24 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_24", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_25 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_25", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_26 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_26", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_29 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_29", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_3 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_3", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_30 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_30", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_31 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_31", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_32 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_32", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_33 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_33", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_34 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_34", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_35 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_35", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_36 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_36", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_37 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_37", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_38 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_38", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_39 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_39", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_4 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_4", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_5 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_5", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_6 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_6", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_7 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_7", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_8 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_8", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_SR0_9 {
            get {
                return ResourceManager.GetString("LSGUICODE_SR0_9", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_1 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_1", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_10 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_10", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_100 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_100", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_101 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_101", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_102 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_102", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_103 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_103", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_104 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_104", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_105 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_105", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_106 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_106", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_107 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_107", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_108 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_108", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_11 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_11", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_110 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_110", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_111 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_111", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_112 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_112", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_113 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_113", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_116 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_116", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_117 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_117", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_118 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_118", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_119 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_119", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_12 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_12", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_120 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_120", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_121 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_121", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_122 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_122", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_123 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_123", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_124 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_124", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_125 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_125", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_126 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_126", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_13 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_13", resourceCulture);
            }
        }
        
        internal static string LSGUICode_VB0_14 {
            get {
                return ResourceManager.GetString("LSGUICode_VB0_14", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_15 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_15", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_16 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_16", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_17 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_17", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_18 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_18", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_19 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_19", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_2 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_2", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_20 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_20", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_21 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_21", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_22 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_22", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_23 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_23", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_25 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_25", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_27 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_27", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_28 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_28", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_29 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_29", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_3 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_3", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_30 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_30", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_31 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_31", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_32 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_32", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_33 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_33", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_34 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_34", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_35 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_35", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_36 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_36", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_37 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_37", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_38 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_38", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_39 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_39", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_4 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_4", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_40 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_40", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_41 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_41", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_42 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_42", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_43 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_43", resourceCulture);
            }
        }
        
        internal static string LSGUICODE_VB0_44 {
            get {
                return ResourceManager.GetString("LSGUICODE_VB0_44", resourceCulture);
            }
        }
    }
}
