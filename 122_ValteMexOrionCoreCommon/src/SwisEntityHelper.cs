using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Reads entity properties through the query service. A short entity name is resolved to its
	/// type and key column via Orion.NetObjectTypesExt, which is loaded once per instance.
	/// </summary>
	public class SwisEntityHelper : ISwisEntityHelper
	{
		private static readonly Log log = new ValteMex.Logging.Log();

		private readonly IInformationServiceProxyCreator serviceProxyCreator;

		/// <summary>
		/// Stays null until a first complete load. It is never refreshed afterwards.
		/// </summary>
		private Dictionary<string, NetObjectTypeEx> netObjectTypeCache;

		public SwisEntityHelper(IInformationServiceProxyCreator serviceProxyCreator)
		{
			if (serviceProxyCreator == null)
			{
				throw new ArgumentNullException(nameof(serviceProxyCreator));
			}

			this.serviceProxyCreator = serviceProxyCreator;
		}

		/// <summary>
		/// Get single propery. Uses KeyProperty to search for entity.
		/// </summary>
		/// <param name="entity">Entity type</param>
		/// <param name="entityId">Value of identifier</param>
		/// <param name="property">Name of required property</param>
		public T? GetProperty<T>(string entity, int entityId, string property) where T : struct
		{
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}

			var nettype = GetNetObjectTypeForEntity(entity);

			// The numeric id is compared as a quoted string literal against the type's key column.
			return GetProperty<T>(nettype.EntityType, nettype.KeyProperty, entityId.ToString(), property);
		}

		/// <summary>
		/// Get single propery. Uses "Uri" property to search for entity.
		/// </summary>
		/// <param name="entity">Entity type</param>
		/// <param name="uri">Uri value</param>
		/// <param name="property">Name of required property</param>
		public T? GetPropertyByUri<T>(string entity, string uri, string property) where T : struct
		{
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}

			// The entity is used directly as the entity type, with no type lookup, so the full
			// type name is expected here.
			return GetProperty<T>(entity, "Uri", uri, property);
		}

		/// <summary>
		/// Get properties. Uses KeyProperty to search for entity.
		/// </summary>
		/// <param name="entity">Entity type</param>
		/// <param name="entityId">Value of identifier</param>
		/// <param name="properties">Array of required properties</param>
		public Dictionary<string, object> GetProperties(string entity, int entityId, params string[] properties)
		{
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}

			var nettype = GetNetObjectTypeForEntity(entity);

			return GetProperties(nettype.EntityType, nettype.KeyProperty, entityId, properties);
		}

		/// <summary>
		/// Get properties. Uses KeyProperty to search for entities.
		/// </summary>
		/// <param name="entity">Entity type</param>
		/// <param name="entityIds">Values of identifier</param>
		/// <param name="properties">Array of required properties</param>
		public DataTable GetProperties(string entity, IEnumerable<int> entityIds, params string[] properties)
		{
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}

			var nettype = GetNetObjectTypeForEntity(entity);

			return GetProperties(nettype.EntityType, nettype.KeyProperty, entityIds, properties);
		}

		/// <summary>
		/// Get properties. Uses given identifier to search for entity.
		/// </summary>
		/// <param name="entityType">Entity type</param>
		/// <param name="idProperty">Identifier property</param>
		/// <param name="entityId">Value of identifier</param>
		/// <param name="properties">Array of required properties</param>
		private Dictionary<string, object> GetProperties(string entityType, string idProperty, int entityId, string[] properties)
		{
			// Keys are case-insensitive, so callers may use any casing of the requested names.
			var output = new Dictionary<string, object>(properties.Length, StringComparer.OrdinalIgnoreCase);

			using (var proxy = serviceProxyCreator.Create())
			{
				var whereCondition = WhereConditionBuilder(entityType, idProperty, entityId.ToString(), properties);

				try
				{
					// Only the first matching row is read. When nothing matches, indexing Rows
					// fails, and the error is logged and rethrown.
					var firstRow = proxy.Query(whereCondition).Rows[0];

					foreach (var property in properties)
					{
						var value = firstRow[property];
						// DBNull is mapped to null so callers need not know ADO.NET nulls.
						output[property] = DBNull.Value.Equals(value) ? null : value;
					}
				}
				catch (Exception ex)
				{
					log.Error("Unable to get properties.", ex);
					throw;
				}
			}

			return output;
		}

		/// <summary>
		/// Get properties. Uses given identifier to search for entities.
		/// </summary>
		/// <param name="entityType">Entity type</param>
		/// <param name="idProperty">Identifier property</param>
		/// <param name="entityIds">Values of identifier</param>
		/// <param name="properties">Array of required properties</param>
		public DataTable GetProperties(string entityType, string idProperty, IEnumerable<int> entityIds, string[] properties)
		{
			using (var proxy = serviceProxyCreator.Create())
			{
				var whereCondition = WhereConditionBuilder(entityType, idProperty, entityIds, properties);

				try
				{
					// The table is returned as queried, so its cells still hold DBNull for missing
					// values.
					return proxy.Query(whereCondition);
				}
				catch (Exception ex)
				{
					log.Error("Unable to get properties.", ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Get single propery. Uses given identifier to search for entity.
		/// </summary>
		/// <param name="entityType">Entity type</param>
		/// <param name="idProperty">Identifier property</param>
		/// <param name="entityId">Value of identifier</param>
		/// <param name="property">Name of required property</param>
		private T? GetProperty<T>(string entityType, string idProperty, string entityId, string property) where T : struct
		{
			using (var proxy = serviceProxyCreator.Create())
			{
				var query = WhereConditionBuilder(entityType, idProperty, entityId, property);

				try
				{
					// First column of first row. A failed conversion to T, like a missing row, is
					// logged and rethrown.
					var value = proxy.Query(query).Rows[0][0];

					return DBNull.Value.Equals(value) ? null : (T)Convert.ChangeType(value, typeof(T));
				}
				catch (Exception ex)
				{
					log.Error("Unable to get property.", ex);
					throw;
				}
			}
		}

		private string WhereConditionBuilder(string entityType, string idColumnName, string entityId, params string[] properties)
		{
			// Doubling quotes keeps the id inside its single-quoted literal, e.g. O'B becomes
			// 'O''B'.
			string escapedEntityId = entityId?.Replace("'", "''");
			// Properties are bracketed and comma-joined. Type T, column Id, id 5 and properties A,
			// B give SELECT [A],[B] FROM T WHERE Id='5'.
			return string.Format("SELECT {0} FROM {1} WHERE {2}='{3}'", string.Join(",", properties.Select(p => $"[{p}]")), entityType, idColumnName, escapedEntityId);
		}

		private string WhereConditionBuilder(string entityType, string idColumnName, IEnumerable<int> entityIds, params string[] properties)
		{
			// Ints are joined unquoted, so ids 1, 2, 3 give IN (1,2,3).
			return string.Format("SELECT {0} FROM {1} WHERE {2} IN ({3})", string.Join(",", properties.Select(p => $"[{p}]")), entityType, idColumnName, string.Join(",", entityIds));
		}

		private Dictionary<string, NetObjectTypeEx> LoadNetObjectTypes()
		{
			if (netObjectTypeCache != null)
			{
				return netObjectTypeCache;
			}

			var output = new Dictionary<string, NetObjectTypeEx>(StringComparer.OrdinalIgnoreCase);

			using (var proxy = serviceProxyCreator.Create())
			{
				try
				{
					// Field<int> and Field<short> cannot read DBNull, so a null KeyPropertyIndex
					// or CanConvert fails the whole load.
					foreach (DataRow row in proxy.Query("SELECT EntityType, Name, Prefix, KeyProperty, NameProperty, KeyPropertyIndex, CanConvert FROM Orion.NetObjectTypesExt").Rows)
					{
						var netObj = new NetObjectTypeEx(
							row.Field<string>("EntityType"),
							row.Field<string>("Name"),
							Convert.ToString(row.Field<string>("Prefix")),
							row.Field<string>("KeyProperty"),
							row.Field<string>("NameProperty"),
							row.Field<int>("KeyPropertyIndex"),
							row.Field<short>("CanConvert"));
						// A repeated EntityType keeps the last row read.
						output[netObj.EntityType] = netObj;
						var shortName = row.Field<string>("Name");
						if (shortName != null && !output.ContainsKey(shortName))
						{
							output[shortName] = netObj;
						}
					}
				}
				catch (Exception ex)
				{
					log.Error("Unable to get uri.", ex);
					throw ex;
				}
			}
			// Assigned only after every row is read, so a failed query leaves the cache null and
			// the next call retries.
			netObjectTypeCache = output;

			return output;
		}

		public string GetKeyPropertyForEntity(string entity)
		{
			return GetNetObjectTypeForEntity(entity).KeyProperty;
		}

		private NetObjectTypeEx GetNetObjectTypeForEntity(string entity)
		{
			// The lookup ignores case, as the dictionary was built with OrdinalIgnoreCase.
			if (!LoadNetObjectTypes().TryGetValue(entity, out var nettype))
			{
				string error = string.Format("Unknown entity '{0}'", entity);
				log.Error(error);
				throw new Exception(error);
			}

			return nettype;
		}
	}
}
