using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Client.Behaviors;
using ValteMex.Database.Client.Implement;
using ValteMex.Database.Client.Internals;

namespace ValteMex.Database.Client
{
	/// <summary>
	/// Extension helpers for copying and comparing parameters, walking data readers and opening
	/// connections. Every ForEach and Get method takes ownership of the reader passed in and
	/// disposes it.
	/// </summary>
	public static class DatabaseExtensions
	{
		/// <summary>
		/// Shared empty array, so callers needing "no parameters" allocate nothing. Being
		/// zero-length, it cannot be changed through the shared reference.
		/// </summary>
		public static readonly IDbDataParameter[] NoParams = new IDbDataParameter[0];

		/// <summary>
		/// Only types implementing IThrowIfDisposed are checked. Any other object, including null,
		/// passes silently.
		/// </summary>
		internal static void ThrowIfDisposed<T>(this T any) where T : class
		{ (any as IThrowIfDisposed)?.ThrowIfDisposed(); }

		public static void CopyParamTo(this IDbDataParameter source, IDbDataParameter target)
		{
			target.Size = source.Size;
			target.Scale = source.Scale;
			target.Precision = source.Precision;
			target.DbType = source.DbType;
			// Null on the source keeps the target's existing name and column rather than clearing
			// them.
			target.SourceColumn = source.SourceColumn ?? target.SourceColumn;
			target.ParameterName = source.ParameterName ?? target.ParameterName;

			// A default (zero) enum value on the source is treated as "not set", so the target
			// keeps its own Direction and SourceVersion.
			if (source.Direction != default(ParameterDirection)) target.Direction = source.Direction;
			if (source.SourceVersion != default(DataRowVersion)) target.SourceVersion = source.SourceVersion;

			switch (source.Value)
			{
				// Cloneable values are cloned so that later changes to one parameter's value do
				// not show through the other. Other values are shared by reference.
				case ICloneable cloner:
					target.Value = cloner.Clone();
					break;
				default:
					target.Value = source.Value;
					break;
			}
		}

		/// <summary>
		/// Returns null for null input and an empty array for empty input. A null element throws a
		/// NullReferenceException in CopyParamTo.
		/// </summary>
		public static IDbDataParameter[] DeepCopyParams(this IDbDataParameter[] parameters)
		{
			if (parameters == null) return null;
			var result = new IDbDataParameter[parameters.Length];
			for (int i = 0; i < result.Length; i++)
			{
				var param = parameters[i];
				// A parameter is used as its own clone only when Clone() returns an
				// IDbDataParameter. Otherwise its fields are copied into a new DataParam.
				switch ((param as ICloneable)?.Clone())
				{
					case IDbDataParameter clonedParam:
						result[i] = clonedParam;
						continue;
				}
				result[i] = new DataParam();
				param.CopyParamTo(result[i]);
			}
			return result;
		}

		/// <summary>
		/// param.Value = value; return param;
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TDataParam SetValue<TDataParam>(this TDataParam param, object value) where TDataParam : class, IDbDataParameter
		{ param.Value = value; return param; }

		/// <summary>
		/// Invokes <paramref name="action"/> for each record in dataReader. Dispose reader when finish.
		/// </summary>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Number of invocations</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long ForEachRow(this IDataReader dataReader, Action<IDataRecord> action)
		{ return ForEachRow(dataReader, (dataRow, rowCount) => { action(dataRow); return rowCount + 1; }, 0L); }

		/// <summary>
		/// Invokes <paramref name="function"/> for each record in dataReader. Dispose reader when finish.
		/// </summary>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Final state</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TState ForEachRow<TState>(this IDataReader dataReader, Func<IDataRecord, TState, TState> function, TState state)
		{
			// The reader is disposed even when the callback throws, so callers must not use it
			// after this call.
			using (dataReader)
			{
				while (dataReader.Read())
				{
					state = function(dataReader, state);
				}
				return state;
			}
		}

		/// <summary>
		/// Invokes <paramref name="action"/> for each record in dataReader. Dispose reader when finish.
		/// </summary>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Number of invocations</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<long> ForEachRowAsync(this IDataReaderAsync dataReader, Func<IDataRecordAsync, CancellationToken, Task> action, CancellationToken cancel = default)
		{ return await ForEachRowAsync(dataReader, async (record, count, canceler) => { await action(record, canceler).ConfigureAwait(false); return count + 1; }, 0L, cancel); }

		/// <summary>
		/// Invokes <paramref name="function"/> for each record in dataReader. Dispose reader when finish.
		/// </summary>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Final state</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<TState> ForEachRowAsync<TState>(this IDataReaderAsync dataReader, Func<IDataRecordAsync, TState, CancellationToken, Task<TState>> function, TState state, CancellationToken cancel = default)
		{
			using (dataReader)
			{
				// The token is passed to both ReadAsync and the callback. Cancellation surfaces as
				// an exception, and the reader is still disposed.
				while (await dataReader.ReadAsync(cancel).ConfigureAwait(false))
				{
					state = await function(dataReader, state, cancel).ConfigureAwait(false);
				}
				return state;
			}
		}

		/// <summary>
		/// Invokes <paramref name="action"/> for each result (~command execution) in dataReader. Dispose reader when finish.
		/// </summary>
		/// <exception cref="ArgumentNullException">reader is null</exception>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Number of invocations</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long ForEachResult(this IDataReader dataReader, Action<IDataReader> action)
		{ return ForEachResult(dataReader, (innerReader, rowCount) => { action(innerReader); return rowCount + 1; }, 0L); }

		/// <summary>
		/// Invokes <paramref name="function"/> for each result (~command execution) in dataReader <paramref name="state"/>. Dispose reader when finish.
		/// </summary>
		/// <exception cref="ArgumentNullException">reader is null</exception>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Final state</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TState ForEachResult<TState>(this IDataReader dataReader, Func<IDataReader, TState, TState> function, TState state)
		{
			using (dataReader)
			{
				// The do/while runs the callback at least once, even for a reader with no results,
				// because the first result set is current before NextResult is ever called.
				do
				{
					// Each result is exposed through its own ResultReader, which is disposed
					// before advancing to the next result set.
					using (IDataReader innerReader = new ResultReader(dataReader))
					{
						state = function(innerReader, state);
					}
				}
				while (dataReader.NextResult());
				return state;
			}
		}

		/// <summary>
		/// Invokes <paramref name="action"/> for each result (~command execution) in dataReader. Dispose reader when finish.
		/// </summary>
		/// <exception cref="ArgumentNullException">reader is null</exception>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Number of invocations</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<long> ForEachResultAsync(this IDataReaderAsync dataReader, Func<IDataReaderAsync, CancellationToken, Task> action, CancellationToken cancel = default)
		{ return await ForEachResultAsync(dataReader, async (record, count, canceler) => { await action(record, canceler).ConfigureAwait(false); return count + 1; }, 0L, cancel); }

		/// <summary>
		/// Invokes <paramref name="function"/> for each result (~command execution) in dataReader <paramref name="state"/>. Dispose reader when finish.
		/// </summary>
		/// <exception cref="ArgumentNullException">reader is null</exception>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Final state</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<TState> ForEachResultAsync<TState>(this IDataReaderAsync dataReader, Func<IDataReaderAsync, TState, CancellationToken, Task<TState>> function, TState state, CancellationToken cancel = default)
		{
			using (dataReader)
			{
				// Yields before the first result, so the callback never runs synchronously on the
				// caller's stack.
				await AwaiterContext.Yield(false);
				do
				{
					using (IDataReaderAsync innerReader = new ResultReader(dataReader))
					{
						state = await function(innerReader, state, cancel).ConfigureAwait(false);
					}
				} while (await dataReader.NextResultAsync(cancel).ConfigureAwait(false));
				return state;
			}
		}


		/// <summary>
		/// Wraps reader to enumerable. On finish dispose reader. Read - Next
		/// </summary>
		/// <exception cref="ArgumentNullException">reader is null</exception>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Never null, always can be enumerated once</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<IDataRecord> GetEnumerable(this IDataReader dataReader)
		{
			if (dataReader == null) throw new ArgumentNullException(nameof(dataReader));

			// If building the wrapper throws, the reader is disposed before the exception is
			// rethrown, so ownership is never leaked.
			try
			{
				return new EnumerableOnce<IDataRecord>(new RecordEnumerator(dataReader, owned: true));
			}
			catch
			{
				// The using block disposes the reader and keeps the original stack trace with a
				// bare throw.
				using (dataReader)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Wraps reader to enumerable. On finish dispose reader. Read - Results - Next
		/// </summary>
		/// <exception cref="ArgumentNullException">reader is null</exception>
		/// <exception cref="ObjectDisposedException">reader was disposed</exception>
		/// <returns>Never null, always can be enumerated once</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<IDataReader> GetAllResults(this IDataReader dataReader)
		{
			if (dataReader == null) throw new ArgumentNullException(nameof(dataReader));

			try
			{
				// YieldResults is lazy, so calling GetEnumerator runs none of its body. The reader
				// is only read when the caller enumerates.
				return new EnumerableOnce<IDataReader>(YieldResults(dataReader).GetEnumerator());
			}
			catch
			{
				using (dataReader)
				{
					throw;
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static IEnumerable<IDataReader> YieldResults(IDataReader dataReader)
		{
			// This check only runs on the first MoveNext, because iterator bodies are deferred.
			if (dataReader == null) throw new ArgumentNullException(nameof(dataReader)); //invariant dataReader is not null
			// The reader is disposed when enumeration completes or the enumerator is disposed
			// early.
			using (dataReader)
				do
				{
					yield return new ResultReader(dataReader);
				}
				while (dataReader.NextResult());
		}


		public static async Task<IConnection<IDbConnection>> OpenConnectionAsync(this IDatabase database, CancellationToken cancellationToken = default)
		{
			// Complete() in the finally block always runs, whether the open succeeds, fails or is
			// cancelled.
			var connOpen = database.UnsafeOpenAsync(cancellationToken);

			try
			{
				await connOpen.OpenTask.ConfigureAwait(false);
				return connOpen.GetConnection();
			}
			finally
			{
				connOpen.Complete();
			}
		}

		public static async Task<IConnection<TDbConnection>> OpenConnectionAsync<TDbConnection>(this IDatabase<TDbConnection> database, CancellationToken cancellationToken = default)
			where TDbConnection : class, IDbConnection
		{
			var connOpen = database.UnsafeOpenAsync(cancellationToken);

			try
			{
				await connOpen.OpenTask.ConfigureAwait(false);
				return connOpen.GetConnection();
			}
			finally
			{
				connOpen.Complete();
			}
		}

		public static DatabaseClient<TDbConnection> CreateDatabaseAdapter<TDbConnection>(this IDatabaseBehavior<TDbConnection> database)
			where TDbConnection: class, IDbConnection
		{
			return new OuterDatabase<TDbConnection>(database);
		}
	}
}
