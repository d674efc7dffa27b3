/*
 * Records in the database that IP groups or applications have changed. One SQL batch upserts a
 * "True" flag row into NetFlowGlobalStates and a timestamp row into NetFlowGlobalSettings. Each
 * kind has two public entry points: one joins a caller's connection and transaction, and the
 * parameterless one leaves connection handling to SqlHelper. Both funnel into one private method
 * that takes the two key names.
 */
using ValteMex.Data.SQL;
using System;
using System.Data.SqlClient;
using ValteMex.Netflow.Common.Interfaces;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    public class IPGroupsAndAppsFlagsUpdater : IIPGroupsAndAppsFlagsUpdater
    {
        private readonly ITimeProvider timeProvider;

        public IPGroupsAndAppsFlagsUpdater(ITimeProvider timeProvider)
        {
            this.timeProvider = timeProvider;
        }

        /// <summary>
        /// Key pair for IP groups: the flag key in NetFlowGlobalStates and the date key in
        /// NetFlowGlobalSettings.
        /// </summary>
        private const string IpGroupsModifiedKeyName = "IPGroupsModified";
        private const string LastIpGroupUpdateDateKeyName = "LastIPAddressGroupUpdate";

        /// <summary>
        /// Both arguments are required, so the two upserts commit or roll back with the caller's
        /// other work in that transaction; a null throws ArgumentNullException before any SQL is
        /// built.
        /// </summary>
        public void SetIpGroupAsModifiedNow(SqlConnection connection, SqlTransaction transaction)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            SetAsModifiedNow(IpGroupsModifiedKeyName, LastIpGroupUpdateDateKeyName, connection, transaction);
        }

        /// <summary>
        /// Runs the command through the SqlHelper overload that takes no connection or transaction.
        /// </summary>
        public void SetIpGroupAsModifiedNow()
        {
            SetAsModifiedNow(IpGroupsModifiedKeyName, LastIpGroupUpdateDateKeyName, null, null);
        }

        private const string ApplicationsModifiedKeyName = "NetFlowAppsChanged";
        private const string LastApplicationUpdateDateKeyName = "LastApplicationUpdate";

        public void SetApplicationsAsModifiedNow(SqlConnection connection, SqlTransaction transaction)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            SetAsModifiedNow(ApplicationsModifiedKeyName, LastApplicationUpdateDateKeyName, connection, transaction);
        }

        public void SetApplicationsAsModifiedNow()
        {
            SetAsModifiedNow(ApplicationsModifiedKeyName, LastApplicationUpdateDateKeyName, null, null);
        }

        private void SetAsModifiedNow(string modifiedKeyName, string dateTimeKeyName, SqlConnection connection, SqlTransaction transaction)
        {
            // Each key is checked with IF EXISTS and then updated or inserted, so a repeated call
            // overwrites the existing row instead of adding another one.
            using (var updateCommand = SqlHelper.GetTextCommand(@"
IF EXISTS (SELECT 1 FROM [dbo].[NetFlowGlobalStates] WHERE [KeyName] = @ModifiedKeyName)
    UPDATE [dbo].[NetFlowGlobalStates] SET [Value] = @ModifiedValue WHERE [KeyName] = @ModifiedKeyName
ELSE
    INSERT INTO [dbo].[NetFlowGlobalStates]([KeyName],[Value]) VALUES (@ModifiedKeyName, @ModifiedValue)

IF EXISTS (SELECT 1 FROM [dbo].[NetFlowGlobalSettings] WHERE [KeyName] = @DateTimeKeyName)
    UPDATE [dbo].[NetFlowGlobalSettings] SET [Value] = @DateTimeValue WHERE [KeyName] = @DateTimeKeyName
ELSE
    INSERT INTO [dbo].[NetFlowGlobalSettings]([KeyName],[Value]) VALUES (@DateTimeKeyName, @DateTimeValue)
"))
            {
                updateCommand.Parameters.AddWithValue("ModifiedKeyName", modifiedKeyName);
                // true.ToString() stores the text "True". The timestamp uses the round-trip "o"
                // format, so it can be parsed back without loss of precision.
                updateCommand.Parameters.AddWithValue("ModifiedValue", true.ToString());
                updateCommand.Parameters.AddWithValue("DateTimeKeyName", dateTimeKeyName);
                updateCommand.Parameters.AddWithValue("DateTimeValue", timeProvider.Now.ToString("o"));

                // The public overloads pass both values or neither, so this check only separates
                // the transactional path from the standalone one.
                if (connection == null || transaction == null)
                {
                    SqlHelper.ExecuteNonQuery(updateCommand);
                }
                else
                {
                    SqlHelper.ExecuteNonQuery(updateCommand, connection, transaction);
                }
            }
        }
    }
}
