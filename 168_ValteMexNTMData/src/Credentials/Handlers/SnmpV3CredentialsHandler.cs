/*
 * Handles SNMPv3 credentials by checking each request against KnownTypes and then delegating to an
 * ISnmpV3DataAccessor that it takes from the injected factory on every call. Store, get, list,
 * delete and clear wrap accessor exceptions in DataException, keeping the original as the inner
 * exception. GetCredentialId and UpdateById let accessor exceptions through as they are. The
 * factory is the only state, so calls have no required order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.NTM.Data.DAL.Credentials.Contracts;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Data.Credentials.Handlers
{
    public class SnmpV3CredentialsHandler : ICredentialsHandler
    {
        /// <summary>
        /// The factory is asked for an accessor inside each method, and no accessor is kept in a
        /// field.
        /// </summary>
        private readonly DataAccessorsFactoryBase _factory;

        public SnmpV3CredentialsHandler(DataAccessorsFactoryBase factory)
        {
            _factory = factory;
        }

        #region ICredentialsHandler

        /// <summary>
        /// Builds a new one-element list on each read, so callers can't change the accepted set.
        /// Types are matched exactly, so a subclass of SnmpCredentialsV3, or the base Credential,
        /// fails every check below.
        /// </summary>
        public List<Type> KnownTypes => new List<Type>
            {
                typeof(SnmpCredentialsV3)
            };

        public void StoreCredentials(List<Credential> credentials)
        {
            // Rejects the whole batch before storage is touched. For example, two V3 items plus
            // one other kind throw and store nothing. A null element also fails the is test, and
            // an empty list passes through to the accessor.
            if (credentials.Any(c => !(c is SnmpCredentialsV3)))
            {
                throw new InvalidOperationException("At least one of credentials has wrong type");
            }

            var dataAccessor = _factory.GetDataAccessor<ISnmpV3DataAccessor>();

            try
            {
                dataAccessor.StoreSnmpV3Credentials(credentials.Cast<SnmpCredentialsV3>().ToList());
            }
            catch (Exception exception)
            {
                throw new DataException("Error storing SNMP v3 credentials.", exception);
            }
        }

        public T GetCredential<T>(int credentialId) where T : Credential
        {
            // T must be exactly SnmpCredentialsV3, so asking for Credential throws here even
            // though the result would fit that type.
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            var dataAccessor = _factory.GetDataAccessor<ISnmpV3DataAccessor>();

            try
            {
                // Because T is pinned to the accessor's return type, the as cast gives null only
                // when the accessor itself returns null.
                return dataAccessor.GetCredentialById(credentialId) as T;
            }
            catch (Exception exception)
            {
                throw new DataException($"Cannot retrieve SNMPv3 credentials with ID = {credentialId}", exception);
            }
        }

        public List<T> GetCredentialsList<T>() where T :  Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            var dataAccessor = _factory.GetDataAccessor<ISnmpV3DataAccessor>();

            try
            {
                // ToList forces enumeration inside the try, so failures that occur while the
                // accessor's sequence is being read are also wrapped in DataException.
                return
                    dataAccessor.GetAllStoredCredentials()
                                .Cast<T>()
                                .ToList();
                
            }
            catch (Exception exception)
            {
                throw new DataException("Cannot retrieve SNMPv3 credentials.", exception);
            }
        }

        public void DeleteCredential<T>(int id) where T : Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            var dataAccessor = _factory.GetDataAccessor<ISnmpV3DataAccessor>();

            try
            {
                // The int the accessor returns is not checked, so this method reports no count of
                // deleted rows.
                dataAccessor.DeleteCredentialById(id);
            }
            catch (Exception exception)
            {
                throw new DataException($"Cannot delete SNMP v3 credentials with ID = {id}.", exception);
            }
        }

        public void ClearCredentials<T>() where T : Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            var dataAccessor = _factory.GetDataAccessor<ISnmpV3DataAccessor>();

            try
            {
                dataAccessor.ClearCredentials();
            }
            catch (Exception exception)
            {
                throw new DataException("Cannot clear SNMP v3 credentials.", exception);
            }
        }


        public int GetCredentialId(Credential orphanedCredential)
        {
            // This checks the instance's runtime type, not a type parameter. A null argument fails
            // on GetType before any ArgumentException can be thrown.
            if (!KnownTypes.Contains(orphanedCredential.GetType()))
            {
                throw new ArgumentException("T");
            }

            var snmpV3Credential = orphanedCredential as SnmpCredentialsV3;
            if (snmpV3Credential == null)
            {
                throw new ArgumentException("orphanedCredential");
            }

            // Looks the stored row up by Name alone, and this call sits outside any try, so
            // accessor errors reach the caller unwrapped.
            var dbCredentter = _factory.GetDataAccessor<ISnmpV3DataAccessor>().GetCredentialByName(snmpV3Credential.Name);
            if (dbCredentter == null)
            {
                throw new ArgumentException($"No such credentials in data storage for credential name '{snmpV3Credential.Name}'.");
            }

            // A stored row whose ID has no value yields 0, which callers can't tell apart from an
            // id of 0.
            return dbCredentter.ID.GetValueOrDefault();
        }

        public void UpdateById(Credential credential)
        {
            if (!KnownTypes.Contains(credential.GetType()))
            {
                throw new ArgumentException("T");
            }

            var snmpV3Credential = credential as SnmpCredentialsV3;

            if (snmpV3Credential == null)
            {
                throw new ArgumentException("orphanedCredential");
            }
            _factory.GetDataAccessor<ISnmpV3DataAccessor>().UpdateById(snmpV3Credential);
        }
        #endregion
    }
}
