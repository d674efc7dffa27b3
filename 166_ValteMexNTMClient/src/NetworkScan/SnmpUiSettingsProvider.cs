/*
 * Supplies the fixed texts, step name, order value and help link data for the SNMP credentials
 * scene, mostly from localized resources.
 */
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.NetworkScan
{
    internal class SnmpUiSettingsProvider : ICredentialsSceneUiSettingsProvider
    {
        public string GetSceneTitle()
        {
            return Resources.LSGUICODE_IB0_57;
        }

        public string GetStepName()
        {
            // A fixed step identifier, not localized, unlike the titles.
            return "snmpCredLab";
        }

        public string GetHeaderTitle()
        {
            // The header title reuses the scene title, so both always show the same text.
            return GetSceneTitle();
        }

        public string GetHeaderText()
        {
            return Resources.LSGUICODE_IB0_56;
        }

        public int GetOrder()
        {
            // Order 0 here against 1 in the WMI provider ranks the SNMP scene relative to the WMI
            // scene.
            return 0;
        }

        public string GetCredentialsName()
        {
            return Resources.LSGUICODE_VB0_104;
        }

        public string GetWaterMarkText()
        {
            return Resources.LSGUICODE_VB0_105;
        }

        public string GetContextualHelpText()
        {
            return Resources.LSGUICODE_PR_1;
        }

        public string GetContextualHelpLinkText()
        {
            return Resources.LSGUICODE_PR_2;
        }

        public string GetContextualHelpLinkData()
        {
            // A fixed key for the help link, distinct from the localized link text.
            return "snmp";
        }
    }
}
