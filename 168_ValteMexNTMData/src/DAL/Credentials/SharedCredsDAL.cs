/*
 * A factory hands out credential accessors by requested interface, and two of them keep SNMPv3 and
 * username credentials as ManagedCredential entries selected by a configurable target filter. Each
 * entry's target is a prefix, an underscore and a numeric ID. The model's fields are packed into
 * the entry's user name (and, for SNMPv3, its password) joined by " _ ", with underscores inside
 * escaped fields doubled so the separator stays unambiguous. Reads enlist the entries matching the
 * filter and parse them back, logging and skipping any entry that fails to parse. Stores give
 * credentials without an ID the lowest free positive ID before saving, and lookups and deletes
 * match on the ID parsed from the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Security.Credentials;

namespace ValteMex.NTM.Data.DAL.Credentials
{
    using ValteMex.NTM.Data.Credentials;
    using ValteMex.Orion.Core.Models.Credentials;

    public class SharedCredsAccessorsFactory : DataAccessorsFactoryBase
    {
        /// <summary>
        /// Compares T against each supported contract and returns a new accessor on every call; any
        /// other type throws ArgumentException.
        /// </summary>
        public override T GetDataAccessor<T>()
        {
            if (typeof(T) == typeof(Contracts.ISnmpV2DataAccessor))
            {
                return new SharedSnmpV2CredentialsDAL() as T;
            }

            if (typeof(T) == typeof(Contracts.ISnmpV3DataAccessor))
            {
                return new SharedSnmpV3CredentialsDAL() as T;
            }

            if (typeof(T) == typeof(Contracts.IUsernamePasswordDataAccessor))
            {
                return new SharedUsernameCredentialsDAL() as T;
            }

            throw new ArgumentException("Unknown accessor type");
        }
    }

    internal class SharedSnmpV3CredentialsDAL : Contracts.ISnmpV3DataAccessor
    {
        private static readonly Log Log = new Log();
        /// <summary>
        /// Target pattern passed to ManagedCredential.EnlistWithFilter, read once per instance; the
        /// default is "SnmpV3*", and SnmpV3ToManaged writes targets beginning "SnmpV3_".
        /// </summary>
        private readonly string filter;

        public SharedSnmpV3CredentialsDAL()
        {
            filter = ConfigReader.ReadConfiguration("NTMSNMPv3CredsFilter", s => s, "SnmpV3*");
        }

        /// <summary>
        /// Requires an ID and then goes through StoreSnmpV3Credentials, which writes the entry
        /// under the same "SnmpV3_{ID}" target; the returned count is discarded, so a credential
        /// that fails conversion is only logged.
        /// </summary>
        public void UpdateById(ValteMex.Orion.Core.Models.Credentials.SnmpCredentialsV3 credentials)
        {
            if (credentials.ID == null)
            {
                throw new InvalidOperationException("Can't update id is null");
            }

            StoreSnmpV3Credentials(new List<SnmpCredentialsV3>() { credentials });
        }

        /// <summary>
        /// Matches the decoded name exactly and case-sensitively; an empty name and a missing match
        /// both throw ArgumentException rather than returning null.
        /// </summary>
        public ValteMex.Orion.Core.Models.Credentials.SnmpCredentialsV3 GetCredentialByName(string credentialName)
        {
            if (string.IsNullOrEmpty(credentialName))
            {
                throw new ArgumentException("credentialName");
            }

            // Loads and converts all filtered entries on each call; entries that fail to parse are
            // already dropped by GetAllStoredCredentials, so they can never match.
            var credential = GetAllStoredCredentials().FirstOrDefault(c => c.Name.Equals(credentialName));

            if (credential != null)
            {
                return credential;
            }
            else
            {
                throw new ArgumentException("credentialName");
            }
        }

        /// <summary>
        /// Returns how many credentials were saved; a null list throws, and an empty list returns 0
        /// without touching the store. Input objects with no ID are changed in place to carry the
        /// ID they were saved under, so the caller can read it back.
        /// </summary>
        public int StoreSnmpV3Credentials(List<SnmpCredentialsV3> snmpV3)
        {
            if (snmpV3 == null)
            {
                throw new ArgumentException("snmpV3");
            }

            if (snmpV3.Count == 0)
            {
                return 0;
            }

            int counter = 0;

            // IDs of the stored entries that parse; IDs are appended during the loop so two new
            // credentials in one call never get the same ID.
            var knownIds =
                GetAllStoredCredentials().Where(c => c.ID != null).Select(c => c.ID.Value).ToList();

            foreach (var cred in snmpV3)
            {
                if (cred.ID == null)
                {
                    // GetId picks the lowest positive integer not yet in knownIds, e.g. known 1,
                    // 2, 4 gives 3, and 3 is then added so the next credential without an ID gets
                    // 5.
                    cred.ID = GetId(knownIds);
                    knownIds.Add(cred.ID.Value);
                }
                else if (!knownIds.Contains(cred.ID.Value))
                {
                    knownIds.Add(cred.ID.Value);
                }

                ManagedCredential managed;
                try
                {
                    // A conversion failure skips only this credential; its ID stays reserved in
                    // knownIds for the rest of the call.
                    managed = SnmpV3ToManaged(cred);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error during converting snmpv3 credentials. Exception: {0}", e.ToString());
                    continue;
                }

                // Save is outside the try, so a storage failure propagates and ends the loop with
                // the earlier credentials already saved.
                managed.Save();
                counter++;
            }

            return counter;
        }

        public ValteMex.Orion.Core.Models.Credentials.SnmpCredentialsV3 GetCredentialById(int id)
        {
            // Entries without an ID are excluded before comparing; a missing match throws
            // ArgumentException.
            var cred = GetAllStoredCredentials().Where(c => c.ID != null).FirstOrDefault(c => c.ID.Value == id);
            if (cred != null)
            {
                return cred;
            }

            throw new ArgumentException("id");
        }

        /// <summary>
        /// Builds a fresh list from the store on every call; an entry whose fields fail to parse is
        /// logged with its target and left out, so the result can be shorter than the enlisted set.
        /// </summary>
        public IEnumerable<ValteMex.Orion.Core.Models.Credentials.SnmpCredentialsV3> GetAllStoredCredentials()
        {
            var discoveredCreds = new List<SnmpCredentialsV3>();

            var storedCreds = ManagedCredential.EnlistWithFilter(filter);
            foreach (var kvp in storedCreds)
            {
                try
                {
                    discoveredCreds.Add(ConvertToSnmpV3(kvp.Value));
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error occured during conversion to SNMPv3. Target: {0}; Error: {1}", kvp.Key, e.ToString());
                }
            }

            return discoveredCreds;
        }

        /// <summary>
        /// Deletes every filtered entry independently: a failed delete is logged and the rest are
        /// still attempted, and the return value counts only successful deletes.
        /// </summary>
        public int ClearCredentials()
        {
            var credentials = ManagedCredential.EnlistWithFilter(filter);

            int counter = 0;
            foreach (var kvp in credentials)
            {
                try
                {
                    kvp.Value.Delete();
                    Log.DebugFormat("Credential {0} was deleted", kvp.Key);
                    counter++;
                }
                catch (Exception e)
                {
                    Log.ErrorFormat(
                        "Can't delete shared credential. Target: {0}; Reason: {1}", kvp.Key, e.ToString());
                }
            }

            Log.Debug("Credentials cleared");
            return counter;
        }

        /// <summary>
        /// Deletes at most one entry, the first whose target ID equals id, and returns 1, or
        /// returns 0 with a warning when none matches. Targets whose ID can't be parsed are
        /// skipped, while an exception from Delete itself is not caught.
        /// </summary>
        public int DeleteCredentialById(int id)
        {
            var credentials = ManagedCredential.EnlistWithFilter(filter);
            foreach (var kvp in credentials)
            {
                int targetId;
                try
                {
                    targetId = this.GetIdFromTarget(kvp.Key);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error during parsing credential target. Target: {0}; Error:{1}", kvp.Key, e.ToString());
                    continue;
                }

                if (targetId != id)
                {
                    continue;
                }

                kvp.Value.Delete();
                Log.DebugFormat("Credential {0} was deleted", kvp.Key);
                return 1;
            }

            Log.WarnFormat("Could not find credential with Id {0}. Delete was skipped", id);
            return 0;
        }

        /// <summary>
        /// Takes the second '_'-separated token of the target, so "SnmpV3_12" gives 12;
        /// RemoveEmptyEntries drops the empty tokens left by repeated underscores. A target with no
        /// second token or with non-numeric text there throws.
        /// </summary>
        private int GetIdFromTarget(string target)
        {
            return int.Parse(target.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList()[1]);
        }

        private SnmpCredentialsV3 ConvertToSnmpV3(ManagedCredential value)
        {
            // The target carries the ID, the password holds the privacy then the authentication
            // password, and the user name holds seven fields in the order SnmpV3ToManaged writes
            // them. StringSplitOptions.None keeps empty fields so the indexes stay fixed, e.g. an
            // empty Context still sits at index 5.
            var targetAttributes = value.Target.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var passwords = value.Password.Split(new[] { " _ " }, StringSplitOptions.None).ToList();
            var credModels = value.UserName.Split(new[] { " _ " }, StringSplitOptions.None).ToList();

            SNMPv3AuthType authType;
            SNMPv3PrivacyType privacyType;

            // Both enum fields are stored as their integer values, which Enum.TryParse accepts as
            // numeric text; if either fails, the throw makes GetAllStoredCredentials log and drop
            // the entry.
            if (!Enum.TryParse(credModels[3], out authType) ||
                !Enum.TryParse(credModels[4], out privacyType))
            {
                throw new InvalidOperationException("Auth type");
            }

            // The flags were written as 0 or 1, and Convert.ToBoolean maps any nonzero number to
            // true. Only Name and the two passwords are unescaped, matching the fields
            // SnmpV3ToManaged escapes.
            return new SnmpCredentialsV3()
            {
                PrivacyPassword = FromLiteralString(passwords[0]),
                AuthenticationPassword = FromLiteralString(passwords[1]),
                ID = int.Parse(targetAttributes[1]),
                Name = FromLiteralString(credModels[0]),
                PrivacyKeyIsPassword = Convert.ToBoolean(int.Parse(credModels[1])),
                AuthenticationKeyIsPassword = Convert.ToBoolean(int.Parse(credModels[2])),
                Context = credModels[5],
                UserName = credModels[6],
                AuthenticationType = authType,
                PrivacyType = privacyType,
                Description = value.Description
            };
        }

        /// <summary>
        /// Linear scan from 1 upward; with n known IDs it takes at most n+1 steps, and values at or
        /// below 0 never block it.
        /// </summary>
        private int GetId(List<int> knownIds)
        {
            int id = 1;
            while (knownIds.Any(it => it == id))
            {
                id++;
            }

            return id;
        }

        /// <summary>
        /// Converts and format snmpv3 cred model to managed credential.
        /// </summary>
        /// <param name="v3">Input SNMPv3 credential type</param>
        /// <returns>Stored credential representation</returns>
        private ManagedCredential SnmpV3ToManaged(SnmpCredentialsV3 v3)
        {
            // For ID 7, Name "a_b", only the privacy flag set, Context "ctx" and UserName "u", the
            // target is "SnmpV3_7" and the user name is "a__b _ 1 _ 0 _ A _ P _ ctx _ u", where A
            // and P are the integer values of the two enums.
            return new ManagedCredential(
                $"SnmpV3_{v3.ID}",
                $"{ToLiteralString(v3.Name)} _ {Convert.ToInt32(v3.PrivacyKeyIsPassword)} _ {Convert.ToInt32(v3.AuthenticationKeyIsPassword)} _ {(int)v3.AuthenticationType} _ {(int)v3.PrivacyType} _ {v3.Context} _ {v3.UserName}",
                $"{ToLiteralString(v3.PrivacyPassword)} _ {ToLiteralString(v3.AuthenticationPassword)}",
                v3.Description);
        }

        /// <summary>
        /// Doubling every underscore means an escaped field can never contain the " _ " separator,
        /// because a single underscore between two spaces can't remain; a null input is stored as
        /// an empty field.
        /// </summary>
        private string ToLiteralString(string input)
        {
            return (input ?? string.Empty).Replace("_", "__");
        }

        /// <summary>
        /// Undoes ToLiteralString by collapsing each "__" pair from left to right, e.g. "a____b"
        /// back to "a__b".
        /// </summary>
        private string FromLiteralString(string literal)
        {
            return literal.Replace("__", "_");
        }
    }

    internal class SharedUsernameCredentialsDAL : Contracts.IUsernamePasswordDataAccessor
    {
        private static readonly Log Log = new Log();
        /// <summary>
        /// The default is "UsernameCred*", and UserNameToManaged writes targets beginning
        /// "UsernameCred_". Vim and non-Vim credentials share this filter and are told apart by the
        /// third user-name field.
        /// </summary>
        private readonly string filter;

        public SharedUsernameCredentialsDAL()
        {
            filter = ConfigReader.ReadConfiguration("NTMUsernameCredsFilter", s => s, "UsernameCred*");
        }

        /// <summary>
        /// Scans the raw entries instead of converting all of them, checking the decoded name
        /// (exact and case-sensitive) and the Vim flag, so one name can be found separately as Vim
        /// and as non-Vim. A parse error on an entry is logged and the scan continues; no match
        /// throws ArgumentException.
        /// </summary>
        public UsernameCredentials GetCredentialByName(string credentialName, bool isVim)
        {
            if (string.IsNullOrEmpty(credentialName))
            {
                throw new ArgumentException("credentialName");
            }

            var credentials = ManagedCredential.EnlistWithFilter(filter);
            foreach (var managedCredential in credentials)
            {
                try
                {
                    if (GetNameFromUser(managedCredential.Value.UserName).Equals(credentialName) && GetVimPropertyFromUser(managedCredential.Value.UserName) == isVim)
                    {
                        Log.DebugFormat("Found username credentials{0} with name {1}", isVim ? " for Vim" : string.Empty, credentialName);
                        return ConvertToUsername(managedCredential.Value);
                    }
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Unexpected exception during parsing credential (target:{0}): {1};", managedCredential.Key, e.ToString());
                }
            }

            throw new ArgumentException(string.Format("Can't find username credentials{0} with name {1}", isVim ? " for Vim" : string.Empty, credentialName));
        }

        public int StoreUsernameCredentials(List<UsernameCredentials> usernameCredentials)
        {
            if (usernameCredentials == null)
            {
                throw new ArgumentException("usernameCredentials");
            }

            if (usernameCredentials.Count == 0)
            {
                return 0;
            }

            // IDs are gathered across Vim and non-Vim entries (includeVim is true), so both kinds
            // share one ID space; a null stored ID maps to -1, which GetId never produces because
            // it starts at 1.
            var knownIds = GetAllStoredCredentials(true).Select(c =>
            {
                if (c.ID == null)
                {
                    return -1;
                }

                return c.ID.Value;
            }).ToList();

            int counter = 0;
            foreach (var cred in usernameCredentials)
            {
                // The same ID rules apply as in the SNMPv3 store: a missing ID gets the lowest
                // free positive number, which is written back to the input object.
                if (cred.ID == null)
                {
                    cred.ID = GetId(knownIds);
                    knownIds.Add(cred.ID.Value);
                }
                else if (!knownIds.Contains(cred.ID.Value))
                {
                    knownIds.Add(cred.ID.Value);
                }

                ManagedCredential managed;
                try
                {
                    // A null Name or Username makes ToLiteralString throw here, so that credential
                    // is logged and skipped instead of saved.
                    managed = UserNameToManaged(cred);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error during converting username credentials. Exception: {0}", e.ToString());
                    continue;
                }

                // Save is not guarded, so a failure stops the loop after the earlier saves.
                managed.Save();
                counter++;
            }

            return counter;
        }

        /// <summary>
        /// Requires an ID and rewrites the entry stored under "UsernameCred_{ID}" through
        /// StoreUsernameCredentials.
        /// </summary>
        public void UpdateById(UsernameCredentials credential)
        {
            if (credential.ID == null)
            {
                throw new InvalidOperationException("Can't update id is null");
            }

            StoreUsernameCredentials(new List<UsernameCredentials>() { credential });
        }

        /// <summary>
        /// Returns the first entry whose target ID matches and that converts; an entry that fails
        /// is logged and the scan goes on, ending in ArgumentException when nothing matching
        /// converts.
        /// </summary>
        public UsernameCredentials GetCredentialsById(int id)
        {
            var credentials = ManagedCredential.EnlistWithFilter(filter);
            foreach (var managedCredential in credentials)
            {
                try
                {
                    var targetId = GetIdFromTarget(managedCredential.Key);
                    if (targetId == id)
                    {
                        return ConvertToUsername(managedCredential.Value);
                    }
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Unexpected exception during converting credential (target:{0}): {1};", managedCredential.Key, e.ToString());
                }
            }

            throw new ArgumentException("id");
        }

        /// <summary>
        /// Reads the Vim flag before the full conversion, so Vim entries are skipped early when
        /// includeVim is false; entries failing either parse are logged and left out.
        /// </summary>
        public IEnumerable<UsernameCredentials> GetAllStoredCredentials(bool includeVim)
        {
            var discoveredCreds = new List<UsernameCredentials>();

            var credentials = ManagedCredential.EnlistWithFilter(filter);
            foreach (var managedCredential in credentials)
            {
                bool isVim;
                try
                {
                    isVim = GetVimPropertyFromUser(managedCredential.Value.UserName);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error parsing credential target. Target: {0}; Error: {1}", managedCredential.Key, e.ToString());
                    continue;
                }

                if (isVim && !includeVim)
                {
                    continue;
                }

                UsernameCredentials cred;
                try
                {
                    cred = ConvertToUsername(managedCredential.Value);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error during conversion. Target: {0}; Error: {1}", managedCredential.Key, e.ToString());
                    continue;
                }

                discoveredCreds.Add(cred);
            }

            return discoveredCreds;
        }

        /// <summary>
        /// Same walk as GetAllStoredCredentials, but it keeps only the entries whose Vim flag is
        /// set.
        /// </summary>
        public IEnumerable<UsernameCredentials> GetAllStoredVimCredentials()
        {
            var discoveredCreds = new List<UsernameCredentials>();

            var credentials = ManagedCredential.EnlistWithFilter(filter);
            foreach (var managedCredential in credentials)
            {
                bool isVim;
                try
                {
                    isVim = GetVimPropertyFromUser(managedCredential.Value.UserName);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error parsing credential target. Target: {0}; Error: {1}", managedCredential.Key, e.ToString());
                    continue;
                }

                if (!isVim)
                {
                    continue;
                }

                UsernameCredentials cred;
                try
                {
                    cred = ConvertToUsername(managedCredential.Value);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error during conversion. Target: {0}; Error: {1}", managedCredential.Key, e.ToString());
                    continue;
                }

                discoveredCreds.Add(cred);
            }

            return discoveredCreds;
        }

        /// <summary>
        /// There is no try and no count here: the first failed Delete throws and leaves the
        /// remaining entries in place.
        /// </summary>
        public void ClearCredentials()
        {
            var credentials = ManagedCredential.EnlistWithFilter(filter);
            foreach (var kvp in credentials)
            {
                kvp.Value.Delete();
                Log.DebugFormat("Credential {0} was deleted", kvp.Key);
            }

            Log.Debug("Credentials cleared");
        }

        /// <summary>
        /// Deletes only the first entry whose parsed target ID equals id; unparseable targets are
        /// skipped, and a miss only logs a warning.
        /// </summary>
        public void DeleteCredential(int id)
        {
            var credentials = ManagedCredential.EnlistWithFilter(filter);
            foreach (var kvp in credentials)
            {
                int targetId;
                try
                {
                    targetId = GetIdFromTarget(kvp.Key);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error while parsing ID from target {0}; Error: {1}", kvp.Key, e.ToString());
                    continue;
                }

                if (targetId != id)
                {
                    continue;
                }

                kvp.Value.Delete();
                Log.DebugFormat("Credential {0} was deleted", kvp.Key);
                return;
            }

            Log.WarnFormat("Could not find credential with Id {0}. Delete was skipped", id);
        }

        /// <summary>
        /// Converts a stored managed credential to the username cred model.
        /// </summary>
        /// <param name="value">Stored credential representation</param>
        /// <returns>Username credential</returns>
        private UsernameCredentials ConvertToUsername(ManagedCredential value)
        {
            // The target yields the ID, and the user name yields the name, the login name and the
            // Vim flag in that order. The password is its own field and is never escaped, so it is
            // used as is.
            var targetAttributes = value.Target.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var userAttributes = value.UserName.Split(new[] { " _ " }, StringSplitOptions.RemoveEmptyEntries).ToList();

            return new UsernameCredentials()
            {
                Password = value.Password,
                ID = int.Parse(targetAttributes[1]),
                Username = FromLiteralString(userAttributes[1]),
                Name = FromLiteralString(userAttributes[0]),
                IsVimCredential = Convert.ToBoolean(int.Parse(userAttributes[2])),
                Description = value.Description
            };
        }

        private int GetId(List<int> knownIds)
        {
            int id = 1;
            while (knownIds.Any(it => it == id))
            {
                id++;
            }

            return id;
        }

        private ManagedCredential UserNameToManaged(UsernameCredentials cred)
        {
            // For ID 3, Name "ops", Username "svc_a" and a Vim credential, the target is
            // "UsernameCred_3" and the user name is "ops _ svc__a _ 1".
            return new ManagedCredential(
                string.Format("UsernameCred_{0}", cred.ID),
                string.Format("{0} _ {1} _ {2}", ToLiteralString(cred.Name), ToLiteralString(cred.Username), Convert.ToInt32(cred.IsVimCredential)),
                cred.Password,
                cred.Description);
        }

        private int GetIdFromTarget(string target)
        {
            // Second '_' token of the target, e.g. "UsernameCred_3" gives 3; a missing or
            // non-numeric token throws, which both callers catch and log.
            return int.Parse(target.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        }

        private string GetNameFromUser(string userName)
        {
            // First user-name field, unescaped, e.g. "ops _ svc__a _ 1" gives "ops".
            return FromLiteralString(userName.Split(new[] { " _ " }, StringSplitOptions.RemoveEmptyEntries)[0]);
        }

        private bool GetVimPropertyFromUser(string userName)
        {
            // Third user-name field parsed as a number, where nonzero means Vim; a missing or
            // non-numeric field throws.
            return Convert.ToBoolean(int.Parse(userName.Split(new[] { " _ " }, StringSplitOptions.RemoveEmptyEntries)[2]));
        }

        private string ToLiteralString(string input)
        {
            // Doubles underscores so a field can't form the " _ " separator; unlike the SNMPv3
            // variant, a null input is not turned into an empty string.
            return input.Replace("_", "__");
        }

        private string FromLiteralString(string literal)
        {
            return literal.Replace("__", "_");
        }
    }
}
