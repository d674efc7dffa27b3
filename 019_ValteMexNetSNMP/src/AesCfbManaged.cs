/*
 * Holds two types with no cryptographic behaviour: an exception with only a parameterless
 * constructor, and a class whose single property reads the FIPS restriction flag from a shared
 * helper on each access.
 */
using System;
using System.Security.Cryptography;

namespace ValteMex.Net.SNMP
{
    [Serializable]
    [Obsolete("Kept only for API compatibility. Not thrown anymore.")]
    public class AesCfbException : Exception
    {
        public AesCfbException() : base() { }
    }

    [Obsolete("Do not use! Kept only for binary compatibility with single call from NCM.")]
    public class AesCfbOpenSSL
    {
        [Obsolete("Do not use! Determine the FIPS mode on your own.")]
        public bool FIPSMode => ValteMex.Common.Utility.FIPSHelper.FIPSRestrictionEnabled;
        
        public AesCfbOpenSSL()
        {
        }
    }
}
