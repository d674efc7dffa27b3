/*
 * Reads one named value from the installation session values table, matched by the Key parameter.
 */
using System;
using System.Data;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Session
{
    public class GetInstallationSessionValueSqlQuery : ISqlDbQuery<string>
    {
        public string Key { get; }

        public GetInstallationSessionValueSqlQuery(string key)
        {
            this.Key = key;
        }

        public string Read(IDataReader dataReader)
        {
            // No matching row throws with the key in the message, while a row whose Value is NULL
            // returns null.
            if (!dataReader.Read())
            {
                throw new InvalidOperationException($"Cannot read value for installation session key: \"{this.Key}\".");
            }

            return dataReader.IsDBNull(0) ? null : dataReader.GetString(0);
        }

        public bool IsProcedure => false;
        public string GetSqlQuery() => $"select Value from dbo.SWA_InstallationSession_Values where Name = @Key;";
    }
}
