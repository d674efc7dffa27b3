/*
 * Links shared credentials to entities through Orion.CredentialRelation records, which are read
 * and written over SWIS connections, while the credentials themselves are stored through
 * ISharedCredentialManager under the fixed owner "SharedCredential". A lookup reads the relation's
 * CredentialID and JSON ConnectionProfile, then loads that credential. An assignment reuses an
 * existing credential with the same name, compared case-insensitively, or adds the given one, then
 * creates a relation row. A deletion removes the relation by its Uri and can also delete the
 * credential once no relation refers to it. Each operation opens and disposes its own proxy.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

using Newtonsoft.Json;

using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

using ValteMex.Logging;

namespace ValteMex.Orion.Core.SharedCredentials
{
	/// <summary>
	/// TCredential is the credential type for every lookup, add and delete made by this instance.
	/// </summary>
	public class OrionEntitySharedCredentialManager<TCredential> : IOrionEntitySharedCredentialManager<TCredential>
		where TCredential : Credential, new()
	{
		#region Constructors

		public OrionEntitySharedCredentialManager()
			: this(SwisConnectionProxyPool.GetCreator(), new CredentialManager())
		{
		}

		public OrionEntitySharedCredentialManager(ISwisConnectionProxyCreator swisConnectionProxyCreator, ISharedCredentialManager sharedCredentialManager)
		{
			_swisConnectionProxyCreator = swisConnectionProxyCreator;
			_sharedCredentialManager = sharedCredentialManager;
		}

		#endregion Constructors

		#region IOrionEntitySharedCredentialManager member implementations

		public OrionEntityCredential<TCredential> GetCredentialsForEntity(string use, string entityUri)
		{
			// An entity is matched by both Uri and use, so both must be non-empty.
			if (string.IsNullOrEmpty(use))
			{
				throw new ArgumentNullException("Parameter use is null or empty.");
			}

			if (string.IsNullOrEmpty(entityUri))
			{
				throw new ArgumentNullException("Parameter entityUri is null or empty.");
			}

			using (var proxy = _swisConnectionProxyCreator.CreateSwisConnection())
			{
				const string query =
					"SELECT CredentialID, ConnectionProfile " +
					"FROM Orion.CredentialRelation " +
					"WHERE " +
						"EntityUri=@entityUri " +
					"AND " +
						"Use=@use";

				var queryParameters = new Dictionary<string, object>
				{
					{"entityUri", entityUri},
					{"use", use}
				};

				// Use and entityUri are sent as query parameters rather than spliced into the SWQL
				// text.
				var table = proxy.Query(query, queryParameters);

				// An empty entityType and an id of 0 only steer which log message the shared
				// method writes. The result is null when no relation matches.
				return GetCredentialsForEntityCommon(table, use, entityUri, string.Empty, 0);
			}
		}

		public OrionEntityCredential<TCredential> GetCredentialsForEntity(string use, long entityId, string entityType)
		{
			if (string.IsNullOrEmpty(use))
			{
				throw new ArgumentNullException("Parameter use is null or empty.");
			}

			// Zero and negative ids are rejected before any query runs.
			if (entityId <= 0)
			{
				throw new ArgumentOutOfRangeException("Parameter entityId should be greater than 0.");
			}

			if (string.IsNullOrEmpty(entityType))
			{
				throw new ArgumentNullException("Parameter entityType is null or empty.");
			}

			using (var proxy = _swisConnectionProxyCreator.CreateSwisConnection())
			{
				const string query =
					"SELECT CredentialID, ConnectionProfile " +
					"FROM Orion.CredentialRelation " +
					"WHERE " +
						"EntityType=@entityType " +
					"AND " +
						"EntityID=@entityId " +
					"AND " +
						"Use=@use";

				var queryParameters = new Dictionary<string, object>
				{
					{"entityType", entityType},
					{"entityId", entityId},
					{"use", use}
				};

				var table = proxy.Query(query, queryParameters);
				// Passing an empty entityUri makes the shared method log by id and type instead.
				return GetCredentialsForEntityCommon(table, use, string.Empty, entityType, entityId);
			}
		}

		public void AssignCredentialToEntity(string use, string entityUri, string entityType, OrionEntityCredential<TCredential> orionEntityCredential)
		{
			if (string.IsNullOrEmpty(use))
			{
				throw new ArgumentNullException("Parameter use is null or empty.");
			}

			if (string.IsNullOrEmpty(entityUri))
			{
				throw new ArgumentNullException("Parameter entityUri is null or empty.");
			}

			if (string.IsNullOrEmpty(entityType))
			{
				throw new ArgumentNullException("Parameter entityType is null or empty.");
			}

			// Matches by name among all of the owner's credentials. For example, "Admin" finds a
			// stored "admin", and that stored credential is linked while the values in the passed
			// credential are not saved.
			var foundCredential = GetCredentialForCredentialNameAndOwner(orionEntityCredential.Credential.Name, _credentialOwner);

			if (foundCredential == null)
			{
				// The passed credential itself is then linked, so the relation below records
				// whatever ID it holds after the add.
				_sharedCredentialManager.AddCredential(_credentialOwner, orionEntityCredential.Credential);
				foundCredential = orionEntityCredential.Credential;
			}

			using (var proxy = _swisConnectionProxyCreator.CreateSwisConnection())
			{
				// The profile is stored as JSON text, and GetCredentialsForEntityCommon reads it
				// back as a Dictionary<string, string>.
				var connectionProfileJson = JsonConvert.SerializeObject(orionEntityCredential.ConnectionProfile);
				var properties = new Dictionary<string, object>
				{
					{"EntityType", entityType},
					{"EntityUri", entityUri},
					{"Use", use},
					{"CredentialID", foundCredential.ID},
					{"ConnectionProfile", connectionProfileJson}
				};

				// No check for an existing relation is made here, so assigning twice leaves two
				// rows, which the readers log as an error before using the first row.
				proxy.Create("Orion.CredentialRelation", properties);
			}
		}

		public void DeleteCredentialsForEntity(string use, string entityUri, bool deleteOrphanedCredential)
		{
			if (string.IsNullOrEmpty(use))
			{
				throw new ArgumentNullException("Parameter use is null or empty.");
			}

			if (string.IsNullOrEmpty(entityUri))
			{
				throw new ArgumentNullException("Parameter entityUri is null or empty.");
			}

			// Read before the relation is deleted, because that relation is what ties the entity
			// to a credential ID. When no relation exists, the Uri lookup below also comes back
			// empty and the method returns.
			var foundCredential = this.GetCredentialsForEntity(use, entityUri);
			var credentialRelation = GetCredentialRelationUri(use, entityUri);

			if (string.IsNullOrEmpty(credentialRelation))
			{
				return;
			}

			using (var proxy = _swisConnectionProxyCreator.CreateSwisConnection())
			{
				proxy.Delete(credentialRelation);
			}

			if (deleteOrphanedCredential)
			{
				if (foundCredential.Credential.ID.HasValue)
				{
					// The current relation is already gone at this point, so any remaining row
					// belongs to another entity. In that case the credential is kept.
					if (!ExistsAnyOtherCredentialRelations(foundCredential.Credential.ID.Value))
					{
						_sharedCredentialManager.DeleteCredential<TCredential>(_credentialOwner, foundCredential.Credential);
					}
				}
			}
		}

		public void DeleteCredentialsForEntity(string use, string entityUri)
		{
			// Keeps the credential even when no other relation uses it.
			this.DeleteCredentialsForEntity(use, entityUri, false);
		}

		public bool HasCredentialsForEntity(string use, string entityUri)
		{
			// True when at least one relation row exists for this use and Uri.
			return !string.IsNullOrEmpty(GetCredentialRelationUri(use, entityUri));
		}

		#endregion IOrionEntitySharedCredentialManager member implementations

		#region private methods

		private OrionEntityCredential<TCredential> GetCredentialsForEntityCommon(DataTable credentialRelationTable, string use, string entityUri, string entityType, long entityId)
		{
			// Only the first row is used. More than one row is logged as an error, and no rows are
			// logged as a warning and give null.
			if (credentialRelationTable.Rows.Count > 0)
			{
				if (credentialRelationTable.Rows.Count > 1)
				{
					if (!string.IsNullOrEmpty(entityUri))
					{
						_log.ErrorFormat("Found multiple CredentialRelations records for entity Uri {0} and use {1}", entityUri, use);
					}
					else
					{
						_log.ErrorFormat("Found multiple CredentialRelations records for entityId {0}, entityType {1} and use {2}", entityId, entityType, use);
					}
				}

				var credentialId = Convert.ToInt32(credentialRelationTable.Rows[0]["CredentialID"]);
				var connectionProfileJson = Convert.ToString(credentialRelationTable.Rows[0]["ConnectionProfile"]);

				var foundCredential = _sharedCredentialManager.GetCredential<TCredential>(_credentialOwner, credentialId);

				var connectionProfile = new Dictionary<string, string>();

				// Null or empty JSON yields an empty profile rather than null, so callers can
				// always read the dictionary.
				if (!string.IsNullOrEmpty(connectionProfileJson))
				{
					connectionProfile = JsonConvert.DeserializeObject<Dictionary<string, string>>(connectionProfileJson);
				}

				return new OrionEntityCredential<TCredential>(foundCredential, connectionProfile);
			}

			if (!string.IsNullOrEmpty(entityUri))
			{
				_log.WarnFormat("Found no CredentialRelations records for entity Uri {0} and use {1}", entityUri, use);
			}
			else
			{
				_log.WarnFormat("Found no CredentialRelations records for entityId {0}, entityType {1} and use {2}", entityId, entityType, use);
			}

			return null;
		}

		private string GetCredentialRelationUri(string use, string entityUri)
		{
			using (var proxy = _swisConnectionProxyCreator.CreateSwisConnection())
			{
				const string query =
					"SELECT Uri " +
					"FROM Orion.CredentialRelation " +
					"WHERE " +
						"EntityUri=@entityUri " +
					"AND " +
						"Use=@use";

				var queryParameters = new Dictionary<string, object>
				{
					{"entityUri", entityUri},
					{"use", use}
				};

				var table = proxy.Query(query, queryParameters);

				if (table.Rows.Count > 0)
				{
					if (table.Rows.Count > 1)
					{
						_log.ErrorFormat("Was found multiple CredentialRelations records for entity Uri {0} and use {1}", entityUri, use);
					}

					// With duplicates, the first row's Uri is returned, the same row choice that
					// GetCredentialsForEntityCommon makes.
					return Convert.ToString(table.Rows[0]["Uri"]);
				}
			}

			return string.Empty;
		}

		private bool ExistsAnyOtherCredentialRelations(int credentialID)
		{
			using (var proxy = _swisConnectionProxyCreator.CreateSwisConnection())
			{
				const string query =
					"SELECT Uri " +
					"FROM Orion.CredentialRelation " +
					"WHERE " +
						"CredentialID=@credentialID";

				var queryParameters = new Dictionary<string, object>
				{
					{"credentialID", credentialID}
				};

				var table = proxy.Query(query, queryParameters);

				// Any row at all counts, whatever entity it names.
				return table.Rows.Count > 0;
			}
		}

		private TCredential GetCredentialForCredentialNameAndOwner(string credentialName, string owner)
		{
			// Loads every credential of the owner and scans them in memory. It returns
			// default(TCredential) when no name matches.
			return _sharedCredentialManager.GetCredentials<TCredential>(owner).FirstOrDefault(item => item.Name.Equals(credentialName, StringComparison.OrdinalIgnoreCase));
		}

		#endregion private methods

		#region private properties and fields

		private readonly ISwisConnectionProxyCreator _swisConnectionProxyCreator;
		private readonly ISharedCredentialManager _sharedCredentialManager;

		private readonly string _credentialOwner = "SharedCredential";
		private readonly Logging.Log _log = new Logging.Log();

		#endregion private properties and fields
	}
}
