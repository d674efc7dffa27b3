/*
 * Implements the same alert configuration contract through the information service, querying and
 * changing the Orion.AlertConfigurations entity instead of SQL tables. Every operation opens its
 * own proxy from the injected creator and disposes it when done; queries are buffered into a
 * DataTable, then read row by row into OrionAlertBase. TryGet is the lookup behind Get by ID,
 * EnableDisableAlert and Delete by ID, and only it also loads custom property values. Updates and
 * deletes address an alert by its Uri, so callers need an alert that carries one. ReportIndication
 * publishes an AlertModified indication for a changed alert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Alerting;

namespace ValteMex.Orion.Core.Common.DALs
{
	public sealed class OrionAlertDALSwisProxy : IOrionAlertDAL
	{
		private readonly IInformationServiceProxyCreator creator;

		private const string entityName = "Orion.AlertConfigurations";
		private const string cpEntityName = "Orion.AlertConfigurationsCustomProperties";
		/// <summary>
		/// The same column list is selected by every full-alert query, so FromReader always sees
		/// the same set of columns, including the Uri needed later by Update and Delete.
		/// </summary>
		private const string columns = @"Uri,
AlertID,
AlertMessage,
AlertRefID,
Name,
Description,
ObjectType,
Enabled,
Frequency,
Trigger,
Reset,
Severity,
NotifyEnabled,
NotificationSettings,
LastEdit,
CreatedBy,
Category,
Canned,
LicenseFeatureName";

		public OrionAlertDALSwisProxy(IInformationServiceProxyCreator creator)
		{
				if (creator == null)
				{
						throw new ArgumentNullException("creator");
				}
				this.creator = creator;
		}
 
		public IEnumerable<OrionAlertBase> Items()
		{
			return GetItemsSince(null);
		}

		public IEnumerable<OrionAlertBase> GetUpdated(DateTime lastEdit)
		{
			return GetItemsSince(lastEdit);
		}

		/// <summary>
		/// The proxy stays open inside the iterator until enumeration finishes or is disposed, even
		/// though the rows are already buffered in the DataTable.
		/// </summary>
		private IEnumerable<OrionAlertBase> GetItemsSince(DateTime? lastEdit)
		{
			string query = String.Format("SELECT {0} FROM {1}", columns, entityName);
			using (IInformationServiceProxy2 swis = creator.Create())
			{
				DataTable data;
				if (lastEdit.HasValue)
				{
					query += " WHERE LastEdit > @lastEdit";
					// The parameter is passed only when the WHERE clause that uses it is appended.
					data = swis.Query(query, new PropertyBag { { "lastEdit", lastEdit } });
				}
				else
				{
					data = swis.Query(query);
				}

				using (DataTableReader reader = data.CreateDataReader())
				{
					while (reader.Read())
					{
						yield return OrionAlertBase.FromReader(reader);
					}
				}
			}
		}


		public IEnumerable<OrionAlertBase> GetValidItemsOfObjectType(string objectType)
		{
			string query = String.Format("SELECT {0} FROM {1}", columns, entityName);
			using (IInformationServiceProxy2 swis = creator.Create())
			{
				// A null type is matched with IS NULL, since an equality test against null matches
				// no row.
				if (objectType == null)
				{
					query += " WHERE ObjectType IS NULL";
				}
				else
				{
					query += " WHERE ObjectType=@objectType";
				}
				using (DataTable data = swis.Query(query, new PropertyBag { { "objectType", objectType } }))
				using (DataTableReader reader = data.CreateDataReader())
				{
					while (reader.Read())
					{
						yield return OrionAlertBase.FromReader(reader);
					}
				}
			}
		}

		public IEnumerable<int> GetAllAlertIds()
		{
			string query = String.Format("SELECT AlertID FROM {0}", entityName);
			using (IInformationServiceProxy2 swis = creator.Create())
			using (DataTable dataTable = swis.Query(query))
			{
				using (DataTableReader reader = dataTable.CreateDataReader())
				{
					while (reader.Read())
					{
						yield return DatabaseFunctions.GetInt32(reader, 0);
					}
				}				
			}
		}

		public IEnumerable<int> GetAllEnabledAlertIds()
		{
			// The information service query compares Enabled with True rather than 1.
			string query = String.Format("SELECT AlertID FROM {0} WHERE Enabled = True", entityName);
			using (IInformationServiceProxy2 swis = creator.Create())
			using (DataTable dataTable = swis.Query(query))
			{
				using (DataTableReader reader = dataTable.CreateDataReader())
				{
					while (reader.Read())
					{
						yield return DatabaseFunctions.GetInt32(reader, 0);
					}
				}				
			}
		}

		public OrionAlertBase Get(int alertID)
		{
			OrionAlertBase alert = null;
			if (!TryGet(alertID, out alert))
			{
				throw new KeyNotFoundException(alertID.ToString());
			}
			return alert;
		}

		public bool TryGet(int alertID, out OrionAlertBase item)
		{
			// Custom property columns are discovered at call time, so properties added later are
			// picked up without code changes.
			IEnumerable<CustomProperty> customProperties = CustomPropertyMgr.GetCustomPropertiesForEntity(cpEntityName);
			StringBuilder cpColumns = new StringBuilder();
			foreach (CustomProperty customProperty in customProperties)
			{
				// Example: properties Owner and Site add ", a.CustomProperties.[Owner] ,
				// a.CustomProperties.[Site] "; the alias a declared after the entity name makes
				// these paths resolve.
				cpColumns.AppendFormat(", a.CustomProperties.[{0}] ", customProperty.PropertyName);
			}
			string query = string.Format("SELECT {0} {1} FROM {2} (nolock=true) a WHERE AlertID=@AlertID", columns, cpColumns, entityName);
			item = null;
			using (IInformationServiceProxy2 swis = creator.Create())
			{
				var dataTable = swis.Query(query, new Dictionary<string, object>{{"AlertID",alertID}});
				using (var reader = dataTable.CreateDataReader())
				{
					// No matching row gives false with item left null, instead of an exception.
					if (!reader.Read())
					{
						return false;
					}
					item = OrionAlertBase.FromReader(reader);
					// Each value is read back by the bare property name, so this relies on the
					// selected custom property columns being named after their properties in the
					// result.
					item.CustomProperties = customProperties.ToDictionary(customProperty => customProperty.PropertyName, customProperty => reader[customProperty.PropertyName]);
				}
			}
			return true;
		}

		public OrionAlertBase Get(string uri)
		{
			if (String.IsNullOrEmpty(uri))
			{
				throw new ArgumentNullException("uri");
			}

			// Lookups by Uri and by AlertRefID return the alert without custom property values.
			const string query = "SELECT " + columns + " FROM " + entityName + " WHERE Uri=@Uri";
			using (IInformationServiceProxy2 swis = creator.Create())
			using (DataTableReader reader = swis.Query(query, new Dictionary<string, object>{{"Uri",uri}}).CreateDataReader())
			{
				if (!reader.Read())
				{
					throw new KeyNotFoundException(uri);
				}
				return OrionAlertBase.FromReader(reader);
			}
		}

		public OrionAlertBase Get(Guid alertRefID)
		{
			// An empty Guid is rejected with ArgumentNullException before any query is sent.
			if (alertRefID == Guid.Empty)
			{
				throw new ArgumentNullException("alertRefID");
			}

			const string query = "SELECT " + columns + " FROM " + entityName + " WHERE AlertRefID=@AlertRefID";
			using (IInformationServiceProxy2 swis = creator.Create())
			using (DataTableReader reader = swis.Query(query, new Dictionary<string, object>{{"AlertRefID",alertRefID}}).CreateDataReader())
			{
				if (!reader.Read())
				{
					throw new KeyNotFoundException(alertRefID.ToString());
				}
				return OrionAlertBase.FromReader(reader);
			}
		}

		public int Create(OrionAlertBase alert)
		{
			string uri;
			using (IInformationServiceProxy2 swis = creator.Create())
			{
				// The Uri returned by the service is stored on the alert, so a later Update or
				// Delete can use the same object.
				uri = swis.Create(entityName, alert.GetProperties());				
				alert.Uri = uri;
			}
			// The ID is taken from the text after the last '=' in the Uri; for example a Uri
			// ending in "=42" gives 42. If that text is not a number, TryParse leaves alertId at
			// 0.
			string[] uriParts = alert.Uri.Split('=');
			var alertId = 0;
			int.TryParse(uriParts[uriParts.Length-1], out alertId);
			alert.AlertID = alertId;
			return (int) alert.AlertID;
		}

		public void EnableDisableAlert(int alertID, bool enable)
		{
			OrionAlertBase alert;
			// An unknown ID is ignored without an error, and no indication is sent for it.
			if (!TryGet(alertID, out alert))
			{
				return;
			}
			
			alert.Enabled = enable;
			Update(alert);
			// The indication is sent only after Update returns; if Update throws, none is
			// published.
			ReportIndication(alertID, IndicationType.System_InstanceModified);
		}

		public static void ReportIndication(int? alertId, IndicationType operationType)
		{
			// A null ID makes this a no-op, so no indication is published.
			if (alertId == null)
			{
				return;
			}

			IndicationPublisher publisher = IndicationPublisher.CreateV3();
			PropertyBag additionalIndicationProperties = IndicationHelper.GetIndicationProperties();
			additionalIndicationProperties.Add("AlertID", alertId.Value);
			additionalIndicationProperties.Add("OperationType", IndicationHelper.GetIndicationType(operationType));
			// The event type is always AlertModified, and the actual operation is carried in the
			// OperationType property next to AlertID.
			var indication = new CommonIndication(IndicationType.AlertModified, new PropertyBag(), additionalIndicationProperties);
			publisher.ReportIndication(indication);
		}

		public void Update(OrionAlertBase alert)
		{
			if (alert == null)
			{
				throw new ArgumentNullException("alert");
			}
			// Update addresses the entity by Uri, so an alert not read from or created through
			// this service is rejected here.
			if (String.IsNullOrEmpty(alert.Uri))
			{
				throw new ArgumentNullException("uri");
			}

			using (IInformationServiceProxy2 swis = creator.Create())
			{
				swis.Update(alert.Uri, alert.GetProperties());
			}
		}

		public void Delete(int alertID)
		{
			OrionAlertBase alert;
			// Deleting an ID that does not exist does nothing.
			if (TryGet(alertID, out alert))
			{
				Delete(alert.Uri);
			}
		}

		public void Delete(string uri)
		{
			if (String.IsNullOrEmpty(uri))
			{
				throw new ArgumentNullException("uri");
			}

			using (IInformationServiceProxy2 swis = creator.Create())
			{
				swis.Delete(uri);
			}
		}

		public bool Exist(int alertID)
		{
			string query = String.Format("SELECT TOP 1 AlertID FROM {0} (nolock=true) a WHERE AlertID=@AlertID", entityName);
			using (IInformationServiceProxy2 swis = creator.Create())
			using (DataTableReader reader = swis.Query(query, new Dictionary<string, object>{{"AlertID",alertID}}).CreateDataReader())
			{
				return reader.Read();
			}
		}

		public void RevertMigratedAlerts(Guid alertRefId, bool enableInOldAlerting)
		{
			if (alertRefId.Equals(Guid.Empty))
				throw new ArgumentNullException("alertRefId");

			using (IInformationServiceProxy2 proxy = creator.Create())
			{
				// Calls the RevertMigratedAlert verb on Orion.AlertDefinitions with the reference
				// ID and flag; its bool result is not used.
				proxy.Invoke<bool>("Orion.AlertDefinitions", "RevertMigratedAlert", alertRefId, enableInOldAlerting);
			}
		}
	}
}
