/*
 * Checks whether an entity exists by querying Metadata.Entity over a new system connection on
 * every call, with no caching.
 */
using System;
using System.Text;
using ValteMex.InformationService.InformationServiceClient;

namespace ValteMex.Orion.Core.Common.EntityManager
{
    internal sealed class SwisEntityManager : IEntityManager
    {
        public bool IsThereEntity(string entityName)
        {
            return CheckEntityExistence(entityName);
        }

        private static bool CheckEntityExistence(string entityName)
        {
            using (var connection = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            {
                var sb = new StringBuilder();
                sb.Append("\r\nSELECT FullName ");
                sb.Append("\r\nFROM Metadata.Entity ");
                sb.Append("\r\nWHERE \r\n    FullName LIKE @entityName ");
                // A name matches when it fits a FullName through LIKE or appears in the Aliases
                // array.
                sb.Append("\r\n    OR arraycontains(Aliases, @entityName) = true");

                var selectEntityExistence = sb.ToString();

                using (var cmd = new InformationServiceCommand(selectEntityExistence, connection))
                {
                    // A null name is sent as an empty string rather than as a null parameter.
                    cmd.Parameters.AddWithValue("entityName", entityName ?? string.Empty);
                    var result = cmd.ExecuteScalar();
                    // Any returned row means the entity exists, while an empty result gives a null
                    // scalar and false.
                    return result != null && result != DBNull.Value;
                }
            }
        }
    }
}
