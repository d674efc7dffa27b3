namespace ValteMex.Internationalization.Annotations
{
	using System;

	/// <summary>
	/// Indicates that the value of the marked type (or its derivatives) cannot be null.
	/// </summary>
	/// <example>
	/// <code>
	///	[NotNull] public object Foo() {
	///		return null; // Warning: Possible 'null' assignment
	///	}
	/// </code>
	/// </example>
	[AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public class NotNullAttribute : Attribute { }
}
