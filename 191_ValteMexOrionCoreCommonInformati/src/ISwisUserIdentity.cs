/*
 * Exposes only a user name for an identity.
 */
namespace ValteMex.Orion.Core.Common.InformationService
{
    public interface ISwisUserIdentity
    {
        string Username { get; }
    }
}
