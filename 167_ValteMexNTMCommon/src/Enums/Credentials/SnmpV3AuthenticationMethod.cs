/*
 * Lists the SNMPv3 authentication choices: none, MD5 or SHA-1.
 */
namespace ValteMex.NTM.Common.Enums.Credentials
{
    public enum SnmpV3AuthenticationMethod
    {
        None,

        Md5,

        Sha1
    }
}
