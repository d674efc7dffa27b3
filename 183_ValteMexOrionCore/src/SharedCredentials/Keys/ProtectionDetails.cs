/*
 * Empty base for the per-protection details stored with a key record.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal abstract class ProtectionDetails
    {
        
    }
}
