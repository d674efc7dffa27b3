/*
 * Turns a reader of flat rows, one row per pool member, into Pool objects that each hold their
 * members. Rows are grouped on the integer pool id in column 0 through a dictionary keyed by that
 * id, and an empty reader yields an empty array.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability
{
	internal static class HighAvailabilityDataReaderExtensions
	{
		public static Pool[] GetPoolsWithMembers(this IDataReader reader)
		{
			var pools = new Dictionary<int, Pool>();

			while (reader.Read())
			{
				var poolId = reader.GetInt32(0);

				Pool pool;
				// The first row seen for a pool id creates the pool and fixes its DisplayName;
				// later rows with the same id only append a member, so their DisplayName column is
				// ignored.
				if (!pools.TryGetValue(poolId, out pool))
				{
					pool = new Pool
					{
						PoolId = poolId,
						DisplayName = (string)reader["DisplayName"],
						Members = new List<PoolMember>()
					};
					pools.Add(poolId, pool);
				}

				pool.Members.Add(new PoolMember
				{
					PoolMemberId = (int)reader["PoolMemberId"],
					PoolMemberType = (string)reader["PoolMemberType"],
					HostName = (string)reader["HostName"]
				});
			}

			return pools.Select(p => p.Value).ToArray();
		}
	}
}
