namespace ValteMex.Orion.Security.KeyManagement
{
    /// <summary>
    /// Contains a key in a specific format, protected and ready to be writen to a persistent storage.
    /// </summary>
    internal class KeyRecord
    {
        internal int KeyId { get; set; }
        internal byte[] EncryptedData { get; set; }
    }
}
