/*
 * Adapts an in-process information service to the IInformationServiceProxy interface. Every call
 * (create, read, update, delete, invoke, query) runs through OnSwis. OnSwis finds the current
 * service host and, if the host's settings have no federation value yet, opens a settings scope
 * with federation turned off for that one call. The public Query overloads all lead into one
 * private Query, which copies the service's result reader into a new DataTable. The Default
 * property finds a host in the same way and wraps its in-process service in a new proxy.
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
	/// <summary>
	/// Kept usable but flagged, so callers get a compiler warning pointing them to the replacement.
	/// </summary>
	[Obsolete("use the ValteMex.Data.Providers.Orion.Common implementation")]
	public class InProcessInformationServiceProxy : MarshalByRefObject, IInformationServiceProxy
	{
		public InProcessInformationServiceProxy(IInProcessInformationService swis)
		{
			// The wrapped service is used without further checks in every call, so a null is
			// rejected here.
			if (swis == null)
			{
				throw new ArgumentNullException("swis");
			}
			this.swis = swis;
		}

		/// <summary>
		/// Builds a new proxy on each read instead of caching one. Returns null when no host is
		/// found. If the host returns no service, the constructor throws ArgumentNullException.
		/// </summary>
		public static InProcessInformationServiceProxy Default
		{
			get
			{
				IServiceHost defaultServiceHost = InProcessInformationServiceProxy.GetDefaultServiceHost();
				if (defaultServiceHost == null)
				{
					return null;
				}
				return new InProcessInformationServiceProxy(defaultServiceHost.GetService<IInProcessInformationService>());
			}
		}

		/// <summary>
		/// Search order: a "ServiceHost" item in the current query execution context wins.
		/// Otherwise the singleton instance of the current WCF operation's host is used, but only
		/// if it is an IServiceHost. Returns null when neither applies.
		/// </summary>
		private static IServiceHost GetDefaultServiceHost()
		{
			if (QueryExecutionContext.Current != null && QueryExecutionContext.Current.Items.ContainsKey("ServiceHost"))
			{
				IServiceHost serviceHost = QueryExecutionContext.Current.Items["ServiceHost"] as IServiceHost;
				if (serviceHost != null)
				{
					return serviceHost;
				}
			}
			if (OperationContext.Current != null)
			{
				ServiceHost serviceHost2 = OperationContext.Current.Host as ServiceHost;
				if (serviceHost2 != null)
				{
					IServiceHost serviceHost3 = serviceHost2.SingletonInstance as IServiceHost;
					if (serviceHost3 != null)
					{
						return serviceHost3;
					}
				}
			}
			return null;
		}

		public DataTable Query(string query)
		{
			return this.Query(query, null, false, false);
		}

		public DataTable Query(string query, IDictionary<string, object> parameters)
		{
			return this.Query(query, parameters, false, false);
		}

		public DataTable Query(string query, bool useSeparateExecutionContext)
		{
			return this.Query(query, null, useSeparateExecutionContext, false);
		}

		public DataTable Query(string query, bool useSeparateExecutionContext, bool respectAccountLimitations)
		{
			return this.Query(query, null, useSeparateExecutionContext, respectAccountLimitations);
		}

		public DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext)
		{
			return this.Query(query, parameters, useSeparateExecutionContext, false);
		}

		public string Create(string entityType, IDictionary<string, object> properties)
		{
			return this.OnSwis<string>((IInProcessInformationService swis) => swis.Create(entityType, properties));
		}

		public IDictionary<string, object> Read(string uri)
		{
			return this.OnSwis<IDictionary<string, object>>((IInProcessInformationService swis) => swis.Read(uri));
		}

		public void Update(string uri, IDictionary<string, object> propertiesToUpdate)
		{
			this.OnSwis(delegate (IInProcessInformationService swis)
			{
				swis.Update(uri, propertiesToUpdate);
			});
		}

		public void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate)
		{
			this.OnSwis(delegate (IInProcessInformationService swis)
			{
				swis.BulkUpdate(uris, propertiesToUpdate);
			});
		}

		public void Delete(string uri)
		{
			this.OnSwis(delegate (IInProcessInformationService swis)
			{
				swis.Delete(uri);
			});
		}

		public T Invoke<T>(string entityName, string verbName, params object[] parameters)
		{
			return this.OnSwis<T>((IInProcessInformationService swis) => swis.Invoke<T>(entityName, verbName, parameters));
		}

		public void BulkDelete(string[] uris)
		{
			this.OnSwis(delegate (IInProcessInformationService swis)
			{
				swis.BulkDelete(uris);
			});
		}

		/// <summary>
		/// Columns are created from the reader's field names and types before any row is read, and
		/// each row is then copied by field index. With respectAccountLimitations true the current
		/// execution context is passed on. If that context is null, the query runs unlimited, just
		/// as when the flag is false.
		/// </summary>
		private DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext, bool respectAccountLimitations)
		{
			DataTable dataTable = new DataTable();
			// Disposing the reader at the end of the using block happens after all rows are
			// copied, so the returned table does not depend on it.
			using (IQueryResultReader queryResultReader = this.QueryProxy(query, parameters, respectAccountLimitations ? QueryExecutionContext.Current : null))
			{
				for (int i = 0; i < queryResultReader.FieldCount; i++)
				{
					dataTable.Columns.Add(queryResultReader.GetName(i), queryResultReader.GetFieldType(i));
				}
				while (queryResultReader.MoveNext())
				{
					DataRow dataRow = dataTable.NewRow();
					for (int j = 0; j < queryResultReader.FieldCount; j++)
					{
						dataRow[j] = queryResultReader.GetValue(j);
					}
					dataTable.Rows.Add(dataRow);
				}
			}
			return dataTable;
		}

		private IQueryResultReader QueryProxy(string query, IDictionary<string, object> parameters, IQueryExecutionContext queryExecutionContext)
		{
			// Picks the service overload. With a context, the context's limitation provider and
			// primary identity are passed. With no context but parameters, those parameters are
			// passed with null limitation and identity. With neither, the plain single-argument
			// query is used.
			return this.OnSwis<IQueryResultReader>((IInProcessInformationService swis) => (queryExecutionContext != null) ? swis.Query(query, parameters, queryExecutionContext.LimitationProvider, queryExecutionContext.PrimaryIdentity) : (parameters != null ? swis.Query(query, parameters, null, null) : swis.Query(query)));
		}

		/// <summary>
		/// Reuses the generic OnSwis by wrapping the action in a function that returns a throwaway
		/// 0.
		/// </summary>
		private void OnSwis(Action<IInProcessInformationService> func)
		{
			this.OnSwis<int>((IInProcessInformationService swis) =>
			{
				func(swis);
				return 0;
			});
		}

		/// <summary>
		/// The scope is only opened when there is a settings provider and its current settings are
		/// null or have no FederationEnabled value. An existing true or false value is left as it
		/// is. When no scope is opened, the using block gets null, which C# allows and simply skips
		/// disposal. Otherwise the scope is disposed after the call, even if the call throws.
		/// </summary>
		private T OnSwis<T>(Func<IInProcessInformationService, T> func)
		{
			ISwisSettingsScope swisSettingsScope = null;
			ISwisSettingsProvider swisSettingsProvider = InProcessInformationServiceProxy.GetDefaultServiceHost()?.GetService<ISwisSettingsProvider>();
			if (swisSettingsProvider != null && (swisSettingsProvider.Current == null || !swisSettingsProvider.Current.FederationEnabled.HasValue))
			{
				swisSettingsScope = swisSettingsProvider.NewScope();
				swisSettingsProvider.Current.FederationEnabled = new bool?(false);
			}
			T result;
			using (swisSettingsScope)
			{
				result = func(this.swis);
			}
			return result;
		}

		private IInProcessInformationService swis;
	}
}
