/*
 * Lets a credential tell whether another credential holds equal values.
 */
namespace ValteMex.Orion.Core.SharedCredentials
{
    public interface ICredentialMatch
    {
        bool Match(Credential otherCredential);
    }
}
