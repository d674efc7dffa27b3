/*
 * Groups string constants naming database columns, with one nested static class per table, so
 * data-access code refers to a column through a constant instead of a repeated literal. Each value
 * is the column name exactly as the code must send it.
 */
namespace ValteMex.NTM.Data.Constants
{
    /// <summary>
    /// The outer class is internal and holds only the nested classes, so these constants can be
    /// used only inside this assembly.
    /// </summary>
    internal class ColumnNames
    {
        public static class PortItems
        {
            public const string STPRECORDID = "STPRecordId";
            public const string PORTID = "PortId";
            public const string DESIGNATEDBRIDGE = "DesignatedBridge";
            public const string DESIGNATEDPORT = "DesignatedPort";
            public const string DESIGNATEDROOT = "DesignatedRoot";
            public const string ISENABLED = "IsEnabled";
            public const string PORTSTATE = "PortState";
        }

        /// <summary>
        /// This table and the username/password table both have a UserMappingId column, which the
        /// SNMPv3 table has no constant for.
        /// </summary>
        public static class SnmpV2CredentialTable
        {
            public const string ID = "Id";
            public const string CREDENTIALNAME = "CredentialName";
            public const string COMMUNITY = "Community";
            public const string USERMAPPINGID = "UserMappingId";
        }

        /// <summary>
        /// The key column here is CredentialID, not the Id used by the other credential tables.
        /// </summary>
        public static class SnmpV3CredentialsTable
        {
            public const string ID = "CredentialID";
            public const string NAME = "CredentialName";
            public const string USERNAME = "SNMPV3Username";
            public const string CONTEXT = "SNMPV3Context";
            public const string PRIVACYMETHOD = "SNMPV3PrivMethod";
            public const string PRIVACYKEY = "SNMPV3PrivKey";
            public const string PRIVACYKEYISPASSWORD = "SNTLI7IrazCemJoJxn";
            public const string AUTHENTICATIONMETHOD = "SNMPV3AuthMethod";
            public const string AUTHENTICATIONKEY = "SNMPV3AuthKey";
            public const string AUTHENTICATIONKEYISPASSWORD = "SNWUG2OwduUdsDcSpc";
        }

        public static class StpRecords
        {
            public const string ID = "Id";
            public const string BRIDGEID = "BridgeId";
            public const string NODEID = "NodeId";
        }

        /// <summary>
        /// The class name is spelled as it stands, and referencing code must use that exact
        /// spelling.
        /// </summary>
        public static class UsernamePasswordCredentailsTable
        {
            public const string ID = "Id";
            public const string CREDENTIALNAME = "CredentialName";
            public const string USERNAME = "UserName";
            public const string PASSWORD = "Password";
            public const string ISVIMCREDENTIALS = "IsVIMCredentials";
            public const string USERMAPPINGID = "UserMappingId";
        }
    }
}
