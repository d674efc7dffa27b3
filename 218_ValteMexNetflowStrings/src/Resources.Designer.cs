// The product string library ValteMex.Netflow.Strings is not in the tree; this holds the texts that
// the NetFlow contracts (014) and common library (086) read, in the generator's public form.
// The original texts are not in the tree: each text is its key, with the placeholders its callers fill.
namespace ValteMex.Netflow.Strings
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.Netflow.Strings.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string DeviceConfiguration_NetflowExportFormat_NetflowV5 => ResourceManager.GetString("DeviceConfiguration_NetflowExportFormat_NetflowV5", Culture);
        public static string DeviceConfiguration_NetflowExportFormat_NetflowV9 => ResourceManager.GetString("DeviceConfiguration_NetflowExportFormat_NetflowV9", Culture);
        public static string DeviceConfiguration_NetflowExportFormat_NotConfigured => ResourceManager.GetString("DeviceConfiguration_NetflowExportFormat_NotConfigured", Culture);
        public static string FlowDirection_both => ResourceManager.GetString("FlowDirection_both", Culture);
        public static string FlowDirection_egress => ResourceManager.GetString("FlowDirection_egress", Culture);
        public static string FlowDirection_ingress => ResourceManager.GetString("FlowDirection_ingress", Culture);
        public static string NTAEvent_IPAMSynchronizationApplicationDeletedDueToCollisions_Message => ResourceManager.GetString("NTAEvent_IPAMSynchronizationApplicationDeletedDueToCollisions_Message", Culture);
        public static string NTALIBCODE_FilterName_AccessPoint_Plural => ResourceManager.GetString("NTALIBCODE_FilterName_AccessPoint_Plural", Culture);
        public static string NTALIBCODE_FilterName_AccessPoint_Singular => ResourceManager.GetString("NTALIBCODE_FilterName_AccessPoint_Singular", Culture);
        public static string NTALIBCODE_FilterName_AdvancedApplication_Plural => ResourceManager.GetString("NTALIBCODE_FilterName_AdvancedApplication_Plural", Culture);
        public static string NTALIBCODE_FilterName_AdvancedApplication_Singular => ResourceManager.GetString("NTALIBCODE_FilterName_AdvancedApplication_Singular", Culture);
        public static string NTALIBCODE_VB1_21 => ResourceManager.GetString("NTALIBCODE_VB1_21", Culture);
        public static string NTALIBCODE_VB1_22 => ResourceManager.GetString("NTALIBCODE_VB1_22", Culture);
        public static string NTALIBCODE_VB1_23 => ResourceManager.GetString("NTALIBCODE_VB1_23", Culture);
        public static string NTALIBCODE_VB1_25 => ResourceManager.GetString("NTALIBCODE_VB1_25", Culture);
        public static string NTALIBCODE_VB1_26 => ResourceManager.GetString("NTALIBCODE_VB1_26", Culture);
        public static string NTALIBCODE_VB1_27 => ResourceManager.GetString("NTALIBCODE_VB1_27", Culture);
        public static string NTALIBCODE_VB1_28 => ResourceManager.GetString("NTALIBCODE_VB1_28", Culture);
        public static string NTALIBCODE_VB1_29 => ResourceManager.GetString("NTALIBCODE_VB1_29", Culture);
        public static string NTALIBCODE_VB1_30 => ResourceManager.GetString("NTALIBCODE_VB1_30", Culture);
        public static string NTALIBCODE_VB1_31 => ResourceManager.GetString("NTALIBCODE_VB1_31", Culture);
        public static string NTALIBCODE_VB1_32 => ResourceManager.GetString("NTALIBCODE_VB1_32", Culture);
        public static string NTALIBCODE_VB1_33 => ResourceManager.GetString("NTALIBCODE_VB1_33", Culture);
        public static string NTALIBCODE_VB1_34 => ResourceManager.GetString("NTALIBCODE_VB1_34", Culture);
        public static string NTALIBCODE_VB1_35 => ResourceManager.GetString("NTALIBCODE_VB1_35", Culture);
        public static string NTALIBCODE_VB1_36 => ResourceManager.GetString("NTALIBCODE_VB1_36", Culture);
        public static string NTALIBCODE_VB1_37 => ResourceManager.GetString("NTALIBCODE_VB1_37", Culture);
        public static string NTALIBCODE_VB1_38 => ResourceManager.GetString("NTALIBCODE_VB1_38", Culture);
        public static string NTALIBCODE_VB1_47 => ResourceManager.GetString("NTALIBCODE_VB1_47", Culture);
        public static string NTALIBCODE_VB1_48 => ResourceManager.GetString("NTALIBCODE_VB1_48", Culture);
        public static string NTALIBCODE_VB1_49 => ResourceManager.GetString("NTALIBCODE_VB1_49", Culture);
        public static string NTALIBCODE_VB1_50 => ResourceManager.GetString("NTALIBCODE_VB1_50", Culture);
        public static string NTAWEBCODE_OSC_109 => ResourceManager.GetString("NTAWEBCODE_OSC_109", Culture);
        public static string NTAWEBCODE_OSC_113 => ResourceManager.GetString("NTAWEBCODE_OSC_113", Culture);
        public static string IPAddressGroupsConversationFilterPluralTitle => ResourceManager.GetString("IPAddressGroupsConversationFilterPluralTitle", Culture);
        public static string IPAddressGroupsConversationFilterSingleTitle => ResourceManager.GetString("IPAddressGroupsConversationFilterSingleTitle", Culture);
        public static string IPVersion_Both => ResourceManager.GetString("IPVersion_Both", Culture);
        public static string IPVersion_IPv4 => ResourceManager.GetString("IPVersion_IPv4", Culture);
        public static string IPVersion_IPv6 => ResourceManager.GetString("IPVersion_IPv6", Culture);
        public static string NTALIBCODE_EXCLUDEDFILTERFORMAT => ResourceManager.GetString("NTALIBCODE_EXCLUDEDFILTERFORMAT", Culture);
        public static string NTALIBCODE_INCLUDEDFILTERFORMAT => ResourceManager.GetString("NTALIBCODE_INCLUDEDFILTERFORMAT", Culture);
        public static string NTALIBCODE_IPVERSION => ResourceManager.GetString("NTALIBCODE_IPVERSION", Culture);
        public static string NTALIBCODE_VB1_39 => ResourceManager.GetString("NTALIBCODE_VB1_39", Culture);
        public static string NTALIBCODE_VB1_40 => ResourceManager.GetString("NTALIBCODE_VB1_40", Culture);
        public static string NTALIBCODE_VB1_41 => ResourceManager.GetString("NTALIBCODE_VB1_41", Culture);
        public static string NTALIBCODE_VB1_42 => ResourceManager.GetString("NTALIBCODE_VB1_42", Culture);
        public static string NTALIBCODE_VB1_43 => ResourceManager.GetString("NTALIBCODE_VB1_43", Culture);
        public static string NTALIBCODE_VB1_44 => ResourceManager.GetString("NTALIBCODE_VB1_44", Culture);
        public static string NTALIBCODE_VB1_45 => ResourceManager.GetString("NTALIBCODE_VB1_45", Culture);
        public static string NTALIBCODE_VB1_46 => ResourceManager.GetString("NTALIBCODE_VB1_46", Culture);
        public static string NTA_FilterParser_FilterItemIsNotEncoded => ResourceManager.GetString("NTA_FilterParser_FilterItemIsNotEncoded", Culture);
        public static string NTA_FilterParser_NoItems => ResourceManager.GetString("NTA_FilterParser_NoItems", Culture);
        public static string NTA_FilterParser_WrongItemFormat => ResourceManager.GetString("NTA_FilterParser_WrongItemFormat", Culture);
        public static string NTA_FilterParser_WrongPrefix => ResourceManager.GetString("NTA_FilterParser_WrongPrefix", Culture);
        public static string Web_SecurityPolicyFilter_PluralTitle => ResourceManager.GetString("Web_SecurityPolicyFilter_PluralTitle", Culture);
        public static string Web_SecurityPolicyFilter_SingleTitle => ResourceManager.GetString("Web_SecurityPolicyFilter_SingleTitle", Culture);
    }
}
