using System;
using System.Runtime.Serialization;


namespace ValteMex.Data.Entity
{
	/// <summary>
	/// Exception thrown when the parser encounters a nonrecoverable error in the schema.
	/// </summary>
	[Serializable]
	public class FaultySchemaException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FaultySchemaException"/> class.
		/// </summary>
		public FaultySchemaException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultySchemaException"/> class.
		/// </summary>
		/// <param name="msg">The message.</param>
		public FaultySchemaException (string msg): base (msg)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultySchemaException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">An inner exception, if any.</param>
		public FaultySchemaException (string message, Exception innerException) : base (message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultySchemaException"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected FaultySchemaException (SerializationInfo info, StreamingContext context) : base (info, context)
		{}
	}
}
