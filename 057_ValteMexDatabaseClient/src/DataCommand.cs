/*
 * Describes a database command (text, CommandType, timeout and parameters) and applies it to a
 * provider IDbCommand through PrepareCommand. Equality and ordering compare the type, the timeout,
 * the ordinal text and then the parameters element by element through DataParam.Comparer. When the
 * other object is of a derived type, comparisons hand off to that type, so subclasses such as
 * ReadCommand decide the result.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;

namespace ValteMex.Database.Client;

#nullable enable

/// <summary>
/// Simple class containing information about database command to be executed
/// </summary>
public class DataCommand : IEquatable<DataCommand>, IComparable, IComparable<DataCommand>, ICloneable
{
	public string? CommandText { get; set; }

	public CommandType CommandType { get; set; }

	/// <summary>
	/// Timeout for DB command data retrieval
	/// </summary>
	/// <remarks>
	/// Setting value to 0 means that there is no timeout for data retrieval
	/// </remarks>
	public TimeSpan CommandTimeout { get; set; }

	public IDbDataParameter[]? Parameters { get; set; }

	public DataCommand()
		: this(default)
	{
	}

	public DataCommand(string? commandText)
		: this(commandText, CommandType.Text)
	{ }

	public DataCommand(string? commandText, params IDbDataParameter[]? parameters)
		: this(commandText, CommandType.Text, parameters)
	{ }

	public DataCommand(string? commandText, CommandType commandType)
		: this(commandText, commandType, DatabaseExtensions.NoParams)
	{ }

	public DataCommand(string? commandText, CommandType commandType, params IDbDataParameter[]? parameters)
	{
		CommandText = commandText;
		CommandType = commandType;
		Parameters = parameters;
	}

	public int GetCommandTimeoutSeconds()
	{
		// InfiniteTimeSpan maps to 0, which ADO.NET CommandTimeout reads as no limit.
		if (CommandTimeout.Equals(System.Threading.Timeout.InfiniteTimeSpan))
		{
			return 0;
		}

		// Otherwise only whole seconds are kept: 90.7 seconds gives 90 and the default zero span
		// gives 0. More than int.MaxValue seconds throws OverflowException.
		return checked((int) CommandTimeout.TotalSeconds);
	}

	public virtual CommandBehavior GetBehavior() => CommandBehavior.Default;

	public virtual void PrepareCommand(IDbCommand command)
	{
		// Clears parameters left from earlier use so a reused IDbCommand carries only this
		// command's parameters, which are added last through NewParameters.
		command.Parameters.Clear();
		command.CommandText = CommandText;
		command.CommandType = CommandType;
		command.CommandTimeout = GetCommandTimeoutSeconds();
		command.NewParameters(Parameters);
	}

	/// <summary>
	/// Lets a plain string stand for a Text command with no parameters.
	/// </summary>
	public static implicit operator DataCommand(string commandText) => new(commandText);

	object ICloneable.Clone() => Clone();
	public virtual DataCommand Clone()
	{
		// Timeout and parameters are set after construction; the parameters go through
		// DeepCopyParams instead of being assigned directly.
		return new DataCommand(CommandText, CommandType)
		{
			CommandTimeout = CommandTimeout,
			Parameters = Parameters.DeepCopyParams()
		};
	}

	#region -------------------------------------------- IComparable<DataCommand> --------------------------------------------

	public override bool Equals(object? obj) => Equals(obj as DataCommand);

	/// <summary>
	/// Only CommandType and ordinal text feed the hash. Commands that differ only in timeout or
	/// parameters therefore share a hash, which stays consistent with Equals.
	/// </summary>
	public override int GetHashCode() => unchecked( ((int) CommandType << 15) ^ (CommandText is null ? 0 : StringComparer.Ordinal.GetHashCode(CommandText)) );

	int IComparable.CompareTo(object? obj) => CompareTo(obj as DataCommand);
	int IComparable<DataCommand>.CompareTo(DataCommand? other) => CompareTo(other);
	protected virtual int CompareTo(DataCommand? other)
	{
		if (ReferenceEquals(this, other)) return 0;
		if (other is null) return 1;
		if (other.GetType() != GetType())
			return GetType().IsAssignableFrom(other.GetType()) ? 0 - other.CompareTo(this) : DataCommand_CompareTo(other);
		return DataCommand_CompareTo(other);
	}
	protected int DataCommand_CompareTo(DataCommand other)
	{
		// The first difference decides, checked in this order: CommandType, timeout, ordinal text,
		// parameters.
		int ct = CommandType.CompareTo(other.CommandType);
		if (ct != 0) return ct;
		int to = CommandTimeout.CompareTo(other.CommandTimeout);
		if (to != 0) return to;
		int p = String.Compare(CommandText, other.CommandText, StringComparison.Ordinal);
		if (p != 0) return p;

		// The same array or two null arrays compare equal, and a null array sorts before any
		// non-null one. Otherwise the arrays are compared element by element with
		// DataParam.Comparer.
		if (Parameters == other.Parameters) return 0;
		if (Parameters is null) return -1;
		if (other.Parameters is null) return 1;

		IComparer paramComparer = DataParam.Comparer;
		return ((IStructuralComparable) Parameters).CompareTo(other.Parameters, paramComparer);
	}
	#endregion

	#region ---------------------------------------------- IEquatable<DataCommand> ----------------------------------------------

	public virtual bool Equals(DataCommand? other)
	{
		if (ReferenceEquals(this, other)) return true;
		if (other is null) return false;
		if (other.GetType() != GetType())
			return GetType().IsAssignableFrom(other.GetType()) && other.Equals(this);
		return DataCommand_Equals(other);
	}

	protected bool DataCommand_Equals(DataCommand other)
	{
		if (CommandType != other.CommandType) return false;
		if (CommandTimeout != other.CommandTimeout) return false;
		if (!String.Equals(CommandText, other.CommandText, StringComparison.Ordinal)) return false;

		// when one parameter is null it mean they have to be equal
		// but one is not null, so they are not equal
		if (Parameters is null || other.Parameters is null)
		{
			return Parameters == other.Parameters;
		}

		IEqualityComparer pcomparer = DataParam.Comparer;
		return ((IStructuralEquatable) Parameters).Equals(other.Parameters, pcomparer);
	}
	#endregion

	protected virtual string GetParamString()
	{
		var parameters = Parameters;
		if (parameters is null || parameters.Length < 1)
			return String.Empty;
		// For example, two parameters append ",[TypeName(Int32=1),TypeName(String=a)]" after the
		// text, while no parameters append nothing.
		return ",[" + String.Join(",", parameters.Select(param => GetString(param))) + "]";
	}

	protected virtual string GetString(IDataParameter parameter)
	{
		return $"{parameter.GetType().Name}({parameter.DbType:F}={parameter.Value})";
	}

	protected virtual string ToStringInternal() => $"{CommandType:F},\"{CommandText}\"{GetParamString()}";

	/// <summary>
	/// For example, a text command without parameters prints DataCommand{Text,"select 1"};
	/// subclasses extend the output through ToStringInternal.
	/// </summary>
	public override string ToString() => $"{GetType().Name}{{{ToStringInternal()}}}";
}
