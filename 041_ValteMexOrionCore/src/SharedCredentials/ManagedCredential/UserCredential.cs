namespace ValteMex.Orion.Core.SharedCredentials.ManagedCredential
{
    /// <summary>
    /// A user's credential saved in the Windows credential store, as named by ICredentialManager
    /// (which nothing implements or calls yet).
    /// </summary>
    internal class UserCredential
    {
    }
}
