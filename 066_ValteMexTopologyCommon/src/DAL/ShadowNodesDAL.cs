/*
 * Deletes every ShadowNodes row whose IPAddress equals the given text, using a parameterized
 * command.
 */
using System.Data.SqlClient;
using ValteMex.Data.SQL;

namespace ValteMex.Topology.Common.DAL
{
    public class ShadowNodesDAL
    {
        public static void DeleteShadowNodes(string ipAddress)
        {
            // Null, empty or whitespace-only input returns without touching the database.
            if (string.IsNullOrEmpty(ipAddress) || string.IsNullOrWhiteSpace(ipAddress))
            {
                return;
            }

            using (SqlCommand deleteCmd = SqlHelper.GetTextCommand(@"DELETE FROM ShadowNodes WHERE IPAddress=@IPAddress"))
            {
                deleteCmd.Parameters.AddWithValue("IPAddress", ipAddress);
                SqlHelper.ExecuteNonQuery(deleteCmd);
            }
        }
    }
}
