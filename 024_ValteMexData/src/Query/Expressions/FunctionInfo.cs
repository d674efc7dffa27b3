/*
 * Describes a function by its name, inverse name and properties; subclasses supply its expression
 * builder and return type through the abstract members.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System.Collections.Generic;
	using ValteMex.Data.Utility;

	/// <summary>
	/// Contains all logic for particular function e.g. monotonic, injective, etc.
	/// Responsible for creation of corresponding IFunctionExpression.
	/// </summary>
	public abstract class FunctionInfo
	{
		protected FunctionInfo(string name, string inverseName, bool supportsPassthrough)
		{
			Name = name;
			InverseName = inverseName;
			SupportsPassthrough = supportsPassthrough;
		}

		public string Name { get; protected set; }

		public string InverseName { get; protected set; }

		public bool SupportsPassthrough { get; protected set; }

		/// <summary>
		/// The constructor does not set this or IsInjective, so both stay false unless a subclass
		/// assigns them.
		/// </summary>
		public bool IsMonotonic { get; protected set; }

		public bool IsInjective { get; protected set; }

		/// <summary>
		/// Builds the expression from already-converted arguments through the given factory.
		/// </summary>
		public abstract IFunctionExpression Create(IExpressionFactory factory, IEnumerable<IExpression> arguments, TypeInformation resultType);

		public abstract TypeInformation GetReturnType(IEnumerable<TypeInformation> argumentTypes);
	}
}
