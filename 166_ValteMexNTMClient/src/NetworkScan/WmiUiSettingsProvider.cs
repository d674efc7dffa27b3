/*
 * Supplies the fixed texts, step name, order value and help link data for the WMI credentials
 * scene, mostly from localized resources.
 */
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.NetworkScan
{
    internal class WmiUiSettingsProvider : ICredentialsSceneUiSettingsProvider
    {
        public string GetSceneTitle()
        {
            return Resources.LSGUICODE_IB0_22;
        }

        public string GetStepName()
        {
            // A fixed step identifier, not localized, unlike the titles.
            return "wmiCredLab";
        }

        public string GetHeaderTitle()
        {
            // Unlike the SNMP provider, the header title here comes from its own resource rather
            // than the scene title.
            return Resources.LSGUICODE_IB0_21;
        }

        public string GetHeaderText()
        {
            return Resources.LSGUICODE_IB0_24;
        }

        public int GetOrder()
        {
            // Order 1 here against 0 in the SNMP provider ranks the WMI scene relative to the SNMP
            // scene.
            return 1;
        }

        public string GetCredentialsName()
        {
            return Resources.LSGUICODE_VB0_108;
        }

        public string GetWaterMarkText()
        {
            return Resources.LSGUICOVE_VB0_109;
        }

        public string GetContextualHelpText()
        {
            return Resources.LSGUICODE_PR_3;
        }

        public string GetContextualHelpLinkText()
        {
            return Resources.LSGUICODE_PR_4;
        }

        public string GetContextualHelpLinkData()
        {
            // A fixed key for the help link, distinct from the localized link text.
            return "windowscreds";
        }
    }
}
