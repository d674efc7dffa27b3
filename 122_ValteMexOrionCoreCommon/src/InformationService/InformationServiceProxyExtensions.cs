using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// Extension methods for <see cref="IInformationServiceProxy"/>.
	/// </summary>
	public static class InformationServiceProxyExtensions
	{
		/// <summary>
		/// Executes a specified SWQL query and returns the result in a <see cref="DataTable"/> object.
		/// </summary>
		/// <param name="informationServiceProxy">The <see cref="IInformationServiceProxy"/> instance.</param>
		/// <param name="query">The SWQL query to execute.</param>
		/// <param name="parameters">The query parameters.</param>
		/// <returns>The result <see cref="DataTable"/>.</returns>
		public static DataTable QueryWithAppendedErrors(this IInformationServiceProxy informationServiceProxy, string query, Dictionary<string, object> parameters)
		{
			return InvokeFunction(proxy => proxy.Query(query, parameters), informationServiceProxy);
		}

		/// <summary>
		/// Executes a specified SWQL query and returns the result in a <see cref="DataTable"/> object.
		/// </summary>
		/// <param name="informationServiceProxy">The <see cref="IInformationServiceProxy"/> instance.</param>
		/// <param name="query">The SWQL query to execute.</param>
		/// <param name="parameters">The query parameters.</param>
		/// <param name="federationEnabled">Value that indicates whether to execute the query in federated, or non-federated mode.</param>
		/// <returns>The result <see cref="DataTable"/>.</returns>
		public static DataTable QueryWithAppendedErrors(this IInformationServiceProxy informationServiceProxy, string query, Dictionary<string, object> parameters, bool federationEnabled)
		{
			return InvokeFunction(proxy => proxy.Query(query, parameters), informationServiceProxy, federationEnabled);
		}

		/// <summary>
		/// Executes a specified SWQL query and returns the result in a <see cref="DataTable"/> object.
		/// </summary>
		/// <param name="informationServiceProxy">The <see cref="IInformationServiceProxy"/> instance.</param>
		/// <param name="query">The SWQL query to execute.</param>
		/// <returns>The result <see cref="DataTable"/>.</returns>
		public static DataTable QueryWithAppendedErrors(this IInformationServiceProxy informationServiceProxy, string query)
		{
			return InvokeFunction(proxy => proxy.Query(query), informationServiceProxy);
		}

		/// <summary>
		/// Executes a specified SWQL query and returns the result in a <see cref="DataTable"/> object.
		/// </summary>
		/// <param name="informationServiceProxy">The <see cref="IInformationServiceProxy"/> instance.</param>
		/// <param name="query">The SWQL query to execute.</param>
		/// <param name="federationEnabled">Value that indicates whether to execute the query in federated, or non-federated mode.</param>
		/// <returns>The result <see cref="DataTable"/>.</returns>
		public static DataTable QueryWithAppendedErrors(this IInformationServiceProxy informationServiceProxy, string query, bool federationEnabled)
		{
			return InvokeFunction(proxy => proxy.Query(query), informationServiceProxy, federationEnabled);
		}

		/// <summary>
		/// Every query runs inside a settings context with AppendErrors set, so errors from
		/// federated sources come back in the result table instead of failing the call.
		/// </summary>
		private static DataTable InvokeFunction(Func<IInformationServiceProxy, DataTable> fnc, IInformationServiceProxy proxy, bool? federationEnabled = null)
		{
			if (fnc == null)
			{
				throw new ArgumentNullException(nameof(fnc));
			}
			if (proxy == null)
			{
				throw new ArgumentNullException(nameof(proxy));
			}
			// The context is disposed after the query, so these settings apply only to this call.
			using (var swisSettingsContext = new SwisSettingsContext { AppendErrors = true })
			{
				// When no federation value is given, the context's own default is left in place.
				if (federationEnabled.HasValue)
					swisSettingsContext.FederationEnabled = federationEnabled.Value;
				var resultTable = fnc(proxy);
				// Errors are taken from the returned table and passed on to the ambient error
				// context if one exists. Otherwise they are dropped, and the table is still
				// returned.
				var errorMessages = FederatedResultTableParser.GetErrorsFromDataTable(resultTable);
				SwisErrorsContext.Current?.AddErrorMessages(errorMessages);
				return resultTable;
			}
		}
	}
}
