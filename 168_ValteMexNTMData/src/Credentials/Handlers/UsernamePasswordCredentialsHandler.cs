/*
 * Handles username/password credentials on top of IUsernamePasswordDataAccessor, which it takes
 * from the factory on each call. It follows the SNMPv3 handler, with two differences: storing has
 * no type check before the accessor call, and name lookups also key on the VIM flag. Store, get,
 * list, delete and clear wrap accessor exceptions in DataException. GetCredentialId and UpdateById
 * let them through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.NTM.Data.DAL.Credentials.Contracts;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Data.Credentials.Handlers
{
    internal class UsernamePasswordCredentialsHandler : ICredentialsHandler
    {
        private readonly DataAccessorsFactoryBase _factory;

        public UsernamePasswordCredentialsHandler(DataAccessorsFactoryBase factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Types are matched exactly, so only UsernameCredentials itself passes the checks below,
        /// not a subclass or the base Credential.
        /// </summary>
        public List<Type> KnownTypes => new List<Type>
            {
                typeof(UsernameCredentials)
            };

        public void StoreCredentials(List<Credential> credentials)
        {
            // No type check comes first. A non-UsernameCredentials element makes Cast throw
            // InvalidCastException inside the try, which surfaces as DataException. ToList
            // finishes before the accessor is called, so nothing is stored in that case. Null
            // elements pass Cast and reach the accessor.
            var dataAccessor = _factory.GetDataAccessor<IUsernamePasswordDataAccessor>();

            try
            {
                dataAccessor.StoreUsernameCredentials(credentials.Cast<UsernameCredentials>().ToList());
            }
            catch (Exception exception)
            {
                throw new DataException("Error storing Username credentials.", exception);
            }
        }

        public T GetCredential<T>(int credentialId) where T : Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            var dataAccessor = _factory.GetDataAccessor<IUsernamePasswordDataAccessor>();

            try
            {
                // With T pinned to UsernameCredentials, the as cast gives null only when the
                // accessor returns null.
                return dataAccessor.GetCredentialsById(credentialId) as T;
            }
            catch (Exception exception)
            {
                throw new DataException($"Cannot retrieve Username credentials with ID = {credentialId}", exception);
            }
        }

        public List<T> GetCredentialsList<T>() where T :  Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            var dataAccessor = _factory.GetDataAccessor<IUsernamePasswordDataAccessor>();

            try
            {
                // Passing true includes VIM credentials, so the list holds both kinds. Enumeration
                // runs in ToList inside the try, so read failures are wrapped too.
                return
                    dataAccessor.GetAllStoredCredentials(true)
                                .Cast<T>()
                                .ToList();
                
            }
            catch (Exception exception)
            {
                throw new DataException("Cannot retrieve Username/Password credentials.", exception);
            }
        }

        public void DeleteCredential<T>(int id) where T : Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            var dataAccessor = _factory.GetDataAccessor<IUsernamePasswordDataAccessor>();

            try
            {
                dataAccessor.DeleteCredential(id);
            }
            catch (Exception exception)
            {
                throw new DataException($"Cannot delete Username credentials with ID = {id}.", exception);
            }
        }

        public void ClearCredentials<T>() where T : Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            var dataAccessor = _factory.GetDataAccessor<IUsernamePasswordDataAccessor>();

            try
            {
                dataAccessor.ClearCredentials();
            }
            catch (Exception exception)
            {
                throw new DataException("Cannot clear Username/Password credentials", exception);
            }
        }


        public int GetCredentialId(Credential orphanedCredential)
        {
            // A null argument fails on GetType before any ArgumentException can be thrown.
            if (!KnownTypes.Contains(orphanedCredential.GetType()))
            {
                throw new ArgumentException("T");
            }

            var usernameCredential = orphanedCredential as UsernameCredentials;
            if (usernameCredential == null)
            {
                throw new ArgumentException("orphanedCredential");
            }

            // Name and IsVimCredential together select the row, so a VIM credential and a non-VIM
            // credential that share a name resolve to different ids. Errors from this call are not
            // wrapped.
            var dbCredentter = _factory.GetDataAccessor<IUsernamePasswordDataAccessor>().GetCredentialByName(orphanedCredential.Name, usernameCredential.IsVimCredential);
            if (dbCredentter == null)
            {
                throw new ArgumentException($"No such credentials in data storage for credential name '{usernameCredential.Name}'.");
            }

            // Returns 0 when the stored row's ID has no value.
            return dbCredentter.ID.GetValueOrDefault();
        }

        public void UpdateById(Credential credential)
        {
            if (!KnownTypes.Contains(credential.GetType()))
            {
                throw new ArgumentException("T");
            }

            var userCredential = credential as UsernameCredentials;

            if (userCredential == null)
            {
                throw new ArgumentException("orphanedCredential");
            }
            // Accessor exceptions from this call reach the caller unchanged.
            _factory.GetDataAccessor<IUsernamePasswordDataAccessor>().UpdateById(userCredential);
        }
    }
}
