/*
 * Builds an SQL upsert for one named session value: inside a transaction it updates the row with
 * the given Name if one exists and inserts a new row otherwise. Name must not be null, but Value
 * is not checked, so a null value goes into the command as is.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Session
{
    public class UpsertInstallationSessionValueCommand : SqlDbCommand
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public UpsertInstallationSessionValueCommand(string name, string value)
        {
            Require.NotNull(name, nameof(name));
            Name = name;
            Value = value;
        }

        public override string GetSqlQuery()
        {
            return @"
                BEGIN TRAN
                     IF EXISTS (SELECT 1 FROM [dbo].[SWA_InstallationSession_Values] WHERE Name = @Name)
                     UPDATE [dbo].[SWA_InstallationSession_Values] SET Value = @Value WHERE Name = @Name;
                     ELSE
                     INSERT INTO [dbo].[SWA_InstallationSession_Values] (Name, Value) VALUES (@Name,@Value)
                COMMIT TRAN";
        }
    }
}
