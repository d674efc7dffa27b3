/*
 * Reads one container's name and status with a NOLOCK query and returns them as a dictionary where
 * key 0 holds the name and key 1 the numeric status converted to text; an unknown id gives an
 * empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using ValteMex.Orion.Common;
using ValteMex.Data.SQL;


namespace ValteMex.Orion.Core.Common.DALs
{
    public class ContainerDAL
    {
        public static Dictionary<int, String> GetContainerData(int containerId)
        {
            const string commandText = "SELECT Name, Status FROM Containers WITH (NOLOCK) WHERE ContainerID = @ContainerId";

            var result = new Dictionary<int, string>();

            using (var cmd = SqlHelper.GetTextCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@ContainerId", containerId);

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    int nameColumnOrdinal = reader.GetOrdinal("Name");
                    int statusColumnOrdinal = reader.GetOrdinal("Status");

                    while (reader.Read())
                    {
                        // If the query returned a second row, these Add calls would throw because
                        // keys 0 and 1 already exist.
                        result.Add(0, reader.GetString(nameColumnOrdinal));
                        result.Add(1, reader.GetInt32(statusColumnOrdinal).ToString());
                    }
                }
            }
            return result;
        }
    }
}
