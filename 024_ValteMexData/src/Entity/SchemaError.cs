using System;


namespace ValteMex.Data.Entity
{
	/// <summary>
	/// Error which occurred during schema parsing and validation.
	/// </summary>
	[Serializable]
	public class SchemaError
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SchemaError"/> class.
		/// </summary>
		/// <param name="message">Error message.</param>
		/// <param name="errorCode">Error code.</param>
		/// <param name="severity">Error severity.</param>
		/// <param name="sourceLocation">Source URI.</param>
		/// <param name="lineNumber">Line number, zero if unknown.</param>
		/// <param name="linePosition">Line position, zero if unknown.</param>
		public SchemaError (
			string message,
			int errorCode,
			SchemaErrorSeverity severity,
			string sourceLocation,
			int lineNumber,
			int linePosition)
		{
			// Line number and position are stored as given; zero means the location is unknown.
			Message = message;
			ErrorCode = errorCode;
			Severity = severity;
			SourceLocation = sourceLocation;
			LineNumber = lineNumber;
			LinePosition = linePosition;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SchemaError"/> class.
		/// </summary>
		/// <param name="message">Error message.</param>
		/// <param name="errorCode">Error code.</param>
		/// <param name="severity">Error severity.</param>
		/// <param name="sourceLocation">Source URI.</param>
		/// <param name="lineNumber">Line number, zero if unknown.</param>
		/// <param name="linePosition">Line position, zero if unknown.</param>
		/// <param name="exception">An exception associated with the error.</param>
		public SchemaError (
			string message,
			int errorCode,
			SchemaErrorSeverity severity,
			string sourceLocation,
			int lineNumber,
			int linePosition,
			Exception exception) : this (message, errorCode, severity, sourceLocation, lineNumber, linePosition)
		{
			Exception = exception;
		}

		/// <summary>
		/// Gets the message which describes the error.
		/// </summary>
		public string Message {get;}

		/// <summary>
		/// Gets the error code.
		/// </summary>
		public int ErrorCode {get;}

		/// <summary>
		/// Gets the source location.
		/// </summary>
		public string SourceLocation {get;}

		/// <summary>
		/// Gets the line number.
		/// </summary>
		public int LineNumber {get;}

		/// <summary>
		/// Gets the line position.
		/// </summary>
		public int LinePosition {get;}

		/// <summary>
		/// Gets the severity.
		/// </summary>
		public SchemaErrorSeverity Severity {get;}

		/// <summary>
		/// Gets the exception associated with the error.
		/// </summary>
		public Exception Exception { get; }

		/// <summary>
		/// Formats a specific error string using information found in the error instance.
		/// </summary>
		/// <returns>The string containing a description of the error, and location in the source where the error was encountered.</returns>
		public override string ToString ()
		{
			// With no source location, the line and position are left out of the text, since they
			// mean nothing without a file.
			if (!string.IsNullOrEmpty (SourceLocation))
			{
				// Example: "Error: 'a.xml' 12:5 Operations 'x' not known."
				return string.Format ("{0}: '{1}' {2}:{3} {4}", Severity, SourceLocation, LineNumber, LinePosition, Message);
			}

			return string.Format ("{0}: {1}", Severity, Message);
		}
	}
}
