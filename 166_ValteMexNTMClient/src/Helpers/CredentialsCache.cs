/*
 * Keeps map passwords in the system credential store, with one ManagedCredential per map path
 * under the user name NTMUser. A single shared instance is created lazily under SyncRoot. The same
 * lock serializes this class's saves, removals, existence checks and cleanup. Cleanup lists
 * credentials by file-pattern filters, keeps those owned by NTMUser and deletes any whose key no
 * longer names an existing file, sparing the default entry. Listing and deletion errors from the
 * credentials API are logged rather than thrown.
 */
using ValteMex.Logging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Security.Credentials;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValteMex.NTM.Client.Helpers
{
    internal class CredentialsCache
    {
        private static readonly Log Log = new Log();

        private static CredentialsCache instance;
        private static readonly object SyncRoot = new object();

        public static CredentialsCache Instance
        {
            get
            {
                // Creation and return happen inside the lock, so concurrent first calls still
                // share one instance.
                lock (SyncRoot)
                {
                    if (instance == null)
                        instance = new CredentialsCache();
                    return instance;
                }
            }
        }
        /// <summary>
        /// Key of the one NTMUser credential that Cleanup keeps even though no file has that name.
        /// </summary>
        public static string DefaultCredName = "default";
        /// <summary>
        /// User name given to every credential saved here; Cleanup only considers credentials with
        /// this user name.
        /// </summary>
        public static string User = "NTMUser";

        public string GetMapPassword(string mapPath)
        {
            return null;
        }

        public void SaveNewPassword(string mapPath, string password)
        {
            lock (SyncRoot)
            {
                try
                {
                    // The key is the lower-cased map path, so "C:\Maps\A.db" is stored under
                    // "c:\maps\a.db".
                    var managedCredential = new ManagedCredential(mapPath.ToLower(), User, password);
                    managedCredential.Save();
                }
                catch (CredentialsAPIException ex)
                {
                    // A failed save is only a warning; the caller continues without a cached
                    // password.
                    Log.Warn("Can't store password to the cache. See inner exception", ex);
                }
            }
        }

        public void Remove(string mapPath)
        {
            lock (SyncRoot)
            {
                // The map path is used as the key exactly as passed in.
                var managedCredential = new ManagedCredential(mapPath);
                if (managedCredential.Exists())
                {
                    managedCredential.Delete();
                }
            }
        }

        public bool Exists(string mapPath)
        {
            lock (SyncRoot)
            {
                var managedCredential = new ManagedCredential(mapPath);
                return managedCredential.Exists();
            }
        }

        public void Cleanup()
        {
            lock (SyncRoot)
            {
                // On OS version 6.0 or later, the NTMCredFilter setting (default
                // "*.sntm;*.db;default") is split on semicolons into patterns, with empty pieces
                // dropped; on older versions a null list means one unfiltered listing.
                var fileExtFilters = System.Environment.OSVersion.Version >= new Version("6.0")
                    ? ConfigReader.ReadConfiguration<string>("NTMCredFilter", s => s, "*.sntm;*.db;default").Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).ToList()
                    : null;

                // For example, an NTMUser credential keyed "c:\maps\old.db" with no such file on
                // disk is deleted, while the key "default" is kept.
                foreach (var credential in EnlistAllCredentials(fileExtFilters).Where(managedCredential => managedCredential.Value.UserName == User))
                {
                    try
                    {
                        if ((credential.Key != DefaultCredName) && (!File.Exists(credential.Key)))
                        {
                            Log.DebugFormat("Removing credential with Key: {0}", credential.Key);
                            credential.Value.Delete();
                        }
                    }
                    catch (CredentialsAPIException ex)
                    {
                        // A failed deletion is logged and the loop moves on to the next
                        // credential.
                        Log.Warn("Can't remove credential from cache.", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Merges the matches of every filter into one dictionary keyed by credential key.
        /// </summary>
        private Dictionary<string, ManagedCredential> EnlistAllCredentials(List<string> filters)
        {
            Dictionary<string, ManagedCredential> managedCredentials = new Dictionary<string, ManagedCredential>();

            if (filters == null)
            {
                AddByFilter(null, managedCredentials);
            }
            else
            {
                foreach (var filter in filters)
                {
                    AddByFilter(filter, managedCredentials);
                }
            }

            return managedCredentials;
        }

        private void AddByFilter(string filter, Dictionary<string, ManagedCredential> managedCredentials)
        {
            try
            {
                foreach (var credential in ManagedCredential.EnlistWithFilter(filter))
                {
                    // A key already added by an earlier filter makes Add throw; the general catch
                    // below logs it, and the rest of that filter's matches are not added.
                    managedCredentials.Add(credential.Key, credential.Value);
                }
            }
            catch (CredentialsAPIException ex)
            {
                // A not-found code means the filter matched nothing, so it is logged at debug
                // level only.
                if (ex.Code == (int)CodeEnum.Win32NotFound)
                {
                    Log.DebugFormat("Can't get credentials with filter {0}. Reason not found.", filter);
                }
                else
                {
                    Log.WarnFormat("Can't get credentials with filter {0}. Error: {1}", filter, ex);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Can't get credentials with filter {0}. Unexpected Error: {1}", filter, ex);
            }
        }
    }
}
