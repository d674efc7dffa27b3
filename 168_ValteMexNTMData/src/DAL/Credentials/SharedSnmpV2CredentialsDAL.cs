/*
 * Stores SNMPv2 community credentials as managed credentials whose target has the form
 * "SnmpV2_<id>", with the community kept in the password and the name in the user name. Every
 * read, delete and clear lists the credentials that match a filter pattern read once in the
 * constructor, and reads take the id from the second underscore-separated part of each target.
 * Entries that fail to convert or parse are logged and skipped, not thrown. When storing, an entry
 * without an id gets the smallest positive id not yet taken, and ids are tracked across the batch
 * so new entries in one call never collide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.DAL.Credentials.Contracts;
using ValteMex.NTM.Security.Credentials;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.NTM.Data.DAL.Credentials
{
    internal class SharedSnmpV2CredentialsDAL : ISnmpV2DataAccessor
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Pattern passed to every EnlistWithFilter call; it is set only in the constructor, so a
        /// configuration change needs a new instance.
        /// </summary>
        private string filter;

        public SharedSnmpV2CredentialsDAL()
        {
            // Reads the "NTMSNMPv2CredsFilter" setting as a plain string, passing "SnmpV2*" as the
            // default value.
            this.filter = ConfigReader.ReadConfiguration<string>(
                "NTMSNMPv2CredsFilter",
                s => s,
                "SnmpV2*");
        }

        public int StoreSnmpV2Credentials(List<SnmpCredentialsV2> snmpV2)
        {
            if (snmpV2 == null)
            {
                throw new ArgumentException(nameof(snmpV2));
            }

            // An empty list returns 0 without listing the stored credentials.
            if (snmpV2.Count == 0)
            {
                return 0;
            }

            int updated = 0;
            // Snapshot of the ids in use; each id assigned or met below is appended, so for stored
            // ids 1, 2 and 4 two new entries get 3 and then 5.
            var snmpId = this.GetAllStoredCredentials().Where(c => c.ID.HasValue).Select(c => c.ID.Value).ToList();
            foreach (var snmp in snmpV2)
            {
                if (!snmp.ID.HasValue)
                {
                    snmp.ID = this.GetId(snmpId);
                    snmpId.Add(snmp.ID.Value);
                }
                else if (!snmpId.Contains(snmp.ID.Value))
                {
                    snmpId.Add(snmp.ID.Value);
                }

                ManagedCredential target;
                try
                {
                    target = this.SnmpV2ToManaged(snmp);
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Error during converting snmpv2 credentials. Exception: {0}", ex.ToString());
                    continue;
                }

                // An entry whose id is already stored builds the same target as the stored one,
                // which is how UpdateById reaches an existing credential.
                target.Save();
                updated++;
            }

            return updated;
        }

        public SnmpCredentialsV2 GetCredentialsById(int id)
        {
            // Linear scan over a fresh listing; an id with no match throws ArgumentException.
            var result = this.GetAllStoredCredentials().Where(c => c.ID.HasValue).FirstOrDefault(c => c.ID.Value == id);

            if (result != null)
            {
                return result;
            }

            throw new ArgumentException(nameof(id));
        }

        public void UpdateById(SnmpCredentialsV2 credentials)
        {
            if (!credentials.ID.HasValue)
            {
                throw new InvalidOperationException("Credentials can't be updated.Id is null");
            }

            // Goes through the batch store, so the same target is rebuilt from the id.
            this.StoreSnmpV2Credentials(new List<SnmpCredentialsV2>() { credentials });
        }

        public List<SnmpCredentialsV2> GetAllStoredCredentials()
        {
            var res = new List<SnmpCredentialsV2>();
            foreach (var item in ManagedCredential.EnlistWithFilter(this.filter))
            {
                try
                {
                    // A credential whose target cannot be parsed is logged and left out, so the
                    // result can hold fewer entries than storage.
                    res.Add(this.ConvertToSnmpV2(item.Value));
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Error occured during conversion to SNMPv2. Target: {0}; Error: {1}", item.Key, ex.ToString());
                }
            }

            return res;
        }

        public List<SnmpCredentialsV2> GetAllStoredCredentialsByCommunity(List<string> communities)
        {
            if (communities == null)
            {
                throw new ArgumentException(nameof(communities));
            }

            // An empty list returns an empty result without reading storage; matching uses exact,
            // case-sensitive string equality.
            if (communities.Count == 0)
            {
                return new List<SnmpCredentialsV2>();
            }

            var res = this.GetAllStoredCredentials();
            return res.Where(c => communities.Contains(c.Community)).ToList();
        }

        public void ClearCredentials()
        {
            foreach (var item in ManagedCredential.EnlistWithFilter(this.filter))
            {
                try
                {
                    item.Value.Delete();
                    Log.DebugFormat("Credential {0} was deleted", item.Key);
                }
                catch (Exception ex)
                {
                    // A failed delete is logged and the loop goes on to the next credential.
                    Log.ErrorFormat("Can't delete shared credential. Target: {0}; Reason: {1}", item.Value, ex.ToString());
                }
            }

            Log.Debug("Credentials cleared");
        }

        public void DeleteCredential(int id)
        {
            foreach (var item in ManagedCredential.EnlistWithFilter(this.filter))
            {
                int credentialId;
                try
                {
                    // A target that cannot be parsed is logged and skipped. The loop stops at the
                    // first match, and a warning is logged if nothing matches.
                    credentialId = this.GetIdFromTarget(item.Key);
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Error during parsing credential target. Target: {0}; Error:{1}", item.Key, ex.ToString());
                    continue;
                }

                if (credentialId == id)
                {
                    item.Value.Delete();
                    Log.DebugFormat("Credential {0} was deleted", item.Key);
                    return;
                }
            }

            Log.WarnFormat("Could not find credential with Id {0}. Delete was skipped", id);
        }

        private SnmpCredentialsV2 ConvertToSnmpV2(ManagedCredential value)
        {
            // For example, "SnmpV2_7" splits into "SnmpV2" and "7", giving id 7;
            // RemoveEmptyEntries also accepts "SnmpV2__7".
            var parts = value.Target.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            return new SnmpCredentialsV2()
            {
                Community = value.Password,
                ID = int.Parse(parts[1]),
                Name = value.UserName,
                Description = value.Description
            };
        }

        private int GetId(List<int> knownIds)
        {
            // Counts up from 1 until it finds a value not in the list, so a list holding 1, 2 and
            // 4 yields 3.
            var id = 1;
            while (knownIds.Any(it => it == id))
            {
                id++;
            }

            return id;
        }

        private ManagedCredential SnmpV2ToManaged(SnmpCredentialsV2 v2)
        {
            // Builds the target format that ConvertToSnmpV2 and GetIdFromTarget parse back.
            return new ManagedCredential(string.Format("SnmpV2_{0}", v2.ID), v2.Name, v2.Community, v2.Description);
        }

        private int GetIdFromTarget(string target)
        {
            // Throws if the target has no second part or that part is not an integer, and callers
            // rely on that to skip it.
            var parts = target.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            return int.Parse(parts[1]);
        }
    }
}
