/*
 * Contract for passwords stored by key: read one decrypted or encrypted, set an encrypted one, or
 * remove it.
 */
namespace ValteMex.Administration.Installer.Services
{
    public interface IConfigFileEncryptionHandler
    {
        string GetDecryptedPassword(string key);

        string GetEncryptedPassword(string key);

        void SetEncryptedPassword(string key, string value);
        void RemoveEncryptedPassword(string key);
    }
}
