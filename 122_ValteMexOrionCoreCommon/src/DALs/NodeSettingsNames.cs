/*
 * Exposes, through read-only properties, the fixed setting names under which a node's WMI
 * credential and its read-only and read-write SNMP credential IDs are stored.
 */
namespace ValteMex.Orion.Core.Common.DALs
{
    public static class NodeSettingsNames
    {
        private const string WmiCredentialName = "WMICredential";
        private const string RoSnmpCredentialName = "ROSNMPCredentialID";
        private const string RwSnmpCredentialName = "RWSNMPCredentialID";

        /// <summary>
        /// The node settings that hold the IDs of a node's SNMPv3 read-only and read-write credentials.
        /// </summary>
        public static string RoSnmpCredentialSettingName
        {
            get
            {
                return RoSnmpCredentialName;
            }
        }

        public static string RwSnmpCredentialSettingName
        {
            get
            {
                return RwSnmpCredentialName;
            }
        }
        /// <summary>
        /// Each property returns its private constant, so every caller sees one name per setting.
        /// </summary>
        public static string WmiCredentialSettingName
        {
            get
            {
                return WmiCredentialName;
            }
        }
    }
}
