/*
 * Fluent helpers that configure an IDbCommand in place and return the same command for chaining:
 * text or procedure with its CommandType, timeout, connection and parameters. Adding parameters
 * goes through NewParameter, which turns each given parameter into one of the command's own
 * provider type before adding it to the command's collection.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace ValteMex.Database.Client;

#nullable enable

/// <summary>
/// class containing extensions for ease code for IDbCommand and ValteMex.Database.Client commands
/// </summary>
public static class CommandExtensions
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void NewParameters<TDbCommand>(this TDbCommand command, params IDbDataParameter[]? parameters)
		where TDbCommand: class, IDbCommand
	{
		if (parameters is null || parameters.Length == 0)
			return;
		foreach (var param in parameters)
		{
			command.NewParameter(param);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void NewParameter<TDbCommand>(this TDbCommand command, IDbDataParameter? parameter)
		where TDbCommand: class, IDbCommand
	{
		var param = command.CreateParameter();
		// When the given parameter already has the provider's runtime type, it is added as is and
		// the freshly created one is discarded. A null parameter leaves the blank created
		// parameter to be added.
		if (param.GetType() == parameter?.GetType())
		{
			// already of same type, no need to copy
			param = parameter;
		}
		else if (parameter is not null)
		{
			// Copies the values into the provider's parameter through CopyParamTo, so a parameter
			// of another type can be used with this command.
			parameter.CopyParamTo(param);
		}

		// IList.Add reports failure with a negative index, which is turned into an exception
		// naming the command type and the parameter name.
		if (command.Parameters.Add(param) < 0)
			throw new InvalidOperationException(typeof(TDbCommand).Name + ":Parameters:Add(" + parameter?.ParameterName + ")");
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TDbCommand ClearParameters<TDbCommand>(this TDbCommand command)
		where TDbCommand: class, IDbCommand
	{
		// Returns the command, so ClearParameters().AddParameters(...) replaces the whole
		// parameter set in one chain.
		command.Parameters.Clear();
		return command;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TDbCommand AddParameters<TDbCommand>(this TDbCommand command, params IDbDataParameter[]? parameters)
		where TDbCommand: class, IDbCommand
	{
		command.NewParameters(parameters);
		return command;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TDbCommand AddParameter<TDbCommand>(this TDbCommand command, IDbDataParameter parameter)
		where TDbCommand: class, IDbCommand
	{
		command.NewParameter(parameter);
		return command;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TDbCommand SetText<TDbCommand>(this TDbCommand command, string? text)
		where TDbCommand: class, IDbCommand
	{
		command.CommandText = text;
		command.CommandType = CommandType.Text;
		return command;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TDbCommand SetProcedure<TDbCommand>(this TDbCommand command, string? proc)
		where TDbCommand: class, IDbCommand
	{
		command.CommandText = proc;
		command.CommandType = CommandType.StoredProcedure;
		return command;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TDbCommand SetTimeout<TDbCommand>(this TDbCommand command, int timeout)
		where TDbCommand: class, IDbCommand
	{
		command.CommandTimeout = timeout;
		return command;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TDbCommand SetTimeout<TDbCommand>(this TDbCommand command, TimeSpan timeout)
		where TDbCommand: class, IDbCommand
	{
		// Fractional seconds are truncated, so 2.9 seconds gives 2. A span longer than
		// int.MaxValue seconds throws OverflowException from the checked cast.
		command.CommandTimeout = checked((int) timeout.TotalSeconds);
		return command;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TDbCommand SetConnection<TDbCommand>(this TDbCommand command, IConnection connection)
		where TDbCommand: class, IDbCommand
	{
		// Delegates to the connection's ConnectCommand, which receives this command.
		connection.ConnectCommand(command);
		return command;
	}

}
#nullable restore
