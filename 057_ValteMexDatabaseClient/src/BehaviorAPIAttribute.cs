using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Database.Client;

#nullable enable

/// <summary>
/// Attribute for describing / documentation interface (not actual implementation)
/// </summary>
[AttributeUsage( AttributeTargets.Interface | AttributeTargets.Struct | AttributeTargets.Class )]
[ExcludeFromCodeCoverage]
[Serializable]
public sealed class BehaviorAPIAttribute : Attribute
{
	/// <summary>
	/// Additional comment about given class
	/// </summary>
	public string Comment { get; }

	public BehaviorAPIAttribute()
	{
		Comment = String.Empty;
	}

	public BehaviorAPIAttribute(string comment)
	{
		Comment = comment;
	}
}
