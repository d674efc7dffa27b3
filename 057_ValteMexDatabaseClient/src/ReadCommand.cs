/*
 * A DataCommand that also carries the CommandBehavior returned by GetBehavior, and that adds it to
 * equality, ordering, hashing, cloning and ToString.
 */
using System.Data;

namespace ValteMex.Database.Client;

#nullable enable

/// <summary>
/// Specialized DataCommand containing CommandBehavior used when closing connection / closing reader
/// </summary>
public class ReadCommand : DataCommand
{
	public CommandBehavior ReadBehavior { get; }

	public ReadCommand(CommandBehavior readBehavior)
	{
		ReadBehavior = readBehavior;
	}

	public ReadCommand(CommandBehavior readBehavior, string? commandText)
		: base(commandText)
	{
		ReadBehavior = readBehavior;
	}

	public ReadCommand(CommandBehavior readBehavior, string? commandText, params IDbDataParameter[]? parameters)
		: base(commandText, parameters)
	{
		ReadBehavior = readBehavior;
	}

	public ReadCommand(CommandBehavior readBehavior, string? commandText, CommandType commandType)
		: base(commandText, commandType)
	{
		ReadBehavior = readBehavior;
	}

	public ReadCommand(CommandBehavior readBehavior, string? commandText, CommandType commandType, params IDbDataParameter[]? parameters)
		: base(commandText, commandType, parameters)
	{
		ReadBehavior = readBehavior;
	}


	public override CommandBehavior GetBehavior() => ReadBehavior;

	public override DataCommand Clone()
	{
		return new ReadCommand(ReadBehavior, CommandText, CommandType)
		{
			CommandTimeout = CommandTimeout,
			Parameters = Parameters.DeepCopyParams()
		};

	}

	protected override int CompareTo(DataCommand? other)

	{
		if (ReferenceEquals(this, other)) return 0;
		if (other is null) return 1;
		// Against another ReadCommand, the base fields decide first and then the behavior.
		if (other is ReadCommand o)
		{
			int c = DataCommand_CompareTo(o);
			if (c != 0) return c;
			return ReadBehavior.CompareTo(o.ReadBehavior);
		}
		// A plain DataCommand is compared by the base fields only when ReadBehavior is Default;
		// otherwise this command sorts after it.
		if (other is not null && ReadBehavior == CommandBehavior.Default)
			return DataCommand_CompareTo(other);
		return 1;
	}
	public override bool Equals(DataCommand? other)
	{
		if (ReferenceEquals(this, other)) return true;
		if (other is null) return false;
		if (!DataCommand_Equals(other)) return false;

		if (other is ReadCommand o)
		{
			return o.ReadBehavior == ReadBehavior;
		}
		// Matches DataCommand.Equals, which hands mixed comparisons to this override, so a Default
		// ReadCommand equals a DataCommand with the same fields.
		return ReadBehavior == CommandBehavior.Default;
	}
	protected override string ToStringInternal() => $"{ReadBehavior:F},{base.ToStringInternal()}";
	/// <summary>
	/// CommandBehavior.Default is 0, so the hash then equals the base hash and keeps equal
	/// DataCommand and ReadCommand instances hash-equal.
	/// </summary>
	public override int GetHashCode() => unchecked( ((int) ReadBehavior << 17) ^ base.GetHashCode() );
}
