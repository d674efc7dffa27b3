namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal interface IKeyManager
    {
        /// <summary>
        /// Gets the key with the given <paramref name="keyId"/>, if it exists
        /// </summary>
        Key GetKey(int keyId);

        /// <summary>
        /// Gets the Key to use for the given <paramref name="purpose"/>. This method ensures this key exists; if the key
        /// doesn't already exist, an implementation should create one in the server's database.
        /// </summary>
        Key GetKeyForPurpose(string purpose);

        /// <summary>
        /// Called with the plaintext password, which is used to protect this user's copies.
        /// </summary>
        void OnAdminLogin(string username, string password);

        void OnAdminRemoved(string username);

        /// <summary>
        /// KeyManager throws NotSupportedException here.
        /// </summary>
        void ReplaceMasterKey();
    }
}
