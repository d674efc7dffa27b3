/*
 * Single-item overloads of the IDataManager upserts. Each one wraps the item in a one-element
 * array and adapts a per-item callback to the batch callback the manager expects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using ValteMex.Database.Shared;

namespace ValteMex.Database.Entities.Contracts
{
	[PublicAPI]
	public static class DataManagerExtensions
	{
		[DebuggerStepThrough]
		public static void UpsertData<T>(this IDataManager manager, [NotNull] string tableName, [NotNull] T data, Action<T> callbackAction = null)
		{
			manager.UpsertData(tableName, new[] { data }, GetCallbackAction(callbackAction));
		}

		[DebuggerStepThrough]
		public static Task UpsertDataAsync<T>(this IDataManager manager, [NotNull] string tableName, [NotNull] T data, Action<T> callbackAction = null, CancellationToken cancellation = default)
		{
			return manager.UpsertDataAsync(tableName, new[] { data }, GetCallbackAction(callbackAction), cancellation);
		}

		[DebuggerStepThrough]
		public static Task UpsertRawDataAsync(this IDataManager manager, [NotNull] string tableName, [NotNull] IDictionary<string, object> data, Action<IDictionary<string, object>> callbackAction = null, CancellationToken cancellation = default)
		{
			// Checked before wrapping; otherwise a null dictionary would become the sole element
			// of a non-null array.
			Check.NotNull(data, nameof(data));
			return manager.UpsertRawDataAsync(tableName, new[] { data }, GetCallbackAction(callbackAction), cancellation);
		}

		/// <summary>
		/// A null callback stays null, so the manager sees no callback. Otherwise the batch handed
		/// back is reduced to its First element, which throws if the batch is empty.
		/// </summary>
		private static Action<IEnumerable<T>> GetCallbackAction<T>(Action<T> callbackAction)
		{
			return callbackAction == null ? null : data => callbackAction(data.First());
		}
	}
}
