using System;

namespace ValteMex.Common.Utility
{
	/// <summary>
	/// Argument checks shared by the common and core classes.
	/// </summary>
	public static class ParameterCheck
	{
		/// <summary>
		/// Throws ArgumentNullException for parameterName, with the message when one is given.
		/// </summary>
		public static void IsNotNull(object value, string parameterName, string message = null)
		{
			if (value == null)
			{
				throw message == null ? new ArgumentNullException(parameterName) : new ArgumentNullException(parameterName, message);
			}
		}

		/// <summary>
		/// Throws ArgumentException for a null, empty or blank string.
		/// </summary>
		public static void IsNonEmptyString(string value, string parameterName)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				throw new ArgumentException("Value must not be empty.", parameterName);
			}
		}
	}
}
