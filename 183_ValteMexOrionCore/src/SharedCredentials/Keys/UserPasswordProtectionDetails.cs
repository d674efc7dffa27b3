/*
 * Salt, iteration count and IV needed to derive the password key again and decrypt.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class UserPasswordProtectionDetails : ProtectionDetails
    {
        public byte[] Salt { get; set; }
        public int IterationCount { get; set; }
        public byte[] IV { get; set; }
    }
}
