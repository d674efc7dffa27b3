/*
 * Converts SNMP settings between the shared model enums, the SNMP library's enums, plain version
 * numbers and free text such as configuration or user input. The enum-to-enum and enum-to-number
 * mappings throw ArgumentOutOfRangeException for any value they do not list. The string parsers
 * are lenient: they upper-case the text invariantly and fall back to a None member for anything
 * they do not recognise.
 */
using System;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    public static class SNMPUtility
    {
        public static int MapSnmpVersion(SNMPVersion sNMPVersion)
        {
            switch (sNMPVersion)
            {
                case SNMPVersion.SNMP1:
                    return 1;
                case SNMPVersion.SNMP2c:
                    return 2;
                case SNMPVersion.SNMP3:
                    return 3;
                // None has no version number, so it takes the same exception path as an undefined
                // enum value.
                case SNMPVersion.None: 
                default:
                    throw new ArgumentOutOfRangeException("sNMPVersion");
            }
        }

        public static SNMPAuth MapAuthType(SNMPv3AuthType sNMPv3AuthType)
        {
            switch (sNMPv3AuthType)
            {
                case SNMPv3AuthType.None:
                    return SNMPAuth.None;
                case SNMPv3AuthType.MD5:
                    return SNMPAuth.MD5;
                // The model's SHA1 corresponds to the library's plain SHA member, so the names
                // differ on the two sides of this mapping.
                case SNMPv3AuthType.SHA1:
                    return SNMPAuth.SHA;
                case SNMPv3AuthType.SHA256:
                    return SNMPAuth.SHA256;
                case SNMPv3AuthType.SHA512:
                    return SNMPAuth.SHA512;
                default:
                    throw new ArgumentOutOfRangeException("sNMPv3AuthType");
            }
        }

        public static SNMPPriv MapPrivacyType(SNMPv3PrivacyType sNMPv3PrivacyType)
        {
            switch (sNMPv3PrivacyType)
            {
                case SNMPv3PrivacyType.None:
                    return SNMPPriv.None;
                case SNMPv3PrivacyType.DES56:
                    return SNMPPriv.DES56;
                case SNMPv3PrivacyType.AES128:
                    return SNMPPriv.AES128;
                case SNMPv3PrivacyType.AES192:
                    return SNMPPriv.AES192;
                case SNMPv3PrivacyType.AES256:
                    return SNMPPriv.AES256;
                default:
                    throw new ArgumentOutOfRangeException("sNMPv3PrivacyType");
            }
        }

        public static SNMPv3PrivacyType MapSnmpV3PrivacyType(string privacyType)
        {
            // ToUpperInvariant makes matching case-insensitive, so "aes128" parses as AES128. A
            // null string throws NullReferenceException here rather than returning None.
            switch (privacyType.ToUpperInvariant())
            {
                case "DES56":
                    return SNMPv3PrivacyType.DES56;
                case "AES128":
                    return SNMPv3PrivacyType.AES128;
                case "AES192":
                    return SNMPv3PrivacyType.AES192;
                case "AES256":
                    return SNMPv3PrivacyType.AES256;
                // Any text not listed, including an empty string or "NONE", yields None instead of
                // throwing.
                default:
                    return SNMPv3PrivacyType.None;
            }
        }

        public static SNMPv3AuthType MapSnmpV3AuthType(string authType)
        {
            switch (authType.ToUpperInvariant())
            {
                case "MD5":
                    return SNMPv3AuthType.MD5;
                // Both "SHA" and "SHA1" select SHA1, so either spelling from input gives the same
                // authentication type.
                case "SHA":
                    return SNMPv3AuthType.SHA1;
                case "SHA1":
                    return SNMPv3AuthType.SHA1;
                case "SHA256":
                    return SNMPv3AuthType.SHA256;
                case "SHA512":
                    return SNMPv3AuthType.SHA512;
                default:
                    return SNMPv3AuthType.None;
            }
        }

        /// <summary>
        /// The same lenient parsing applies to the node's polling kind: "agent" becomes Agent, and
        /// anything else, empty text included, becomes None.
        /// </summary>
        public static NodeSubType MapNodeSubType(string nodeSubType)
        {
            switch (nodeSubType.ToUpperInvariant())
            {
                case "SNMP":
                    return NodeSubType.SNMP;
                case "ICMP":
                    return NodeSubType.ICMP;
                case "WMI":
                    return NodeSubType.WMI;
                case "AGENT":
                    return NodeSubType.Agent;
                default:
                    return NodeSubType.None;
            }
        }
    }
}
