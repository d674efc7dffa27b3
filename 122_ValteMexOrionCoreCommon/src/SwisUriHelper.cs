/*
 * Resolves SWIS Uri strings for net-object keys. A lookup of net-object-to-entity mappings is read
 * once from Orion.NetObjectTypesExt, and one mapping is chosen for the given net object name.
 * SwisUriQueryFilterCreator then builds SWQL queries over the mapping's key properties, and they
 * all run on a single proxy. Each returned row's first column is paired with a key rebuilt from
 * the row's remaining columns. The lazily loaded lookup is the only state shared across calls.
 */
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Orion.Core.Common.Models;
using System.Threading;

namespace ValteMex.Orion.Core.Common
{
	public class SwisUriHelper : ISwisUriHelper
	{
		private readonly IInformationServiceProxyCreator serviceProxyCreator;
		/// <summary>
		/// Mapping rows grouped by Name. One name can have several rows, for example one per key
		/// property of a composite key.
		/// </summary>
		private readonly Lazy<ILookup<String, NetObjectTypeEx>> netObjectTypesExtSwisInfo;

		public SwisUriHelper(IInformationServiceProxyCreator serviceProxyCreator)
		{
			this.serviceProxyCreator = serviceProxyCreator ?? throw new ArgumentNullException("serviceProxyCreator");
			// With PublicationOnly, concurrent first calls may each run the load query, but only
			// one result is kept. A load that throws is not cached, so the next access tries
			// again.
			this.netObjectTypesExtSwisInfo = new Lazy<ILookup<String, NetObjectTypeEx>>(LoadNetObjectTypesExtSwisInfo, LazyThreadSafetyMode.PublicationOnly);
		}

		/// <summary>
		/// Runs one query over the mapping table and turns every row into a NetObjectTypeEx. The
		/// proxy is disposed before the lookup is returned.
		/// </summary>
		private ILookup<String, NetObjectTypeEx> LoadNetObjectTypesExtSwisInfo()
		{
			using (IInformationServiceProxy2 swis = this.serviceProxyCreator.Create())
			{
				DataTable qres = swis.Query("SELECT EntityType, Name, Prefix, KeyProperty, NameProperty, KeyPropertyIndex, CanConvert FROM Orion.NetObjectTypesExt");
				var res = qres.Rows.Cast<DataRow>()
					.Select(row => new NetObjectTypeEx(
						row.Field<String>("EntityType"),
						row.Field<String>("Name"),
						row.Field<String>("Prefix"),
						row.Field<String>("KeyProperty"),
						row.Field<String>("NameProperty"),
						row.Field<Int16>("CanConvert"),
						row.Field<Int32>("KeyPropertyIndex")
						))
						.ToLookup(k => k.Name);

				return res;
			}
		}

		/// <summary>
		/// Keys in the result are rebuilt from the returned rows, so ids with no matching entity
		/// are simply absent. Looking up such a key gives an empty sequence. An empty entityIds
		/// array returns an empty lookup without contacting SWIS.
		/// </summary>
		public ILookup<NetObjectKey, String> GetSwisUriBatch(string netObject, params NetObjectKey[] entityIds)
		{
			if (netObject == null)
			{
				throw new ArgumentNullException("netObject");
			}

			if (entityIds == null)
			{
				throw new ArgumentNullException("entityIds");
			}

			var bind = GetSwisUriBatchInternal(netObject, entityIds)
				.ToLookup(k => k.Key, v => v.Value);

			return bind;
		}

		/// <summary>
		/// Returns the Uri from the first returned row, or null when nothing matched.
		/// </summary>
		public String GetSwisUri(string netObject, NetObjectKey entityId)
		{
			if (netObject == null)
			{
				throw new ArgumentNullException("netObject");
			}

			if (entityId == null)
			{
				throw new ArgumentNullException("entityId");
			}

			return GetSwisUriBatchInternal(netObject, entityId)
				.Select(x => x.Value)
				.FirstOrDefault();
		}

		public String GetSwisUri(string netObject, int entityId)
		{
			if (netObject == null)
			{
				throw new ArgumentNullException("netObject");
			}

			// Wraps the int as a single-attribute key, so it works only for net objects mapped to
			// exactly one key property.
			return GetSwisUri(netObject, new NetObjectKey(entityId));
		}

		private IEnumerable<KeyValuePair<NetObjectKey, String>> GetSwisUriBatchInternal(string netObject, params NetObjectKey[] entityIds)
		{
			if (entityIds.Length == 0)
			{
				return Enumerable.Empty<KeyValuePair<NetObjectKey, String>>();
			}

			// Returns the chosen mapping's rows ordered by KeyPropertyIndex. That order fixes the
			// column order in the generated queries and in the rebuilt keys.
			NetObjectTypeEx[] netObjectSwisInfo = this.GetNetObjectSwisEntityInfo(netObject);
			if (netObjectSwisInfo.Any() == false)
			{
				throw new ArgumentException($"Missing mapping NetObject<->Entity for '{netObject}' in NetObjectTypesExt.", "netObject");
			}

			// Every key must have exactly one value per mapped key property. For example, a
			// mapping with two key properties rejects a key holding a single value.
			if (entityIds.Any(id => id.KeyAttributes.Length != netObjectSwisInfo.Length))
			{
				throw new ArgumentException($"Key length mismatch. NetObject's '{netObject}' Entity has {netObjectSwisInfo.Length} keys defined but 'entityIds' contains keys of different length.", "entityIds");
			}

			// All rows of the chosen mapping share one EntityType, so the first row's type is used
			// for all queries.
			List<SwisQueryData> swisUriCommand = GetSwisUriQueries(netObjectSwisInfo.First().EntityType, 
				netObjectSwisInfo.Select(n => n.KeyProperty).ToArray(), entityIds);

			var res = new List<KeyValuePair<NetObjectKey, String>>();
			using (IInformationServiceProxy2 swis = this.serviceProxyCreator.Create())
			{
				foreach (var command in swisUriCommand)
				{
					// Compound queries carry their values inline and set no Parameters.
					DataTable qres = swis.Query(command.QueryText, command.Parameters);
					res.AddRange(qres.Rows.Cast<DataRow>()
						.Select(row => new KeyValuePair<NetObjectKey, String>(
							new NetObjectKey
							{
								KeyAttributes = row.ItemArray.Skip(1)
									.Select(x => x == DBNull.Value ? null : x)
									.ToArray()
							},
							row.Field<String>(0)
							))
						.ToList());
				}
				return res;
			}
		}

		private NetObjectTypeEx[] GetNetObjectSwisEntityInfo(string netObject)
		{
			// A name absent from the lookup yields an empty sequence rather than throwing. Only
			// mappings that convert both ways or from net object to entity count.
			var query = this.netObjectTypesExtSwisInfo.Value[netObject].Where(n => new NetObjectTypeCanConvert[] { NetObjectTypeCanConvert.Both, NetObjectTypeCanConvert.NetObjectToEntity }.Contains(n.CanConvert));
			if (query.Any() == false)
			{
				return new NetObjectTypeEx[0];
			}
			// Splits the candidates by (CanConvert, EntityType) and keeps the group with the
			// lowest CanConvert value. Among groups with equal CanConvert, the first one seen
			// wins. That group's rows are returned sorted by key index.
			var res = query.GroupBy(n => new { typeCanConvert = n.CanConvert, type = n.EntityType }).OrderBy(ng => ng.Key.typeCanConvert).First().OrderBy(n => n.KeyPropertyIndex);

			return res.ToArray();
		}

		private List<SwisQueryData> GetSwisUriQueries(string entityType, string[] idColumnNames, NetObjectKey[] entityIds)
		{
			if (string.IsNullOrEmpty(entityType))
			{
				throw new ArgumentNullException("entityType");
			}
			if (idColumnNames == null)
			{
				throw new ArgumentNullException("idColumnNames");
			}
			if (entityIds == null)
			{
				throw new ArgumentNullException("entityIds");
			}
			if (idColumnNames.Length == 0)
			{
				throw new ArgumentException("idColumnNames cannot be empty.", "idColumnNames");
			}

			var queries = new List<SwisQueryData>();
			// The creator stores per-call lists that it never clears, so a fresh instance is made
			// for each call.
			SwisUriQueryFilterCreator queryFilterCreator = new SwisUriQueryFilterCreator();

			// A single key column takes the id-list and range path. Multi-column keys become
			// OR-joined AND groups.
			if (idColumnNames.Length == 1)
			{
				queries.AddRange(queryFilterCreator.GetSwqlQueryCommands(entityIds.Select(id => id.KeyAttributes[0].ToString()),idColumnNames[0], entityType));

			}
			else
			{
				queries.AddRange(queryFilterCreator.GetCompoundQueries(entityType, idColumnNames, entityIds));
			}
			return queries;
		}
	}
}
