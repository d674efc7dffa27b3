/*
 * Reads and writes SMTP server rows in the SMTPServers table and keeps each server's linked
 * credential in step through CredentialManager under the "Orion" store. Reads join the Credential
 * table to learn the stored credential type name, then load the credential as either
 * SmtpServerCredential or OAuth2Credential. Insert and update save the credential before writing
 * the server row, and delete removes it before deleting the row; each then publishes a created,
 * modified or deleted indication once the row change has taken effect. The private SaveCreds
 * helper chooses between updating a stored credential in place and adding a new one, and treats
 * the HiddenPassword mask as "keep the stored secret".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// DAL for SMTP server management
    /// </summary>
    public class SmtpServerDAL
    {
        /// <summary>
        /// The LEFT JOIN keeps servers that have no credential; for those, ID and CredentialType
        /// come back as DBNull. Rows are ordered by SMTPServerID, so the returned list follows the
        /// order in which servers are first seen.
        /// </summary>
        private const string GetAvailableSmtpServersSql =
            @"
            SELECT s.SMTPServerID, s.BackupServerID, s.Address, s.Port, s.IsDefault, s.EnabledSSL, c.ID, c.CredentialType
                FROM SMTPServers s WITH(NOLOCK)
            LEFT JOIN [Credential] c WITH(NOLOCK) ON c.ID=s.CredentialID ORDER BY s.SMTPServerID";

        private const string InsertSmtpServerSql =
            @"
            INSERT INTO SMTPServers (BackupServerID, Address, Port, CredentialID, IsDefault, EnabledSSL) 
                VALUES (@backupServerID, @address, @port, @credentialID, @isDefault, @enabledSSL) 
            SELECT @@IDENTITY";

        private const string UpdateSmtpServerSql = @"DECLARE @Results AS TABLE (BackupServerID int NULL, [Address] nvarchar(255) NOT NULL, Port int NULL, CredentialID int NULL, IsDefault bit NOT NULL, EnabledSSL bit NOT NULL);
                                                     UPDATE SMTPServers
                                                     SET BackupServerID= @backupServerID,[Address]= @address,Port= @port,CredentialID= @credentialID,IsDefault= @isDefault,EnabledSSL= @enabledSSL
                                                     OUTPUT deleted.BackupServerID, deleted.[Address], deleted.Port, deleted.CredentialID, deleted.IsDefault, deleted.EnabledSSL INTO @Results
                                                     WHERE SMTPServerID=@serverID
                                                     SELECT BackupServerID, [Address], Port, CredentialID, IsDefault, EnabledSSL FROM @Results";

        private const string SetSmtpServerAsDefaultSql =
            @"UPDATE SMTPServers
                                                           SET IsDefault = 0 WHERE IsDefault =1
                                                           UPDATE SMTPServers
                                                           SET IsDefault =1 WHERE SMTPServerID = @serverID";
        
        private const string DefaultSmtpServerExistsSql = 
            "SELECT SMTPServerID FROM SMTPServers WHERE IsDefault=1";
        
        /// <summary>
        /// When more than one row has IsDefault set, the ORDER BY puts the lowest SMTPServerID
        /// first, and that first row is the one the caller reads.
        /// </summary>
        private const string GetDefaultSmtpServerSql =
            @"SELECT s.SMTPServerID, s.BackupServerID, s.Address, s.Port, s.IsDefault, s.EnabledSSL, s.CredentialID, c.CredName, c.CredType
                FROM SMTPServers s WITH(NOLOCK)
            LEFT JOIN 
            (SELECT crd.ID, crd.Name AS CredName, crd.CredentialType AS CredType  
FROM [Credential] crd WITH(NOLOCK)) c ON c.ID=s.CredentialID
WHERE s.IsDefault='1' ORDER BY s.SMTPServerID";

        /// <summary>
        /// Besides deleting the row, the batch sets BackupServerID to 0 on any server that used
        /// this one as its backup, and blanks ActionsProperties entries whose SmtpServerID property
        /// holds this ID.
        /// </summary>
        private const string DeleteSmtpServerSql =
            @"DELETE FROM SMTPServers
                                                   WHERE SMTPServerID=@serverID;
                                                   UPDATE SMTPServers SET BackupServerID = 0
                                                   WHERE BackupServerID=@serverID 
                                                   UPDATE ActionsProperties 
                                                   SET PropertyValue = '' 
                                                   WHERE PropertyName = 'SmtpServerID' and PropertyValue = @serverID";

        private const string GetSmtpServerSql =
            @"
            SELECT s.SMTPServerID, s.BackupServerID, s.Address, s.Port, s.IsDefault, s.EnabledSSL, s.CredentialID, c.CredName, c.CredType
                FROM SMTPServers s WITH(NOLOCK)
            LEFT JOIN 
            (SELECT crd.ID, crd.Name AS CredName, crd.CredentialType AS CredType  
FROM [Credential] crd WITH(NOLOCK)) c ON c.ID=s.CredentialID
WHERE s.SMTPServerID=@smtpServerId ORDER BY s.SMTPServerID";

        /// <summary>
        /// TOP 1 with ORDER BY SMTPServerID means that, when several rows share an address, the one
        /// with the lowest ID is returned.
        /// </summary>
        private const string GetSmtpServerByAddressSql =
           @"
            SELECT TOP 1 s.SMTPServerID, s.BackupServerID, s.Address, s.Port, s.IsDefault, s.EnabledSSL, s.CredentialID, c.CredName, c.CredType
                FROM SMTPServers s WITH(NOLOCK)
            LEFT JOIN 
            (SELECT crd.ID, crd.Name AS CredName, crd.CredentialType AS CredType 
FROM [Credential] crd WITH(NOLOCK)) c ON c.ID=s.CredentialID
WHERE s.Address=@smtpAddress ORDER BY s.SMTPServerID";

        /// <summary>
        /// Mask value that SaveCreds compares against Password, ClientSecret and Tenant. When an
        /// incoming value equals it, the stored value is kept instead of being overwritten with the
        /// mask.
        /// </summary>
        internal static readonly string HiddenPassword = "********";

        /// <summary>
        /// Used only by UpdateSmtpServer, to record failures while it reports the modified
        /// indication.
        /// </summary>
        private static readonly Log log = new Log();

        /// <summary>
        /// Gets all available SMTP servers
        /// </summary>
        public static List<SmtpServer> GetAvailableSmtpServers()
        {
            // Keyed by server ID, so a server that appears on more than one joined row yields one
            // SmtpServer. Later rows overwrite its fields.
            var servers = new Dictionary<int, SmtpServer>();
            // One manager instance is created up front and reused to load credentials for every
            // row.
            var manager = new CredentialManager();
            using (var cmd = SqlHelper.GetTextCommand(GetAvailableSmtpServersSql))
            {
                using (var table = SqlHelper.ExecuteDataTable(cmd))
                {
                    foreach (DataRow row in table.Rows)
                    {
                        var serverId = Convert.ToInt32(row[@"SMTPServerID"]);

                        if (!servers.ContainsKey(serverId))
                        {
                            servers.Add(serverId, new SmtpServer());
                        }

                        servers[serverId].ServerID = serverId;
                        servers[serverId].Address = row["Address"].ToString();
                        // A NULL BackupServerID maps to 0, the same value DeleteSmtpServerSql
                        // writes when a backup target is removed.
                        servers[serverId].BackupServerID = row["BackupServerID"] == DBNull.Value ? 0 : Convert.ToInt32(row["BackupServerID"]);
                        servers[serverId].EnableSSL = Convert.ToBoolean(row["EnabledSSL"]);
                        servers[serverId].IsDefault = Convert.ToBoolean(row["IsDefault"]);
                        // A NULL Port maps to 25. For example, a row with Port NULL and Address
                        // "mail" yields Port 25.
                        servers[serverId].Port = row["Port"] == DBNull.Value ? 25 : Convert.ToInt32(row["Port"]);

                        var credIdObj = row["ID"];
                        var credTypeObj = row["CredentialType"];
                        int credId;

                        // A credential is loaded only when both joined columns are non-null and
                        // the ID parses to a positive integer, so an ID of 0 written by
                        // InsertSmtpServer for a server with no credentials is skipped.
                        if (credIdObj != DBNull.Value &&
                            credTypeObj != DBNull.Value &&
                            int.TryParse(credIdObj.ToString(), out credId) && credId > 0)
                        {
                            // The stored CredentialType is compared with each class's full type
                            // name. A type name matching neither class leaves Credentials unset on
                            // that server.
                            if (credTypeObj.ToString().Equals(typeof(SmtpServerCredential).FullName))
                            {
                                var creds = manager.GetCredential<SmtpServerCredential>(@"Orion", credId);
                                servers[serverId].Credentials = creds;
                            }

                            if (credTypeObj.ToString().Equals(typeof(OAuth2Credential).FullName))
                            {
                                var creds = manager.GetCredential<OAuth2Credential>(@"Orion", credId);
                                servers[serverId].Credentials = creds;
                            }
                        }
                    }
                }
            }

            // Dictionary value order is not guaranteed by the Dictionary contract, so callers
            // should not depend on the list following the SQL ORDER BY.
            return servers.Values.ToList();
        }

        /// <summary>
        /// Adds the given SMTP server to the DB.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <returns>The ID of the new SMTP server</returns>
        public static int InsertSmtpServer(SmtpServer server)
        {
            // The credential is added before the server row, so whatever ID it carries afterwards
            // is the value written to CredentialID. Without credentials, CredentialID is written
            // as 0.
            if (server.Credentials != null)
            {
                var manager = new CredentialManager();
                if (server.Credentials is SmtpServerCredential smtpServerCredential)
                {
                    manager.AddCredential(@"Orion", smtpServerCredential);
                }
                else
                {
                    // Any credential that is not an SmtpServerCredential is cast to
                    // OAuth2Credential; a credential of a third type would throw
                    // InvalidCastException here, before any row is inserted.
                    manager.AddCredential(@"Orion", (OAuth2Credential)server.Credentials);
                }
            }

            using (var cmd = SqlHelper.GetTextCommand(InsertSmtpServerSql))
            {
                cmd.Parameters.Add("@backupServerID", SqlDbType.Int).Value = server.BackupServerID;
                cmd.Parameters.Add("@address", SqlDbType.NVarChar, 255).Value = server.Address;
                cmd.Parameters.Add("@port", SqlDbType.Int).Value = server.Port;
                cmd.Parameters.Add("@credentialID", SqlDbType.Int).Value = server.Credentials == null ? 0 : server.Credentials.ID;
                cmd.Parameters.Add("@isDefault", SqlDbType.Bit).Value = server.IsDefault;
                cmd.Parameters.Add("@enabledSSL", SqlDbType.Bit).Value = server.EnableSSL;

                // The scalar is the @@IDENTITY value from InsertSmtpServerSql. The created
                // indication is published only for a positive ID, and the ID is returned either
                // way.
                var id = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
                if (id > 0)
                {
                    var iPublisher = IndicationPublisher.CreateV3();
                    iPublisher.ReportIndication(new SMTPServerIndication(IndicationType.System_InstanceCreated, id, server.Address));
                }

                return id;
            }
        }

        /// <summary>
        /// Updates the given SMTP server.
        /// </summary>
        /// <param name="server">The server.</param>
        public static bool UpdateSmtpServer(SmtpServer server)
        {
            // GetSmtpServer throws KeyNotFoundException for an unknown ID, so an update of a
            // missing server fails here before any credential is saved.
            var oldValues = GetSmtpServer(server.ServerID);
            if (server.Credentials != null)
            {
                // When the new credential has the same runtime type as the stored one, it takes
                // over the stored ID so that SaveCreds updates that record; otherwise the ID is
                // cleared so SaveCreds adds a new one. For example, stored SmtpServerCredential 7
                // with a new SmtpServerCredential gives ID 7, but a new OAuth2Credential gives
                // null.
                server.Credentials.ID = server.Credentials?.GetType() == oldValues.Credentials?.GetType() ? oldValues.Credentials?.ID: null;
                // The ID returned by SaveCreds, either the updated record's ID or the newly added
                // one's, is what the update writes as CredentialID.
                server.Credentials.ID = SaveCreds(server.Credentials);
            }

            using (var cmd = SqlHelper.GetTextCommand(UpdateSmtpServerSql))
            {
                cmd.Parameters.AddWithValue("@backupServerID", server.BackupServerID);
                cmd.Parameters.AddWithValue("@address", server.Address);
                cmd.Parameters.AddWithValue("@port", server.Port);
                cmd.Parameters.AddWithValue("@credentialID", server.Credentials == null ? 0 : server.Credentials.ID);
                cmd.Parameters.AddWithValue("@isDefault", Convert.ToInt32(server.IsDefault)); // to avoid row count update notification we have to convert to Integer explicitly
                cmd.Parameters.AddWithValue("@enabledSSL", Convert.ToInt32(server.EnableSSL)); // to avoid row count update notification we have to convert to Integer explicitly
                cmd.Parameters.AddWithValue("@serverID", server.ServerID);

                // The returned table holds the pre-update values captured by the OUTPUT clause. It
                // is empty when no row had this ServerID, which makes the method return false and
                // skips the indication.
                var dataTable = SqlHelper.ExecuteDataTable(cmd);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    try
                    {
                        // Columns are read by position in the order of the final SELECT: 0
                        // BackupServerID, 1 Address, 2 Port, 5 EnabledSSL. CredentialID and
                        // IsDefault are not read.
                        var backupServerID = dataTable.Rows[0].Field<int>(0);
                        var address = dataTable.Rows[0].Field<string>(1);
                        var port = dataTable.Rows[0].Field<int>(2);
                        var enabledSSL = dataTable.Rows[0].Field<bool>(5);

                        var iPublisher = IndicationPublisher.CreateV3();

                        // These dictionaries hold the new and the old credential fields and seed
                        // the new and old PropertyBags. Each stays empty when its side has no
                        // credential.
                        var ifCredentials = new Dictionary<string, object>();
                        var nonIfCredentials = new Dictionary<string, object>();


                        if (server.Credentials != null)
                        {
                            switch (server.Credentials)
                            {
                                case SmtpServerCredential smtpServerCredential:
                                    // Null credential fields are replaced by a single space, so
                                    // each key is always present with a non-null value.
                                    ifCredentials = new Dictionary<string, object> { { @"Username", smtpServerCredential.Username ?? " " }, { @"Password", smtpServerCredential.Password ?? " " } };
                                    break;
                                case OAuth2Credential oAuth2Credential:
                                    ifCredentials = new Dictionary<string, object>
                                {
                                    { @"ClientSecret", oAuth2Credential.ClientSecret ?? " " },
                                    { @"ClientId", oAuth2Credential.ClientId ?? " " },
                                    { @"Scope", oAuth2Credential.Scope ?? " " },
                                    { @"AccessTokenUrl", oAuth2Credential.AccessTokenUrl ?? " " },
                                    { @"Tenant", oAuth2Credential.Tenant ?? " " }
                                };
                                    break;
                            }
                        }

                        // Old credential values come from the object loaded by GetSmtpServer
                        // before SaveCreds ran. If the credential was updated in place, these may
                        // reflect the stored values from before the update.
                        if (oldValues.Credentials != null)
                        {
                            switch (oldValues.Credentials)
                            {
                                case SmtpServerCredential smtpServerCredential:
                                    nonIfCredentials = new Dictionary<string, object> { { @"Username", smtpServerCredential.Username ?? " " }, { @"Password", smtpServerCredential.Password ?? " " } };
                                    break;
                                case OAuth2Credential oAuth2Credential:
                                    nonIfCredentials = new Dictionary<string, object>
                                {
                                    { @"ClientSecret", oAuth2Credential.ClientSecret ?? " " },
                                    { @"ClientId", oAuth2Credential.ClientId ?? " " },
                                    { @"Scope", oAuth2Credential.Scope ?? " " },
                                    { @"AccessTokenUrl", oAuth2Credential.AccessTokenUrl ?? " " },
                                    { @"Tenant", oAuth2Credential.Tenant ?? " " }
                                };
                                    break;
                            }
                        }

                        // get instance info
                        var values = new PropertyBag(ifCredentials)
            {
                {"SMTPServerID", server.ServerID},
                {"Address", server.Address},
                {"BackupServerID", server.BackupServerID},
                {"Port", server.Port},
                {"EnabledSSL", server.EnableSSL},
            };

                        // get old values
                        var oldvalues = new PropertyBag(nonIfCredentials)
            {
                {"SMTPServerID", server.ServerID},
                {"Address", address},
                {"BackupServerID", backupServerID},
                {"Port", port},
                {"EnabledSSL", enabledSSL},
            };

                        iPublisher.ReportIndication(new SMTPServerIndication(IndicationType.System_InstanceModified, values, oldvalues));
                    }
                    catch (Exception err)
                    {
                        // Indication failures are logged and swallowed, so the update still
                        // returns true once the row has changed.
                        log.Error($@"Error while trying to report indication for SMTP server id: '{server.ServerID}'.", err);
                    }
                }

                return dataTable != null && dataTable.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Sets the given SMTP server as the default server.
        /// </summary>
        /// <param name="id">ID of the SMTP server to be marked as default</param>
        public static void SetSmtpServerAsDefault(int id)
        {
            using (var cmd = SqlHelper.GetTextCommand(SetSmtpServerAsDefaultSql))
            {
                cmd.Parameters.AddWithValue("@serverID", id);
                // The clear and set statements run as one batch, so callers do not need to clear
                // the previous default themselves.
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Checks is there is at least one default SMTP server registered in the DB.
        /// </summary>
        public static bool DefaultSmtpServerExists()
        {
            var result = false;

            using (var cmd = SqlHelper.GetTextCommand(DefaultSmtpServerExistsSql))
            {                
                using (var table = SqlHelper.ExecuteDataTable(cmd))
                {
                    // Any number of rows counts, so more than one default server still returns
                    // true.
                    if (table.Rows.Count >= 1)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the default SMTP server from the DB.
        /// </summary>
        public static SmtpServer GetDefaultSmtpServer()
        {
            var smtpServer = new SmtpServer();
            using (var cmd = SqlHelper.GetTextCommand(GetDefaultSmtpServerSql))
            {
                using (var table = SqlHelper.ExecuteDataTable(cmd))
                {
                    if (table.Rows.Count == 0)
                    {
                        // Unlike GetSmtpServer, which throws for a missing row, a missing default
                        // is reported as null.
                        return null;
                    }
                    smtpServer.ServerID = Convert.ToInt32(table.Rows[0][@"SMTPServerID"]);
                    smtpServer.Address = Convert.ToString(table.Rows[0][@"Address"]);
                    smtpServer.BackupServerID = table.Rows[0][@"BackupServerID"] == DBNull.Value ? 0 : Convert.ToInt32(table.Rows[0][@"BackupServerID"]);
                    smtpServer.EnableSSL = Convert.ToBoolean(table.Rows[0][@"EnabledSSL"]);
                    smtpServer.IsDefault = Convert.ToBoolean(table.Rows[0][@"IsDefault"]);
                    smtpServer.Port = table.Rows[0][@"Port"] == DBNull.Value ? 25 : Convert.ToInt32(table.Rows[0][@"Port"]);

                    int connectionId;
                    // Same credential rule as in GetAvailableSmtpServers: a non-null, positive
                    // CredentialID plus a CredType matching one of the two credential class names.
                    // Otherwise Credentials stays unset.
                    if (table.Rows[0][@"CredentialID"] != DBNull.Value && int.TryParse(table.Rows[0][@"CredentialID"].ToString(), out connectionId) && connectionId > 0)
                    {
                        var manager = new CredentialManager();
                        var credType = table.Rows[0][@"CredType"];
                        if (credType.ToString().Equals(typeof(SmtpServerCredential).FullName))
                        {
                            var creds = manager.GetCredential<SmtpServerCredential>(@"Orion", connectionId);
                            smtpServer.Credentials = creds;
                        }

                        if (credType.ToString().Equals(typeof(OAuth2Credential).FullName))
                        {
                            var creds = manager.GetCredential<OAuth2Credential>(@"Orion", connectionId);
                            smtpServer.Credentials = creds;
                        }
                    }
                }
            }

            return smtpServer;
        }
        /// <summary>
        /// Deletes the specified SMTP server from the DB.
        /// </summary>
        /// <param name="id">The SMTPServerID.</param>
        public static bool DeleteSmtpServer(int id)
        {
            // GetSmtpServer throws KeyNotFoundException for an unknown ID, so nothing is deleted
            // in that case. Credentials are loaded here so they can be removed before the row.
            var smtpServer = GetSmtpServer(id);
            // At most one of the two branches runs, chosen by the runtime type of the loaded
            // credential. A server without credentials skips both.
            if ((smtpServer.Credentials != null) && (smtpServer.Credentials is SmtpServerCredential))
            {
                var manager = new CredentialManager();
                manager.DeleteCredential(@"Orion", (SmtpServerCredential)smtpServer.Credentials);
            }

            if ((smtpServer.Credentials != null) && (smtpServer.Credentials is OAuth2Credential))
            {
                var manager = new CredentialManager();
                manager.DeleteCredential(@"Orion", (OAuth2Credential)smtpServer.Credentials);
            }

            // clear current default email settings
            if (smtpServer.IsDefault)
            {
                WebSettingsDAL.Set(@"DefaultEmailSmtpAddress", null);
                WebSettingsDAL.Set(@"DefaultEmailSmtpPort", null);
                WebSettingsDAL.Set(@"DefaultEmailSmtpSSL", null);
            }

            using (var cmd = SqlHelper.GetTextCommand(DeleteSmtpServerSql))
            {
                cmd.Parameters.AddWithValue("@serverID", id);
                // The batch also resets backup references and blanks action properties that point
                // to this server.
                var returnValue = SqlHelper.ExecuteNonQuery(cmd) > 0;
                // The deleted-instance event is raised only when the command reports at least one
                // affected row.
                if (returnValue)
                {
                    var iPublisher = IndicationPublisher.CreateV3();
                    iPublisher.ReportIndication(new SMTPServerIndication(IndicationType.System_InstanceDeleted, smtpServer.ServerID, smtpServer.Address));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Gets the specified SMTP server.
        /// </summary>
        /// <param name="id">The SMTPServerID.</param>
        public static SmtpServer GetSmtpServer(int id)
        {
            var smtpServer = new SmtpServer();

            using (var cmd = SqlHelper.GetTextCommand(GetSmtpServerSql))
            {
                // The parameter is typed as Int to match SMTPServerID.
                cmd.Parameters.Add(@"@smtpServerId", SqlDbType.Int).Value = id;
                using (var table = SqlHelper.ExecuteDataTable(cmd))
                {
                    if (table.Rows.Count == 0)
                    {
                        // The exception message is the requested ID as text. UpdateSmtpServer and
                        // DeleteSmtpServer depend on this throw to stop before they change
                        // anything.
                        throw new KeyNotFoundException(id.ToString());
                    }
                    smtpServer.ServerID = Convert.ToInt32(table.Rows[0][@"SMTPServerID"]);
                    smtpServer.Address = Convert.ToString(table.Rows[0][@"Address"]);
                    smtpServer.BackupServerID = table.Rows[0][@"BackupServerID"] == DBNull.Value ? 0 : Convert.ToInt32(table.Rows[0][@"BackupServerID"]);
                    smtpServer.EnableSSL = Convert.ToBoolean(table.Rows[0][@"EnabledSSL"]);
                    smtpServer.IsDefault = Convert.ToBoolean(table.Rows[0][@"IsDefault"]);
                    smtpServer.Port = table.Rows[0][@"Port"] == DBNull.Value ? 25 : Convert.ToInt32(table.Rows[0][@"Port"]);

                    int credId;
                    // Credentials are attached only for a positive CredentialID whose CredType
                    // matches SmtpServerCredential or OAuth2Credential. Any other CredType leaves
                    // Credentials unset.
                    if (table.Rows[0][@"CredentialID"] != DBNull.Value && int.TryParse(table.Rows[0][@"CredentialID"].ToString(), out credId) && credId > 0)
                    {
                        var manager = new CredentialManager();
                        var credType = table.Rows[0][@"CredType"];
                        if (credType.ToString().Equals(typeof(SmtpServerCredential).FullName))
                        {
                            var creds = manager.GetCredential<SmtpServerCredential>(@"Orion", credId);
                            smtpServer.Credentials = creds;
                        }

                        if (credType.ToString().Equals(typeof(OAuth2Credential).FullName))
                        {
                            var creds = manager.GetCredential<OAuth2Credential>(@"Orion", credId);
                            smtpServer.Credentials = creds;
                        }
                    }
                }
            }

            return smtpServer;
        }

        /// <summary>
        /// Gets smtp server object by its address, or null if address not found in the SMTP servers table.
        /// For backwards compatibility with older releases where SMTP servers was stored in WebSettings table.
        /// </summary>
        /// <param name="address">The SMPT server address.</param>
        public static SmtpServer GetSmtpServerByAddress(string address)
        {
            var smtpServer = new SmtpServer();

            using (var cmd = SqlHelper.GetTextCommand(GetSmtpServerByAddressSql))
            {
                // Matched by exact equality in SQL, so the database collation decides whether case
                // differences still match.
                cmd.Parameters.Add(@"@smtpAddress", SqlDbType.NVarChar).Value = address;
                using (var table = SqlHelper.ExecuteDataTable(cmd))
                {
                    if (table.Rows.Count == 0)
                    {
                        // Returns null rather than throwing, so callers can test whether an
                        // address has been registered.
                        return null;
                    }
                    smtpServer.ServerID = Convert.ToInt32(table.Rows[0][@"SMTPServerID"]);
                    smtpServer.Address = Convert.ToString(table.Rows[0][@"Address"]);
                    smtpServer.BackupServerID = table.Rows[0][@"BackupServerID"] == DBNull.Value ? 0 : Convert.ToInt32(table.Rows[0][@"BackupServerID"]);
                    smtpServer.EnableSSL = Convert.ToBoolean(table.Rows[0][@"EnabledSSL"]);
                    smtpServer.IsDefault = Convert.ToBoolean(table.Rows[0][@"IsDefault"]);
                    smtpServer.Port = table.Rows[0][@"Port"] == DBNull.Value ? 25 : Convert.ToInt32(table.Rows[0][@"Port"]);

                    int connectionId;
                    // The same credential loading rule as GetSmtpServer applies to the single row
                    // returned.
                    if (table.Rows[0][@"CredentialID"] != DBNull.Value && int.TryParse(table.Rows[0][@"CredentialID"].ToString(), out connectionId) && connectionId > 0)
                    {
                        var manager = new CredentialManager();
                        var credType = table.Rows[0][@"CredType"];
                        if (credType.ToString().Equals(typeof(SmtpServerCredential).FullName))
                        {
                            var creds = manager.GetCredential<SmtpServerCredential>(@"Orion", connectionId);
                            smtpServer.Credentials = creds;
                        }

                        if (credType.ToString().Equals(typeof(OAuth2Credential).FullName))
                        {
                            var creds = manager.GetCredential<OAuth2Credential>(@"Orion", connectionId);
                            smtpServer.Credentials = creds;
                        }
                    }
                }
            }

            return smtpServer;
        }

        /// <summary>
        /// Returns the credential ID that the server row should reference: the existing record's ID
        /// when one is found and updated, the newly added record's ID otherwise, or 0 when there
        /// are no credentials.
        /// </summary>
        private static int SaveCreds(Credential credentials)
        {
            if (credentials == null)
            {
                return 0;
            }

            var factory = new CredentialManager();

            //we know the type of credentials, so now we can update it
            var isOAuth = credentials is OAuth2Credential;
            //look up the existing credentials in the DB by their ID
            SmtpServerCredential existingSmtpCreds = null;
            OAuth2Credential existingOAuth2Creds = null;

            // The lookup uses the type of the incoming credential. An ID that UpdateSmtpServer
            // cleared for a type change skips both lookups, which forces the add path below.
            if (credentials.ID.HasValue && isOAuth)
            {
                existingOAuth2Creds = factory.GetCredential<OAuth2Credential>(@"Orion", credentials.ID.Value);
            }
            else if (credentials.ID.HasValue)
            {
                existingSmtpCreds = factory.GetCredential<SmtpServerCredential>(@"Orion", credentials.ID.Value);
            }

            if (!isOAuth)
            {
                var incomingCreds = (SmtpServerCredential)credentials;

                // An existing record is updated only when the lookup returned one that has an ID.
                // Otherwise the incoming credential is added as new.
                if (existingSmtpCreds != null && existingSmtpCreds.ID.HasValue)
                {
                    //login is updated to the newly specified one
                    existingSmtpCreds.Username = incomingCreds.Username;

                    //password is updated only if a new one is specified (we don't input it from the UI)
                    if (incomingCreds.Password != HiddenPassword)
                    {
                        existingSmtpCreds.Password = incomingCreds.Password;
                    }

                    // The name fallback is applied to the incoming object, while the record
                    // written on this path is existingSmtpCreds.
                    incomingCreds.Name = !string.IsNullOrEmpty(incomingCreds.Name) ? incomingCreds.Name : incomingCreds.Username;
                    factory.UpdateCredential(@"Orion", existingSmtpCreds);
                    return existingSmtpCreds.ID.Value;
                }

                // On the add path, an empty Name falls back to the Username. For example, Name ""
                // with Username "alerts" stores Name "alerts".
                incomingCreds.Name = !string.IsNullOrEmpty(incomingCreds.Name) ? incomingCreds.Name : incomingCreds.Username;

                factory.AddCredential(@"Orion", incomingCreds);
                // Returns 0 if the added credential still has no ID after AddCredential.
                return incomingCreds.ID.GetValueOrDefault();
            }

            var incomingOAuthCreds = (OAuth2Credential)credentials;

            // Scope, AccessTokenUrl and ClientId are always overwritten, including with null.
            // ClientSecret and Tenant are kept whenever the incoming value equals HiddenPassword.
            if (existingOAuth2Creds != null && existingOAuth2Creds.ID.HasValue)
            {
                //clientId and scope is updated to the newly specified one
                existingOAuth2Creds.Scope = incomingOAuthCreds.Scope;
                existingOAuth2Creds.AccessTokenUrl = incomingOAuthCreds.AccessTokenUrl;
                existingOAuth2Creds.ClientId = incomingOAuthCreds.ClientId;

                //clientSecret is updated only if a new one is specified (we don't input it from the UI)
                if (incomingOAuthCreds.ClientSecret != HiddenPassword)
                {
                    existingOAuth2Creds.ClientSecret = incomingOAuthCreds.ClientSecret;
                }

                //tenant is updated only if a new one is specified (we don't input it from the UI)
                if (incomingOAuthCreds.Tenant != HiddenPassword)
                {
                    existingOAuth2Creds.Tenant = incomingOAuthCreds.Tenant;
                }

                factory.UpdateCredential(@"Orion", existingOAuth2Creds);
                return existingOAuth2Creds.ID.Value;
            }

            // A new OAuth2 credential with no name is named after its ClientId.
            if (string.IsNullOrEmpty(incomingOAuthCreds.Name))
            {
                incomingOAuthCreds.Name = incomingOAuthCreds.ClientId;
            }

            factory.AddCredential(@"Orion", incomingOAuthCreds);
            // As on the SMTP add path, 0 is returned when no ID is present after the add.
            return incomingOAuthCreds.ID.GetValueOrDefault();
        }
    }
}
