//// ReSharper disable once CheckNamespace
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal enum ProtectionType
    {
        /// <summary>
        /// The numbers are persisted in key records; changing them makes stored records unreadable.
        /// </summary>
        Key = 0,
        Certificate = 1,
        UserPassword = 2
    }
}
