/*
 * Adapts an IInProcessInformationService to IInformationServiceProxy. The CRUD methods pass
 * straight to the wrapped service. Every Query overload funnels into the four-argument version,
 * which copies the service's result reader into a DataTable. Default builds a proxy from the
 * service registered on the current WCF operation's host.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using ValteMex.Data;
using ValteMex.Data.Query;
using ValteMex.InformationService.Addons;

namespace ValteMex.Orion.Core.Common
{
	[Obsolete("This class should be used only by legacy code because it is SWISv2 only.")]
	public class InProcessInformationServiceProxy : MarshalByRefObject, IInformationServiceProxy
	{
		/// <summary>
		/// This is never null, because the constructor rejects null.
		/// </summary>
		private IInProcessInformationService swis;

		public InProcessInformationServiceProxy(IInProcessInformationService swis)
		{
			if (swis == null)
				throw new ArgumentNullException("swis");

			this.swis = swis;
		}

		/// <summary>
		/// This reads OperationContext.Current, so it is meant to be called inside a WCF operation.
		/// It returns null when the host is not a ServiceHost or its singleton is not an
		/// IServiceHost, and it creates a new proxy on each access.
		/// </summary>
		public static InProcessInformationServiceProxy Default
		{
			get
			{
				var currentService = OperationContext.Current.Host as ServiceHost;
				if (currentService == null)
					return null;

				var currentServiceHost = currentService.SingletonInstance as IServiceHost;
				if (currentServiceHost == null)
					return null;

				return new InProcessInformationServiceProxy(currentServiceHost.GetService<IInProcessInformationService>());
			}
		}

		public DataTable Query(string query)
		{
			return Query(query, null, false);
		}

		public DataTable Query(string query, IDictionary<string, object> parameters)
		{
			return Query(query, parameters, false);
		}

		public DataTable Query(string query, bool useSeparateExecutionContext)
		{
			return Query(query, null, useSeparateExecutionContext);
		}

		public DataTable Query(string query, bool useSeparateExecutionContext, bool respectAccountLimitations)
		{
			return Query(query, null, useSeparateExecutionContext, respectAccountLimitations);
		}

		public DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext)
		{
			return Query(query, parameters, useSeparateExecutionContext, false);
		}

		public string Create(string entityType, IDictionary<string, object> properties)
		{
			return swis.Create(entityType, properties);
		}

		public IDictionary<string, object> Read(string uri)
		{
			return swis.Read(uri);
		}

		public void Update(string uri, IDictionary<string, object> propertiesToUpdate)
		{
			swis.Update(uri, propertiesToUpdate);
		}

		public void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate)
		{
			swis.BulkUpdate(uris, propertiesToUpdate);
		}

		public void Delete(string uri)
		{
			swis.Delete(uri);
		}

		public void BulkDelete(string[] uris)
		{
			swis.BulkDelete(uris);
		}

		/// <summary>
		/// Columns are defined from the reader's names and types before any row is read. Each row's
		/// values are then copied by ordinal, so the column order matches the reader.
		/// </summary>
		public DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext, bool respectAccountLimitations)
		{
			var results = new DataTable();

			// When respectAccountLimitations is true, the current execution context is passed so
			// its limitations and identity apply. When it is false, null is passed.
			using (var resultReader = QueryProxy(query, parameters, respectAccountLimitations ? QueryExecutionContext.Current : null))
			{
				for (int i = 0; i < resultReader.FieldCount; ++i)
				{
					results.Columns.Add(resultReader.GetName(i), resultReader.GetFieldType(i));
				}

				while (resultReader.MoveNext())
				{
					DataRow row = results.NewRow();

					for (int i = 0; i < resultReader.FieldCount; ++i)
					{
						row[i] = resultReader.GetValue(i);
					}
					results.Rows.Add(row);
				}
			}

			return results;
		}

		/// <summary>
		/// There are three paths: no context and no parameters, parameters without limits, or
		/// parameters with the context's limitation provider and primary identity. A true
		/// respectAccountLimitations with a null QueryExecutionContext.Current also falls to an
		/// unlimited path.
		/// </summary>
		private IQueryResultReader QueryProxy(string query, IDictionary<string, object> parameters, IQueryExecutionContext queryExecutionContext)
		{
			if (queryExecutionContext == null)
			{
				if (parameters == null)
					return swis.Query(query);

				return swis.Query(query, parameters, null, null);
			}

			return swis.Query(query, parameters, queryExecutionContext.LimitationProvider, queryExecutionContext.PrimaryIdentity);
		}
	}
}
