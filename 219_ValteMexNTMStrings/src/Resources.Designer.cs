// The product string library ValteMex.NTM.Strings is not in the tree; this holds the strings that the
// topology calculation (175), the discovery (170), the business layer (165) and the NTM client (166) read, in the generator's public form.
namespace ValteMex.NTM.Strings
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.NTM.Strings.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string LSLIBCODE_AC0_1 => ResourceManager.GetString("LSLIBCODE_AC0_1", Culture);
        public static string LSLIBCODE_VB0_99 => ResourceManager.GetString("LSLIBCODE_VB0_99", Culture);
        public static string LSLIBCODE_VB0_100 => ResourceManager.GetString("LSLIBCODE_VB0_100", Culture);
        public static string LSLIBCODE_VB0_5 => ResourceManager.GetString("LSLIBCODE_VB0_5", Culture);
        public static string LSLIBCODE_VB0_6 => ResourceManager.GetString("LSLIBCODE_VB0_6", Culture);
        public static string LSLIBCODE_VB0_22 => ResourceManager.GetString("LSLIBCODE_VB0_22", Culture);
        public static string LSLIBCODE_VB0_23 => ResourceManager.GetString("LSLIBCODE_VB0_23", Culture);
        public static string LSLIBCODE_VB0_24 => ResourceManager.GetString("LSLIBCODE_VB0_24", Culture);
        public static string LSLIBCODE_VB0_25 => ResourceManager.GetString("LSLIBCODE_VB0_25", Culture);
        public static string LSLIBCODE_VB0_26 => ResourceManager.GetString("LSLIBCODE_VB0_26", Culture);
        public static string LSLIBCODE_VB0_27 => ResourceManager.GetString("LSLIBCODE_VB0_27", Culture);
        public static string LSLIBCODE_VB0_28 => ResourceManager.GetString("LSLIBCODE_VB0_28", Culture);
        public static string LSLIBCODE_VB0_31 => ResourceManager.GetString("LSLIBCODE_VB0_31", Culture);
        public static string LSLIBCODE_VB0_32 => ResourceManager.GetString("LSLIBCODE_VB0_32", Culture);
        public static string LSLIBCODE_VB0_33 => ResourceManager.GetString("LSLIBCODE_VB0_33", Culture);
        public static string LSLIBCODE_VB0_34 => ResourceManager.GetString("LSLIBCODE_VB0_34", Culture);
        public static string LSLIBCODE_VB0_37 => ResourceManager.GetString("LSLIBCODE_VB0_37", Culture);
        public static string LSLIBCODE_VB0_38 => ResourceManager.GetString("LSLIBCODE_VB0_38", Culture);
        public static string LSLIBCODE_VB0_39 => ResourceManager.GetString("LSLIBCODE_VB0_39", Culture);
        public static string LSLIBCODE_VB0_40 => ResourceManager.GetString("LSLIBCODE_VB0_40", Culture);
        public static string LSLIBCODE_VB0_41 => ResourceManager.GetString("LSLIBCODE_VB0_41", Culture);
        public static string LSLIBCODE_VB0_42 => ResourceManager.GetString("LSLIBCODE_VB0_42", Culture);
        public static string LSLIBCODE_VB0_43 => ResourceManager.GetString("LSLIBCODE_VB0_43", Culture);
        public static string LSLIBCODE_VB0_44 => ResourceManager.GetString("LSLIBCODE_VB0_44", Culture);
        public static string LSLIBCODE_VB0_45 => ResourceManager.GetString("LSLIBCODE_VB0_45", Culture);
        public static string LSLIBCODE_VB0_46 => ResourceManager.GetString("LSLIBCODE_VB0_46", Culture);
        public static string LSLIBCODE_VB0_47 => ResourceManager.GetString("LSLIBCODE_VB0_47", Culture);
        public static string LSLIBCODE_VB0_50 => ResourceManager.GetString("LSLIBCODE_VB0_50", Culture);
        public static string LSLIBCODE_VB0_51 => ResourceManager.GetString("LSLIBCODE_VB0_51", Culture);
        public static string LSLIBCODE_VB0_52 => ResourceManager.GetString("LSLIBCODE_VB0_52", Culture);
        public static string LSLIBCODE_VB0_53 => ResourceManager.GetString("LSLIBCODE_VB0_53", Culture);
        public static string LSLIBCODE_VB0_54 => ResourceManager.GetString("LSLIBCODE_VB0_54", Culture);
        public static string LSLIBCODE_VB0_55 => ResourceManager.GetString("LSLIBCODE_VB0_55", Culture);
        public static string LSLIBCODE_VB0_56 => ResourceManager.GetString("LSLIBCODE_VB0_56", Culture);
        public static string LSLIBCODE_VB0_57 => ResourceManager.GetString("LSLIBCODE_VB0_57", Culture);
        public static string LSLIBCODE_VB0_58 => ResourceManager.GetString("LSLIBCODE_VB0_58", Culture);
        public static string LSLIBCODE_VB0_59 => ResourceManager.GetString("LSLIBCODE_VB0_59", Culture);
        public static string LSLIBCODE_VB0_60 => ResourceManager.GetString("LSLIBCODE_VB0_60", Culture);
        public static string LSLIBCODE_VB0_61 => ResourceManager.GetString("LSLIBCODE_VB0_61", Culture);
        public static string LSLIBCODE_VB0_101 => ResourceManager.GetString("LSLIBCODE_VB0_101", Culture);
        public static string LSLIBCODE_MD0_0 => ResourceManager.GetString("LSLIBCODE_MD0_0", Culture);
        public static string LSLIBCODE_VB0_62 => ResourceManager.GetString("LSLIBCODE_VB0_62", Culture);
        public static string LSLIBCODE_VB0_63 => ResourceManager.GetString("LSLIBCODE_VB0_63", Culture);
        public static string LSLIBCODE_VB0_65 => ResourceManager.GetString("LSLIBCODE_VB0_65", Culture);
        public static string LSLIBCODE_VB0_70 => ResourceManager.GetString("LSLIBCODE_VB0_70", Culture);
        public static string LSLIBCODE_VB0_72 => ResourceManager.GetString("LSLIBCODE_VB0_72", Culture);
        public static string LSLIBCODE_VB0_74 => ResourceManager.GetString("LSLIBCODE_VB0_74", Culture);
        public static string LSLIBCODE_VB0_75 => ResourceManager.GetString("LSLIBCODE_VB0_75", Culture);
        public static string LSLIBCODE_VB0_77 => ResourceManager.GetString("LSLIBCODE_VB0_77", Culture);
        public static string LSLIBCODE_VB0_78 => ResourceManager.GetString("LSLIBCODE_VB0_78", Culture);
        public static string LSLIBCODE_VB0_83 => ResourceManager.GetString("LSLIBCODE_VB0_83", Culture);
        public static string LSLIBCODE_VB0_84 => ResourceManager.GetString("LSLIBCODE_VB0_84", Culture);
        public static string LSLIBCODE_VB0_88 => ResourceManager.GetString("LSLIBCODE_VB0_88", Culture);
        public static string LSLIBCODE_VB0_89 => ResourceManager.GetString("LSLIBCODE_VB0_89", Culture);
        public static string LSLIBCODE_VB0_98 => ResourceManager.GetString("LSLIBCODE_VB0_98", Culture);
        public static string LSLIBCODE_YP0_1 => ResourceManager.GetString("LSLIBCODE_YP0_1", Culture);
        public static string LSLIBCODE_YP0_2 => ResourceManager.GetString("LSLIBCODE_YP0_2", Culture);
        public static string LSLIBCODE_YP0_3 => ResourceManager.GetString("LSLIBCODE_YP0_3", Culture);
        public static string LSLIBCODE_YP0_4 => ResourceManager.GetString("LSLIBCODE_YP0_4", Culture);
        public static string LSLIBCODE_YP0_5 => ResourceManager.GetString("LSLIBCODE_YP0_5", Culture);
        public static string LSLIBCODE_YP0_6 => ResourceManager.GetString("LSLIBCODE_YP0_6", Culture);
        public static string LSLIBCODE_MG0_3 => ResourceManager.GetString("LSLIBCODE_MG0_3", Culture);
        public static string LSLIBCODE_MG0_10 => ResourceManager.GetString("LSLIBCODE_MG0_10", Culture);
        public static string LSLIBCODE_MG0_11 => ResourceManager.GetString("LSLIBCODE_MG0_11", Culture);
        public static string LSLIBCODE_MG0_12 => ResourceManager.GetString("LSLIBCODE_MG0_12", Culture);
        public static string LSGUICODE_MyD_01 => ResourceManager.GetString("LSGUICODE_MyD_01", Culture);
        public static string LSLIBCODE_VB0_2 => ResourceManager.GetString("LSLIBCODE_VB0_2", Culture);
        public static string LSLIBCODE_VB0_3 => ResourceManager.GetString("LSLIBCODE_VB0_3", Culture);
        public static string LSLIBCODE_VB0_17 => ResourceManager.GetString("LSLIBCODE_VB0_17", Culture);
        public static string LSLIBCODE_VB0_18 => ResourceManager.GetString("LSLIBCODE_VB0_18", Culture);
        public static string LSLIBCODE_VB0_19 => ResourceManager.GetString("LSLIBCODE_VB0_19", Culture);
        public static string LSLIBCODE_VB0_20 => ResourceManager.GetString("LSLIBCODE_VB0_20", Culture);
        public static string LSLIBCODE_OI0_2 => ResourceManager.GetString("LSLIBCODE_OI0_2", Culture);
        public static string LSLIBCODE_OI0_3 => ResourceManager.GetString("LSLIBCODE_OI0_3", Culture);
        public static string LSLIBCODE_OI0_5 => ResourceManager.GetString("LSLIBCODE_OI0_5", Culture);
        public static string LSLIBCODE_OI0_6 => ResourceManager.GetString("LSLIBCODE_OI0_6", Culture);
        public static string LSLIBCODE_OI0_7 => ResourceManager.GetString("LSLIBCODE_OI0_7", Culture);
        public static string LSLIBCODE_MG0_1 => ResourceManager.GetString("LSLIBCODE_MG0_1", Culture);
        public static string LSLIBCODE_MG0_5 => ResourceManager.GetString("LSLIBCODE_MG0_5", Culture);
        public static string LSLIBCODE_MG0_13 => ResourceManager.GetString("LSLIBCODE_MG0_13", Culture);
        public static string LSLIBCODE_MG0_14 => ResourceManager.GetString("LSLIBCODE_MG0_14", Culture);
    }
}
