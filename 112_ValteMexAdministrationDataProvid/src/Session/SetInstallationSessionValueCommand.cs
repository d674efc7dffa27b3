/*
 * Builds SQL that stores a named session value: it updates the row whose Name equals the key and,
 * when @@ROWCOUNT shows no row was updated, inserts a new row. The @Key and @Value placeholders
 * match the Key and Value properties.
 */
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Session
{
    public class SetInstallationSessionValueCommand : SqlDbCommand
    {
        public string Key { get; }
        public string Value { get; }

        public SetInstallationSessionValueCommand(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public override string GetSqlQuery()
        {
            return
                @"
                    update dbo.SWA_InstallationSession_Values set Value = @Value where Name = @Key
                    IF @@ROWCOUNT= 0
                        insert into dbo.SWA_InstallationSession_Values(Name, Value) values(@Key, @Value);";
        }
    }
}
