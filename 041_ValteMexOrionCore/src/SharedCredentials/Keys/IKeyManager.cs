/*
 * Key access by ID or by purpose, plus hooks run when an administrator logs in or is removed.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal interface IKeyManager
    {
        Key GetKey(int keyId);
        Key GetKeyForPurpose(string purpose);
        void OnAdminLogin(string username, string password);
        void OnAdminRemoved(string username);
    }
}
