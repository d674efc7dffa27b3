/*
 * Salt, iteration count and IV produced when a key is encrypted with a password, and needed again
 * to decrypt it.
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
