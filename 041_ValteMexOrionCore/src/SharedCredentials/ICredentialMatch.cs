/*
 * Single-method contract by which a credential reports whether another credential holds the same
 * values.
 */
namespace ValteMex.Orion.Core.SharedCredentials
{
    public interface ICredentialMatch
    {
        bool Match(Credential otherCredential);
    }
}
