namespace ValteMex.Internationalization.Annotations
{
	using System;

	/// <summary>
	/// Indicates that the value of the marked type (or its derivatives) can be null.
	/// </summary>
	/// <example>
	/// <code>
	/// [CanBeNull]public object Test() { return null; }
	/// public void UseTest() {
	///   var p = Test();
	///   var s = p.ToString(); // Warning: possible 'System.NullReferenceException'
	/// }
	/// </code>
	/// </example>
	[AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public class CanBeNullAttribute : Attribute { }
}
