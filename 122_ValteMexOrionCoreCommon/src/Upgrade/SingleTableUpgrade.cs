/*
 * Drives a table upgrade whose steps are SQL scripts read from an XML configuration. Init must run
 * first: it takes two timeouts and nine scripts, and every other method reads the values it
 * stores. StartUpgrade uses its check scripts to decide whether anything is needed. It then either
 * runs the direct update at once or prepares the lazy path by creating the new table. The lazy
 * path is served by IsLazyUpgradeStarted, repeated DoContinueLazyUpgrade steps and GetProgress,
 * and it ends with FinishLazyUpgrade on a connection the caller supplies.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Interfaces;
using ValteMex.Logging;
using System.Security.Principal;

namespace ValteMex.Orion.Core.Common.Upgrade
{
    public class SingleTableUpgrade : ILazyUpgrade
    {
        /// <summary>
        /// All instances share this log, and every message carries Info.Description to tell
        /// upgrades apart.
        /// </summary>
        public static readonly Log log = new Log();

        #region ILazyUpgrade Members

        public LazyUpgradeInfo Info { get; private set; }

        /// <summary>
        /// Command timeout in seconds for the new-table, direct-update and progress commands.
        /// ExistsAnyRow does not apply it.
        /// </summary>
        public int DefaultExecTimeout { get; private set; }

        /// <summary>
        /// Timeout in seconds used only by FinishLazyUpgrade.
        /// </summary>
        public int DefaultFinishTimeout { get; private set; }

        public string SqlScriptForUpgradeNeeded { get; private set; }

        public string SqlScriptForUpdateType { get; private set; }

        public string SqlScriptForNewTable { get; private set; }

        public string SqlScriptForNewTablePost { get; private set; }

        public string SqlScriptForUpdateRequest { get; private set; }

        public string SqlScriptForDirectUpdate { get; private set; }

        public string SqlScriptForLazyUpdate { get; private set; }

        public string SqlScriptForProgress { get; private set; }

        public string SqlScriptForFinishUpgrade { get; private set; }

        public void Init(XElement config, LazyUpgradeInfo info)
        {
            // These locals reuse the property names, so the assignments below need "this." to
            // reach the properties.
            var DefaultExecTimeout = config.Element("DefaultExecTimeout");
            var DefaultFinishTimeout = config.Element("DefaultFinishTimeout");
            var SqlScriptForUpgradeNeeded = config.Element("SqlScriptForUpgradeNeeded");
            var SqlScriptForUpdateType = config.Element("SqlScriptForUpdateType");
            var SqlScriptForNewTable = config.Element("SqlScriptForNewTable");
            var SqlScriptForNewTablePost = config.Element("SqlScriptForNewTablePost");
            var SqlScriptForUpdateRequest = config.Element("SqlScriptForUpdateRequest");
            var SqlScriptForDirectUpdate = config.Element("SqlScriptForDirectUpdate");
            var SqlScriptForLazyUpdate = config.Element("SqlScriptForLazyUpdate");
            var SqlScriptForProgress = config.Element("SqlScriptForProgress");
            var SqlScriptForFinishUpgrade = config.Element("SqlScriptForFinishUpgrade");
            // Every one of the eleven elements must be present, and a missing one is logged and
            // throws ArgumentException with the whole configuration in the message. An empty
            // element passes this check, but an empty timeout then fails in int.Parse with
            // FormatException.
            if (new[]
            {
                DefaultExecTimeout,
                DefaultFinishTimeout,
                SqlScriptForUpgradeNeeded,
                SqlScriptForUpdateType,
                SqlScriptForNewTable,
                SqlScriptForNewTablePost,
                SqlScriptForUpdateRequest,
                SqlScriptForDirectUpdate,
                SqlScriptForLazyUpdate,
                SqlScriptForProgress,
                SqlScriptForFinishUpgrade
            }.Any(item => item == null))
            {
                log.Error("Incomplete configuration: " + config);
                throw new ArgumentException("Incomplete configuration: " + config);
            }

            this.Info = info;
            this.DefaultExecTimeout = int.Parse(DefaultExecTimeout.Value);
            this.DefaultFinishTimeout = int.Parse(DefaultFinishTimeout.Value);
            this.SqlScriptForUpgradeNeeded = SqlScriptForUpgradeNeeded.Value;
            this.SqlScriptForUpdateType = SqlScriptForUpdateType.Value;
            this.SqlScriptForNewTable = SqlScriptForNewTable.Value;
            this.SqlScriptForNewTablePost = SqlScriptForNewTablePost.Value;
            this.SqlScriptForUpdateRequest = SqlScriptForUpdateRequest.Value;
            this.SqlScriptForDirectUpdate = SqlScriptForDirectUpdate.Value;
            this.SqlScriptForLazyUpdate = SqlScriptForLazyUpdate.Value;
            this.SqlScriptForProgress = SqlScriptForProgress.Value;
            this.SqlScriptForFinishUpgrade = SqlScriptForFinishUpgrade.Value;
        }

        public void StartUpgrade()
        {
            log.InfoFormat("Start lazy upgrade for {0}.", this.Info.Description);

            // If the need-check script returns no row, the upgrade ends here with nothing changed.
            if (this.ExistsAnyRow(this.SqlScriptForUpgradeNeeded) == false)
            {
                log.InfoFormat("Lazy upgrade for {0} is not needed. Finished.", this.Info.Description);
                return;
            }

            // A row from the type script picks the lazy path, and no row picks the direct update.
            if (this.ExistsAnyRow(this.SqlScriptForUpdateType))
            {
                log.Info("Lazy upgrade was selected.");
                this.PrepareLazyUpdate();
            }
            else
            {
                log.Info("Direct upgrade was selected.");
                this.ExecuteDirectUpdate();
            }

            log.InfoFormat("Initial phase of lazy upgrade for {0} finished.", this.Info.Description);
        }

        public bool IsLazyUpgradeStarted()
        {
            log.InfoFormat("Check whether lazy upgrade was requested for {0}.", this.Info.Description);
            // True when the request script returns at least one row.
            return this.ExistsAnyRow(this.SqlScriptForUpdateRequest);
        }

        public bool DoContinueLazyUpgrade()
        {
            log.DebugFormat("Next lazy upgrade step for {0}.", this.Info.Description);

            // Each call runs the lazy-update script once. A returned row is read as work still
            // left, so false marks the end of the lazy steps.
            var any = this.ExistsAnyRow(this.SqlScriptForLazyUpdate);
            log.DebugFormat("Is there anything else to process from {0}? {1}", this.Info.Description, any);
            return any;
        }

        public int GetProgress()
        {
            log.DebugFormat("Start getting progress for {0}.", this.Info.Description);

            // Stays 0 when the scalar is DBNull, and a null result also converts to 0 through
            // Convert.ToInt32.
            var progress = 0;
            try
            {
                using (var cmd = SqlHelper.GetTextCommand(SqlScriptForProgress))
                {
                    cmd.CommandTimeout = this.DefaultExecTimeout;
                    var result = SqlHelper.ExecuteScalar(cmd);
                    if (result != DBNull.Value)
                    {
                        progress = Convert.ToInt32(result);
                    }
                }
            }
            catch (Exception ex)
            {
                // GetProgress never throws: any failure is logged and reported as 0.
                log.Error("Error while getting progress. Return 0 by default.", ex);
                return 0;
            }

            log.DebugFormat("End getting progress for {0}.", this.Info.Description);
            return progress;
        }
        #endregion ILazyUpgrade


        #region BASIC METHODS
        /// <summary>
        /// Only the presence of a first row matters, and its values are never read.
        /// </summary>
        private bool ExistsAnyRow(string sqlScript)
        {
            using (var cmd = SqlHelper.GetTextCommand(sqlScript))
            using (var rd = SqlHelper.ExecuteReader(cmd))
            {
                return rd.Read();
            }
        }

        private void ExecuteDirectUpdate()
        {
            log.InfoFormat("Direct upgrade for {0} is starting.", this.Info.Description);
            using (var cmd = SqlHelper.GetTextCommand(this.SqlScriptForDirectUpdate))
            {
                cmd.CommandTimeout = this.DefaultExecTimeout;
                SqlHelper.ExecuteNonQuery(cmd);
            }
            log.InfoFormat("Direct upgrade for {0} has finished.", this.Info.Description);
        }

        /// <summary>
        /// The post script runs only after the new-table script succeeds, since an exception from
        /// either one propagates to StartUpgrade.
        /// </summary>
        private void PrepareLazyUpdate()
        {
            log.InfoFormat("Starting preparation for lazy upgrade for {0}.", this.Info.Description);
            
            log.InfoFormat("CREATE NEW TABLE phase for {0}.", this.Info.Description);
            using (var cmd = SqlHelper.GetTextCommand(this.SqlScriptForNewTable))
            {
                cmd.CommandTimeout = this.DefaultExecTimeout;
                SqlHelper.ExecuteNonQuery(cmd);
            }

            log.InfoFormat("POST ACTION AFTER CREATE NEW TABLE phase for {0}.", this.Info.Description);
            using (var cmd = SqlHelper.GetTextCommand(this.SqlScriptForNewTablePost))
            {
                cmd.CommandTimeout = this.DefaultExecTimeout;
                SqlHelper.ExecuteNonQuery(cmd);
            }
            log.InfoFormat("Preparation for lazy upgrade for {0} has finished.", this.Info.Description);
        }

        /// <summary>
        /// Runs on the caller's connection, which must already be open and is left open, so the
        /// caller owns its lifetime.
        /// </summary>
        public void FinishLazyUpgrade(SqlConnection connection)
        {
            log.InfoFormat("Starting direct finish in lazy upgrade for {0}.", this.Info.Description);

            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = this.SqlScriptForFinishUpgrade;
                cmd.CommandTimeout = this.DefaultFinishTimeout;
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();
            }

            log.InfoFormat("Finishing direct finish in lazy upgrade for {0}.", this.Info.Description);
        }

        #endregion BASIC METHODS
    }
}
