using System;
using System.Text;

namespace ValteMex.Orion.ActiveDiagnostics.Common.Extensions
{
	/// <summary>
	/// Provides a set of useful extension methods for class StringBuilder.
	/// </summary>
	internal static class StringBuilderExtensions
	{
		/// <summary>
		/// Does append new line if the contents of <see cref="StringBuilder"/> is not empty.
		/// </summary>
		/// <param name="builder">Instance of string builder.</param>
		/// <returns>Instance of string builder.</returns>
		/// <exception cref="ArgumentNullException">The <paramref name="builder"/> is null.</exception>
		public static StringBuilder AppendLineIfNotEmpty(this StringBuilder builder)
		{
		    if (builder == null)
		        throw new ArgumentNullException(nameof(builder));

		    // Lets callers separate items without a leading blank line: an empty builder stays
		    // empty, and "a" becomes "a" plus Environment.NewLine.
		    if (builder.Length > 0)
				builder.AppendLine();

			// Returns the same instance so calls can be chained.
			return builder;
		}
	}
}
