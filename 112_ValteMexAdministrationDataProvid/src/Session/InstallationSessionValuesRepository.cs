/*
 * Stores named string values for the installation session through ISqlDatabase, either as plain
 * text or as JSON. The JSON methods build on the plain ones: SetValueInJson serializes and then
 * calls SetValue, and GetValueFromJson calls GetValue and then deserializes.
 */
using System;
using System.IO;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.Parser;

namespace ValteMex.Administration.DataProviders.Session
{
    public class InstallationSessionValuesRepository : IInstallationSessionValuesRepository
    {
        private readonly ISqlDatabase sqlDatabase;
        private readonly JsonSerializerWrapper jsonWrapper;

        public InstallationSessionValuesRepository(ISqlDatabase sqlDatabase, Func<Type, ILogger> logger)
        {
            Require.NotNull(sqlDatabase, nameof(sqlDatabase));
            Require.NotNull(logger, nameof(logger));

            this.sqlDatabase = sqlDatabase;
            // One serializer wrapper is created per repository and reused by every JSON call.
            jsonWrapper = new JsonSerializerWrapper(logger);
        }

        public string GetValue(string key)
        {
            var sqlQuery = new GetInstallationSessionValueSqlQuery(key);
            return sqlDatabase.Read(sqlQuery);
        }

        public T GetValueFromJson<T>(string key) where T : class, new()
        {
            var jsonValue = GetValue(key);
            // A missing value returns null without calling the deserializer; T must be a class
            // with a parameterless constructor.
            if (jsonValue is null)
            {
                return null;
            }

            using var reader = new StringReader(jsonValue);
            return jsonWrapper.Deserialize<T>(reader);
        }

        public void SetValue(string key, string value)
        {
            // A null key or value is rejected before any command is built, while an empty string
            // is accepted and stored.
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            if (value == null)
                throw new ArgumentNullException(nameof(value));

            var command = new SetInstallationSessionValueCommand(key, value);
            sqlDatabase.Execute(command);
        }

        public void SetValueInJson<T>(string key, T value)
        {
            using var writer = new StringWriter();
            jsonWrapper.Serialize(writer, value);
            SetValue(key, writer.ToString());
        }

        public void ClearValues()
        {
            // The command takes no key, so no filter is passed with it.
            var command = new ClearInstallationSessionValuesCommand();
            sqlDatabase.Execute(command);
        }
    }
}
