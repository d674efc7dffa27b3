/*
 * Lists the SNMPv3 privacy choices: none, DES-56 or three AES key sizes.
 */
namespace ValteMex.NTM.Common.Enums.Credentials
{
    public enum SnmpV3PrivacyMethod
    {
        None,

        Des56,

        Aes128,

        Aes192,

        Aes256
    }
}
