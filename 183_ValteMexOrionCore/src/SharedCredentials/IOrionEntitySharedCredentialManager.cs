/*
 * Links a credential of one type, together with a string-keyed connection profile, to an entity
 * for a named use. The entity is addressed by URI, or by numeric id and type. Deletion can
 * optionally remove a credential left orphaned.
 */
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Core.SharedCredentials
{
    public interface IOrionEntitySharedCredentialManager<TCredential> where TCredential : Credential
    {
        OrionEntityCredential<TCredential> GetCredentialsForEntity(string use, string entityUri);
        OrionEntityCredential<TCredential> GetCredentialsForEntity(string use, long entityId, string entityType);

        void AssignCredentialToEntity(string use, string entityUri, string entityType,
            OrionEntityCredential<TCredential> orionEntityCredential);

        void DeleteCredentialsForEntity(string use, string entityUri, bool deleteOrphanedCredential);
        void DeleteCredentialsForEntity(string use, string entityUri);

        bool HasCredentialsForEntity(string use, string entityUri);
    }
}
