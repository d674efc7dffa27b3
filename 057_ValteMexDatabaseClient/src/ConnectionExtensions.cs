/*
 * Extensions over ICommandBuilder and IExecutableCommand that open a command's data reader in a
 * using scope and hand it to the reader-level helpers ForEachRow, ForEachResult, GetEnumerable and
 * GetAllResults. The text overloads build a DataCommand and pass it to the builder. Row and result
 * loops come in synchronous and asynchronous forms. Each form either takes an action and returns a
 * long, or threads a state value through a function and returns its final value. The obsolete
 * transaction members forward to OpenTransaction and Complete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Client.Internals;

namespace ValteMex.Database.Client;

#nullable enable

/// <summary>
/// class containing extensions to ease working with IConnection
/// </summary>
public static class ConnectionExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IExecutableCommand Command(this ICommandBuilder commandBuilder, string text, params IDbDataParameter[]? parameters)
		=> commandBuilder.Command(text, CommandType.Text, parameters);

	/// <summary>
	/// The parameters array is stored in the DataCommand by reference; it is not copied here.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IExecutableCommand Command(this ICommandBuilder commandBuilder, string? commandText, CommandType commandType, params IDbDataParameter[]? parameters)
		=> commandBuilder.Command(new DataCommand(commandText, commandType, parameters));

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long ForEachRow(this IExecutableCommand command, Action<IDataRecord> action)
	{
		// The reader is disposed once the loop finishes or the action throws; the returned long
		// comes from the reader's own ForEachRow.
		using var dataReader = command.ExecuteReader();
		return dataReader.ForEachRow(action);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TState ForEachRow<TState>( this IExecutableCommand command, Func<IDataRecord, TState, TState> function, TState state)
	{
		using var dataReader = command.ExecuteReader();
		return dataReader.ForEachRow(function, state);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static async Task<long> ForEachRowAsync(this IExecutableCommand command, Func<IDataRecordAsync, CancellationToken, Task> action, CancellationToken cancel = default)
	{
		// ConfigureAwait(false) keeps both awaits off the caller's SynchronizationContext. The
		// reader is disposed after the loop completes, faults or is canceled.
		using var dataReader = await command.ExecuteReaderAsync(cancel).ConfigureAwait(false);
		return await dataReader.ForEachRowAsync(action, cancel).ConfigureAwait(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static async Task<TState> ForEachRowAsync<TState>(this IExecutableCommand command, Func<IDataRecordAsync, TState, CancellationToken, Task<TState>> function, TState state, CancellationToken cancel = default)
	{
		using var dataReader = await command.ExecuteReaderAsync(cancel).ConfigureAwait(false);
		return await dataReader.ForEachRowAsync(function, state, cancel).ConfigureAwait(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long ForEachResult(this IExecutableCommand command, Action<IDataReader> action)
	{
		using var dataReader = command.ExecuteReader();
		return dataReader.ForEachResult(action);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TState ForEachResult<TState>( this IExecutableCommand command, Func<IDataReader, TState, TState> function, TState state)
	{
		using var dataReader = command.ExecuteReader();
		return dataReader.ForEachResult(function, state);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static async Task<long> ForEachResultAsync(this IExecutableCommand command, Func<IDataReaderAsync, CancellationToken, Task> action, CancellationToken cancel = default)
	{
		using var dataReader = await command.ExecuteReaderAsync(cancel).ConfigureAwait(false);
		return await dataReader.ForEachResultAsync(action, cancel).ConfigureAwait(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static async Task<TState> ForEachResultAsync<TState>(this IExecutableCommand command, Func<IDataReaderAsync, TState, CancellationToken, Task<TState>> function, TState state, CancellationToken cancel = default)
	{
		using var dataReader = await command.ExecuteReaderAsync(cancel).ConfigureAwait(false);
		return await dataReader.ForEachResultAsync(function, state, cancel).ConfigureAwait(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	 public static IEnumerable<IDataRecord> ExecuteRows(this IExecutableCommand command)
		=> new EnumerableOnce<IDataRecord>( command.EnumerateRows().GetEnumerator() );

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static IEnumerable<IDataRecord> EnumerateRows(this IExecutableCommand command)
	{
		// The reader lives as long as the enumeration and is disposed when iteration ends or when
		// the enumerator is disposed early.
		using var reader = command.ExecuteReader();
		foreach (var row in reader.GetEnumerable())
		{
			yield return row;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IEnumerable<IDataReader> ExecuteResults(this IExecutableCommand command)
		=> command.ExecuteReader().GetAllResults();
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[ExcludeFromCodeCoverage]
	[Obsolete("use ValteMex.Database.Client.IConnection.OpenTransaction instead")]
	public static ITransaction BeginTransaction(this IConnection connection)
		=> connection.OpenTransaction();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[ExcludeFromCodeCoverage]
	[Obsolete("use ValteMex.Database.Client.IConnection.OpenTransaction instead")]
	public static ITransaction<TDbConnection> BeginTransaction<TDbConnection>(this IConnection<TDbConnection> connection) where TDbConnection: class, IDbConnection
		=> connection.OpenTransaction();

	[ExcludeFromCodeCoverage]
	[Obsolete("use ValteMex.Database.Client.ITransaction.Complete instead")]
	public static void Commit(this ITransaction transaction)
		=> transaction.Complete();

}
