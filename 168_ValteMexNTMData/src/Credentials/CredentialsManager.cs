/*
 * Routes credential operations to type-specific handlers. Each call picks the first handler in
 * Handlers whose KnownTypes contains the credential's runtime type, or the generic argument. It
 * forwards the call to that handler and throws UnknownCredentialException when no handler matches.
 * StoreCredentials checks the whole batch before storing anything, then splits it by runtime type
 * so each handler receives only credentials of types it listed. Handlers starts empty and must be
 * filled, as the builder does, before any operation can succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.Data.Credentials.Handlers;
using ValteMex.NTM.Data.Exceptions;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Data.Credentials
{

    internal class CredentialsManager : ICredentialsManager
    {

        private static readonly Log Log = new Log();

        public List<ICredentialsHandler> Handlers { get; private set; }

        public CredentialsManager()
        {
            Log.Info("Instantiating CredentialsManager.");
            Handlers = new List<ICredentialsHandler>();
        }

        public void StoreCredentials(List<Credential> credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentException("credentials");
            }

            // allTypes is a deferred query, so the KnownTypes of every handler is enumerated again
            // for each credential checked below.
            var allTypes = Handlers.SelectMany(h => h.KnownTypes);

            // Matching is on exact runtime type, so a subclass of a known type counts as unknown.
            // One unknown credential rejects the whole list, while an empty list passes and stores
            // nothing.
            var unknownCredential = credentials.FirstOrDefault(c => !allTypes.Contains(c.GetType()));
            if (unknownCredential != null)
            {
                throw new UnknownCredentialException(
                    String.Format("Unknown type '{0}' for credential name '{1}'.", unknownCredential.GetType().Name,
                                  unknownCredential.Name));
            }

            // There is one group per distinct runtime type. For example, three credentials of
            // types A, A and B give two groups and two handler calls.
            var groups = from c in credentials
                         group c by c.GetType();

            foreach (var group in groups)
            {
                // First cannot fail here, because the check above proved that some handler lists
                // every type present. If two handlers list the same type, the earlier one in
                // Handlers wins.
                var handler = Handlers.First(h => h.KnownTypes.Contains(group.Key));
                handler.StoreCredentials(group.ToList());
            }
        }

        /// <summary>
        /// The handler is chosen by the generic argument rather than by a stored object, so
        /// TCredential must equal a type in some handler's KnownTypes.
        /// </summary>
        public TCredential GetCredential<TCredential>(int credentialId) where TCredential : Credential
        {
            var handler = Handlers.FirstOrDefault(h => h.KnownTypes.Contains(typeof(TCredential)));

            if (handler == null)
            {
                throw new UnknownCredentialException();
            }

            return handler.GetCredential<TCredential>(credentialId);
        }

        public List<TCredential> GetCredentialsList<TCredential>() where TCredential : Credential
        {
            var handler = Handlers.FirstOrDefault(h => h.KnownTypes.Contains(typeof(TCredential)));

            if (handler == null)
            {
                throw new UnknownCredentialException();
            }

            // ToList hands the caller a new list built from whatever the handler returned.
            return handler.GetCredentialsList<TCredential>().ToList();
        }

        public void DeleteCredential<TCredential>(int id) where TCredential : Credential
        {
            var handler = Handlers.FirstOrDefault(h => h.KnownTypes.Contains(typeof(TCredential)));

            if (handler == null)
            {
                throw new UnknownCredentialException();
            }

            handler.DeleteCredential<TCredential>(id);
        }

        public void ClearCredentials<TCredential>() where TCredential : Credential
        {
            var handler = Handlers.FirstOrDefault(h => h.KnownTypes.Contains(typeof(TCredential)));

            if (handler == null)
            {
                throw new UnknownCredentialException();
            }

            handler.ClearCredentials<TCredential>();
        }

        /// <summary>
        /// Unlike the generic methods, this method and UpdateById choose the handler by the
        /// argument's runtime type. A null argument fails on GetType before any handler is
        /// consulted.
        /// </summary>
        public int GetCredentialId(Credential orphanedCredential)
        {
            var handler = Handlers.FirstOrDefault(h => h.KnownTypes.Contains(orphanedCredential.GetType()));

            if (handler == null)
            {
                throw new UnknownCredentialException();
            }

            return handler.GetCredentialId(orphanedCredential);
        }

        public void UpdateById(Credential credential)
        {
            var handler = Handlers.FirstOrDefault(h => h.KnownTypes.Contains(credential.GetType()));

            if (handler == null)
            {
                throw new UnknownCredentialException();
            }

            handler.UpdateById(credential);
        }
    }
}
