/*
 * Serves the SNMP v2 credential type for the manager by forwarding each operation to an
 * ISnmpV2DataAccessor fetched from the factory on every call. The generic methods first check that
 * the type argument is SnmpCredentialsV2 and throw ArgumentException otherwise. Store, get, list,
 * delete and clear wrap any accessor failure in a DataException that keeps the original as inner
 * exception. GetCredentialId locates a stored record by community string and name, and UpdateById
 * passes the credential to the accessor without that wrapping.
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
    internal class SnmpV2CredentialsHandler : ICredentialsHandler
    {
        private readonly DataAccessorsFactoryBase _factory;

        public SnmpV2CredentialsHandler(DataAccessorsFactoryBase factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// A new one-element list is built on each read, so changing the returned list does not
        /// change what this handler claims.
        /// </summary>
        public List<Type> KnownTypes
        {
            get { return new List<Type>() { typeof(SnmpCredentialsV2) }; }
        }

        public void StoreCredentials(List<Credential> credentials)
        {
            ISnmpV2DataAccessor snmpV2DataAccessor = _factory.GetDataAccessor<ISnmpV2DataAccessor>();
            try
            {
                // Cast throws InvalidCastException for any element that is not an
                // SnmpCredentialsV2. Because ToList enumerates inside the try, that surfaces as a
                // DataException.
                snmpV2DataAccessor.StoreSnmpV2Credentials(credentials.Cast<SnmpCredentialsV2>().ToList());
            }
            catch (Exception e)
            {
                throw new DataException("Error storing SNMP v2 credentials.", e);
            }
        }

        public T GetCredential<T>(int credentialId) where T : Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            // The accessor is fetched outside the try, here and in the other methods, so a factory
            // failure reaches the caller unwrapped.
            ISnmpV2DataAccessor snmpV2DataAccessor = _factory.GetDataAccessor<ISnmpV2DataAccessor>();
            try
            {
                object result = snmpV2DataAccessor.GetCredentialsById(credentialId);
                // as yields null instead of throwing when the accessor's object is not a T.
                return result as T;
            }
            catch (Exception e)
            {
                throw new DataException(String.Format("Cannot retrieve SNMPv2 credentials with ID = {0}.", credentialId), e);
            }
        }

        public List<T> GetCredentialsList<T>() where T : Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            ISnmpV2DataAccessor snmpV2DataAccessor = _factory.GetDataAccessor<ISnmpV2DataAccessor>();
            try
            {
                IEnumerable<SnmpCredentialsV2> result = snmpV2DataAccessor.GetAllStoredCredentials();
                // T is known to be SnmpCredentialsV2 at this point. A null result from the
                // accessor would make Cast throw inside the try, which becomes a DataException.
                return result.Cast<T>().ToList();
            }
            catch (Exception e)
            {
                throw new DataException("Cannot retrieve SNMPv2 credentials.", e);
            }
        }

        public void DeleteCredential<T>(int id) where T : Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            ISnmpV2DataAccessor snmpV2DataAccessor = _factory.GetDataAccessor<ISnmpV2DataAccessor>();
            try
            {
                snmpV2DataAccessor.DeleteCredential(id);
            }
            catch (Exception e)
            {
                throw new DataException(String.Format("Cannot delete SNMP v2 credentials with ID = {0}.", id), e);
            }
        }

        public void ClearCredentials<T>() where T : Credential
        {
            if (!KnownTypes.Contains(typeof(T)))
            {
                throw new ArgumentException("T");
            }

            ISnmpV2DataAccessor snmpV2DataAccessor = _factory.GetDataAccessor<ISnmpV2DataAccessor>();
            try
            {
                snmpV2DataAccessor.ClearCredentials();
            }
            catch (Exception e)
            {
                throw new DataException("Cannot clear SNMP v2 credentials.", e);
            }
        }

        /// <summary>
        /// Resolves the stored ID of a credential by first narrowing stored records by community
        /// string, then taking the first with the same Name. For example, community "public" with
        /// name "Core" returns the ID of the first stored "public" record named "Core".
        /// </summary>
        public int GetCredentialId(Credential orphanedCredential)
        {
            if (!KnownTypes.Contains(orphanedCredential.GetType()))
            {
                throw new ArgumentException("T");
            }

            var c = orphanedCredential as SnmpCredentialsV2;

            if (c == null)
            {
                throw new ArgumentException("orphanedCredential");
            }

            // This accessor call sits outside any try, so its exceptions propagate unwrapped.
            var existing = _factory.GetDataAccessor<ISnmpV2DataAccessor>().GetAllStoredCredentialsByCommunity(new List<string>() {c.Community});

            // An empty community match and a missing name match raise the same ArgumentException
            // message.
            if (existing == null || existing.Count == 0)
            {
                throw new ArgumentException(string.Format("No such credentials in data storage for credential name '{0}'.", c.Name));
            }

            var credential = (Credential)existing.FirstOrDefault(ec => ec.Name == c.Name);

            if (credential == null)
            {
                throw new ArgumentException(string.Format("No such credentials in data storage for credential name '{0}'.", c.Name));
            }

            // A matched record whose ID is null gives 0 rather than an exception.
            return credential.ID ?? 0;
        }

        public void UpdateById(Credential credential)
        {
            if (!KnownTypes.Contains(credential.GetType()))
            {
                throw new ArgumentException("T");
            }

            var c = credential as SnmpCredentialsV2;

            if (c == null)
            {
                throw new ArgumentException("orphanedCredential");
            }

            _factory.GetDataAccessor<ISnmpV2DataAccessor>().UpdateById(c);
        }
    }
}
