using System;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    /// <summary>
    /// This intentionally mimics the old ValteMex.Orion.Security.CryptoHelperKeyProvider to allow us to continue to support ConfigWizard.
    /// ConfigWizard uses that provider for decrypting data prior after an upgrade but before migration.
    /// </summary>
    [Obsolete("This api should not be used except in ConfigWizard")]
    public class CryptoHelperKeyProvider
    {
        /// <summary>
        /// Must match the Purpose stored for this key. Any other string makes the lookup target a
        /// different key.
        /// </summary>
        private const string CryptoPurpose = "oldcryptohelper";
        private readonly IKeyManager _keyManager;

        public CryptoHelperKeyProvider(ISqlConnectionFactory connectionFactory) : this(new KeyManager(connectionFactory))
        {
        }

        internal CryptoHelperKeyProvider(IKeyManager keyManager)
        {
            _keyManager = keyManager ?? throw new ArgumentNullException(nameof(keyManager));
        }

        public CryptoKey GetCryptoHelperKey()
        {
            Key key = _keyManager.GetKeyForPurpose(CryptoPurpose);

            // Only the number and bytes are handed out. Protection data stays inside the key
            // manager.
            return new CryptoKey(key.KeyID, key.KeyBytes);
        }

        public class CryptoKey
        {
            internal CryptoKey(int keyId, byte[] keyBytes)
            {
                KeyId = keyId;
                // Copied so a caller altering the array cannot change the bytes in the Key it came
                // from.
                KeyBytes = (byte[])keyBytes.Clone();
            }
            public int KeyId { get; }
            public byte[] KeyBytes { get; }
        }
    }
}
