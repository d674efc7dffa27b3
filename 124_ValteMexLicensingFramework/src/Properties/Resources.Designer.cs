// Strongly typed access to this part's UI texts and images (the designer class of Properties/Resources.resx).
namespace ValteMex.Licensing.Framework.Properties
{
    using System.Drawing;

    internal class Resources
    {
        private static InternalResourceManager resourceMan;

        internal static InternalResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new InternalResourceManager("ValteMex.Licensing.Framework.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture { get; set; }
        internal static string ActivationEntry_Connected_No { get { return ResourceManager.GetString("ActivationEntry_Connected_No", Culture); } }
        internal static string ActivationEntry_Connected_Yes { get { return ResourceManager.GetString("ActivationEntry_Connected_Yes", Culture); } }
        internal static string ActivationEntry_Proxy_Address_Lbl { get { return ResourceManager.GetString("ActivationEntry_Proxy_Address_Lbl", Culture); } }
        internal static string ActivationEntry_Proxy_Caption { get { return ResourceManager.GetString("ActivationEntry_Proxy_Caption", Culture); } }
        internal static string ActivationEntry_Proxy_Password_Lbl { get { return ResourceManager.GetString("ActivationEntry_Proxy_Password_Lbl", Culture); } }
        internal static string ActivationEntry_Proxy_Port_Lbl { get { return ResourceManager.GetString("ActivationEntry_Proxy_Port_Lbl", Culture); } }
        internal static string ActivationEntry_Proxy_UseAuthentication_Lbl { get { return ResourceManager.GetString("ActivationEntry_Proxy_UseAuthentication_Lbl", Culture); } }
        internal static string ActivationEntry_Proxy_Username_Lbl { get { return ResourceManager.GetString("ActivationEntry_Proxy_Username_Lbl", Culture); } }
        internal static string ActivationOffline_ActivationURL { get { return ResourceManager.GetString("ActivationOffline_ActivationURL", Culture); } }
        internal static string ActivationOffline_Caption { get { return ResourceManager.GetString("ActivationOffline_Caption", Culture); } }
        internal static string ActivationOffline_Directions_Step2 { get { return ResourceManager.GetString("ActivationOffline_Directions_Step2", Culture); } }
        internal static string ActivationOffline_Directions_Step3 { get { return ResourceManager.GetString("ActivationOffline_Directions_Step3", Culture); } }
        internal static string ActivationOffline_Directions_Step4 { get { return ResourceManager.GetString("ActivationOffline_Directions_Step4", Culture); } }
        internal static string ActivationOffline_Directions_Step4_Substep1_format { get { return ResourceManager.GetString("ActivationOffline_Directions_Step4_Substep1_format", Culture); } }
        internal static string ActivationOffline_Directions_Step4_Substep3 { get { return ResourceManager.GetString("ActivationOffline_Directions_Step4_Substep3", Culture); } }
        internal static string ActivationOffline_Directions_Step5 { get { return ResourceManager.GetString("ActivationOffline_Directions_Step5", Culture); } }
        internal static string ActivationOffline_MachineIDBtn_Label { get { return ResourceManager.GetString("ActivationOffline_MachineIDBtn_Label", Culture); } }
        internal static string ActivationOffline_SubCaption { get { return ResourceManager.GetString("ActivationOffline_SubCaption", Culture); } }
        internal static string ActivationResult_Message_Failure { get { return ResourceManager.GetString("ActivationResult_Message_Failure", Culture); } }
        internal static string ActivationResult_Message_Failure_Support { get { return ResourceManager.GetString("ActivationResult_Message_Failure_Support", Culture); } }
        internal static string ActivationResult_Message_Success { get { return ResourceManager.GetString("ActivationResult_Message_Success", Culture); } }
        internal static string ActivationResult_Result_Failure { get { return ResourceManager.GetString("ActivationResult_Result_Failure", Culture); } }
        internal static string ActivationResult_Result_Success { get { return ResourceManager.GetString("ActivationResult_Result_Success", Culture); } }
        internal static string ActivationResult_Result_Success_Format { get { return ResourceManager.GetString("ActivationResult_Result_Success_Format", Culture); } }
        internal static string ActivationWizard_BackBtn_Lbl { get { return ResourceManager.GetString("ActivationWizard_BackBtn_Lbl", Culture); } }
        internal static string ActivationWizard_Cancel_Lbl { get { return ResourceManager.GetString("ActivationWizard_Cancel_Lbl", Culture); } }
        internal static string ActivationWizard_Finish_Lbl { get { return ResourceManager.GetString("ActivationWizard_Finish_Lbl", Culture); } }
        internal static string ActivationWizard_NextBtn_Lbl { get { return ResourceManager.GetString("ActivationWizard_NextBtn_Lbl", Culture); } }
        internal static string BuyNowURL_Format { get { return ResourceManager.GetString("BuyNowURL_Format", Culture); } }
        internal static string CustomerPortalURL { get { return ResourceManager.GetString("CustomerPortalURL", Culture); } }
        internal static string DeactivationWizard_NextButtonLabel { get { return ResourceManager.GetString("DeactivationWizard_NextButtonLabel", Culture); } }
        internal static string DeactivationWizard_Title { get { return ResourceManager.GetString("DeactivationWizard_Title", Culture); } }
        internal static string LICFCODE_AK0_10 { get { return ResourceManager.GetString("LICFCODE_AK0_10", Culture); } }
        internal static string LICFCODE_AK0_11 { get { return ResourceManager.GetString("LICFCODE_AK0_11", Culture); } }
        internal static string LICFCODE_AK0_12 { get { return ResourceManager.GetString("LICFCODE_AK0_12", Culture); } }
        internal static string LICFCODE_AK0_13 { get { return ResourceManager.GetString("LICFCODE_AK0_13", Culture); } }
        internal static string LICFCODE_AK0_14 { get { return ResourceManager.GetString("LICFCODE_AK0_14", Culture); } }
        internal static string LICFCODE_AK0_15 { get { return ResourceManager.GetString("LICFCODE_AK0_15", Culture); } }
        internal static string LICFCODE_AK0_16 { get { return ResourceManager.GetString("LICFCODE_AK0_16", Culture); } }
        internal static string LICFCODE_AK0_17 { get { return ResourceManager.GetString("LICFCODE_AK0_17", Culture); } }
        internal static string LICFCODE_AK0_18 { get { return ResourceManager.GetString("LICFCODE_AK0_18", Culture); } }
        internal static string LICFCODE_AK0_19 { get { return ResourceManager.GetString("LICFCODE_AK0_19", Culture); } }
        internal static string LICFCODE_AK0_20 { get { return ResourceManager.GetString("LICFCODE_AK0_20", Culture); } }
        internal static string LICFCODE_AK0_21 { get { return ResourceManager.GetString("LICFCODE_AK0_21", Culture); } }
        internal static string LICFCODE_AK0_22 { get { return ResourceManager.GetString("LICFCODE_AK0_22", Culture); } }
        internal static string LICFCODE_AK0_23 { get { return ResourceManager.GetString("LICFCODE_AK0_23", Culture); } }
        internal static string LICFCODE_AK0_24 { get { return ResourceManager.GetString("LICFCODE_AK0_24", Culture); } }
        internal static string LICFCODE_AK0_25 { get { return ResourceManager.GetString("LICFCODE_AK0_25", Culture); } }
        internal static string LICFCODE_AK0_26 { get { return ResourceManager.GetString("LICFCODE_AK0_26", Culture); } }
        internal static string LICFCODE_AK0_27 { get { return ResourceManager.GetString("LICFCODE_AK0_27", Culture); } }
        internal static string LICFCODE_AK0_28 { get { return ResourceManager.GetString("LICFCODE_AK0_28", Culture); } }
        internal static string LICFCODE_AK0_29 { get { return ResourceManager.GetString("LICFCODE_AK0_29", Culture); } }
        internal static string LICFCODE_AK0_3 { get { return ResourceManager.GetString("LICFCODE_AK0_3", Culture); } }
        internal static string LICFCODE_AK0_30 { get { return ResourceManager.GetString("LICFCODE_AK0_30", Culture); } }
        internal static string LICFCODE_AK0_31 { get { return ResourceManager.GetString("LICFCODE_AK0_31", Culture); } }
        internal static string LICFCODE_AK0_32 { get { return ResourceManager.GetString("LICFCODE_AK0_32", Culture); } }
        internal static string LICFCODE_AK0_4 { get { return ResourceManager.GetString("LICFCODE_AK0_4", Culture); } }
        internal static string LICFCODE_AK0_5 { get { return ResourceManager.GetString("LICFCODE_AK0_5", Culture); } }
        internal static string LICFCODE_AK0_6 { get { return ResourceManager.GetString("LICFCODE_AK0_6", Culture); } }
        internal static string LICFCODE_AK0_7 { get { return ResourceManager.GetString("LICFCODE_AK0_7", Culture); } }
        internal static string LICFCODE_AK0_8 { get { return ResourceManager.GetString("LICFCODE_AK0_8", Culture); } }
        internal static string LICFCODE_AK0_9 { get { return ResourceManager.GetString("LICFCODE_AK0_9", Culture); } }
        internal static string LICFCODE_DAK0_1 { get { return ResourceManager.GetString("LICFCODE_DAK0_1", Culture); } }
        internal static string LICFCODE_RGWZ_01 { get { return ResourceManager.GetString("LICFCODE_RGWZ_01", Culture); } }
        internal static string LICFCODE_RGWZ_02 { get { return ResourceManager.GetString("LICFCODE_RGWZ_02", Culture); } }
        internal static string LICFCODE_RGWZ_03 { get { return ResourceManager.GetString("LICFCODE_RGWZ_03", Culture); } }
        internal static string LICFCODE_RGWZ_04 { get { return ResourceManager.GetString("LICFCODE_RGWZ_04", Culture); } }
        internal static string LICFCODE_RGWZ_05 { get { return ResourceManager.GetString("LICFCODE_RGWZ_05", Culture); } }
        internal static string LICFCODE_RGWZ_06 { get { return ResourceManager.GetString("LICFCODE_RGWZ_06", Culture); } }
        internal static string LICFCODE_RGWZ_07 { get { return ResourceManager.GetString("LICFCODE_RGWZ_07", Culture); } }
        internal static string LICFCODE_VB0_21 { get { return ResourceManager.GetString("LICFCODE_VB0_21", Culture); } }
        internal static string LICFCODE_VB0_22 { get { return ResourceManager.GetString("LICFCODE_VB0_22", Culture); } }
        internal static string LICMCODE_TM0_1 { get { return ResourceManager.GetString("LICMCODE_TM0_1", Culture); } }
        internal static string LICMCODE_TM0_2 { get { return ResourceManager.GetString("LICMCODE_TM0_2", Culture); } }
        internal static string PrivacyStatement { get { return ResourceManager.GetString("PrivacyStatement", Culture); } }
        internal static string PrivacyStatementURL { get { return ResourceManager.GetString("PrivacyStatementURL", Culture); } }
        internal static Bitmap SPLASH_BANNER { get { return (Bitmap)ResourceManager.GetObject("SPLASH_BANNER", Culture); } }
        internal static string Splash_Button_BuyNow { get { return ResourceManager.GetString("Splash_Button_BuyNow", Culture); } }
        internal static string Splash_Button_Continue_Eval { get { return ResourceManager.GetString("Splash_Button_Continue_Eval", Culture); } }
        internal static string Splash_Button_Continue_Free { get { return ResourceManager.GetString("Splash_Button_Continue_Free", Culture); } }
        internal static string Splash_Button_Continue_Temp { get { return ResourceManager.GetString("Splash_Button_Continue_Temp", Culture); } }
        internal static string Splash_Button_FreeTool { get { return ResourceManager.GetString("Splash_Button_FreeTool", Culture); } }
        internal static string Splash_Eval_Ext_DaysLeftFormat { get { return ResourceManager.GetString("Splash_Eval_Ext_DaysLeftFormat", Culture); } }
        internal static string Splash_Eval_Ext_Expired { get { return ResourceManager.GetString("Splash_Eval_Ext_Expired", Culture); } }
        internal static string Splash_Eval_Initial_DaysLeftFormat { get { return ResourceManager.GetString("Splash_Eval_Initial_DaysLeftFormat", Culture); } }
        internal static string Splash_Eval_Initial_Expired { get { return ResourceManager.GetString("Splash_Eval_Initial_Expired", Culture); } }
        internal static string Splash_FreeTool_Caption { get { return ResourceManager.GetString("Splash_FreeTool_Caption", Culture); } }
        internal static string Splash_NoLicense { get { return ResourceManager.GetString("Splash_NoLicense", Culture); } }
        internal static string Splash_TempKey_DaysLeftFormat { get { return ResourceManager.GetString("Splash_TempKey_DaysLeftFormat", Culture); } }
        internal static string Splash_Title_Format { get { return ResourceManager.GetString("Splash_Title_Format", Culture); } }
        internal static string SupportTicketURL { get { return ResourceManager.GetString("SupportTicketURL", Culture); } }
        internal static string UserRegistration_ProvideValidEmail_Format { get { return ResourceManager.GetString("UserRegistration_ProvideValidEmail_Format", Culture); } }
        internal static Bitmap WIZARD_SIDEBAR { get { return (Bitmap)ResourceManager.GetObject("WIZARD_SIDEBAR", Culture); } }
        internal static Bitmap animated_loading_graphic { get { return (Bitmap)ResourceManager.GetObject("animated_loading_graphic", Culture); } }
        internal static Bitmap button_x_03 { get { return (Bitmap)ResourceManager.GetObject("button_x_03", Culture); } }
        internal static Bitmap button_x_03_mouseover { get { return (Bitmap)ResourceManager.GetObject("button_x_03_mouseover", Culture); } }
        internal static Bitmap check_16x16 { get { return (Bitmap)ResourceManager.GetObject("check_16x16", Culture); } }
        internal static Bitmap orange_about_header_374x50 { get { return (Bitmap)ResourceManager.GetObject("orange_about_header_374x50", Culture); } }
        internal static Bitmap stop_noborder_16x16 { get { return (Bitmap)ResourceManager.GetObject("stop_noborder_16x16", Culture); } }
    }
}
