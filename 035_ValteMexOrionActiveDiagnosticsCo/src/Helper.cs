using System;
using System.Reflection;

namespace ValteMex.Orion.ActiveDiagnostics.Contract
{
	/// <summary>
	/// Reads public properties by name from loosely typed engine objects (they may live in another
	/// application domain, so their types are not referenced here).
	/// </summary>
	internal static class Helper
	{
		/// <summary>
		/// Null when the value is null or not a T; a missing property throws.
		/// </summary>
		public static T GetProperty<T>(object source, string name) where T : class
		{
			return GetInfo(source, name, true).GetValue(source, null) as T;
		}

		/// <summary>
		/// Like GetProperty, but an object without the property (an older engine) gives null.
		/// </summary>
		public static T GetPropertyOrNull<T>(object source, string name) where T : class
		{
			var info = GetInfo(source, name, false);
			return info == null ? null : info.GetValue(source, null) as T;
		}

		/// <summary>
		/// Value-type property; an enum is read as its underlying number. A missing property throws.
		/// </summary>
		public static T GetSimpleProperty<T>(object source, string name) where T : struct
		{
			var value = GetInfo(source, name, true).GetValue(source, null);
			return value == null ? default(T) : (T)value;
		}

		/// <summary>
		/// Calls a public instance method by name; a missing method throws.
		/// </summary>
		public static object Invoke(object source, string name, params object[] args)
		{
			var method = source.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
			if (method == null)
			{
				throw new MissingMethodException(source.GetType().FullName, name);
			}
			return method.Invoke(source, args);
		}

		private static PropertyInfo GetInfo(object source, string name, bool required)
		{
			var info = source.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (info == null && required)
			{
				throw new MissingMemberException(source.GetType().FullName, name);
			}
			return info;
		}
	}
}
