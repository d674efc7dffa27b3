namespace ValteMex.Orion.Core.Common.DALs
{
    public static class NodeSettingsNames
    {
        /// <summary>
        /// Setting name under which WMI credentials are stored for a node.
        /// </summary>
        private const string WmiCredentialName = "WMICredential";
        public static string WmiCredentialSettingName
        {
            get
            {
                return WmiCredentialName;
            }
        }
    }
}
