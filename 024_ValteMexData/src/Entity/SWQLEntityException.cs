using System;
using System.Runtime.Serialization;

namespace ValteMex.Data.Entity
{
	/// <summary>
	/// EntityQueryException indicates there is an error during querying a particular entity.
	/// </summary>
	/// <example>
	/// An error occurs during query validation that there is a invalid entity in the query.
	/// </example>
	[Serializable]
	public class EntityQueryException : ApplicationException
	{
		/// <summary>
		/// Raised for errors while querying a particular entity, such as an invalid entity named in
		/// a query.
		/// </summary>
		public EntityQueryException()
			: base()
		{
		}

		public EntityQueryException(string msg)
			: base(msg)
		{
		}

		public EntityQueryException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// This constructor is required so the exception can be deserialized, since the class is
		/// marked Serializable.
		/// </summary>
		protected EntityQueryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
	}

	/// <summary>
	/// EntitySchemaException indicates an error of a particular entity according to its schema definition.
	/// </summary>
	/// <example>
	/// For instance, if a Entity specfies IsReadOnly="true" in the schema, but it can be executed UPDATE or INSERT.
	/// is thrown.
	/// </example>
	[Serializable]
	public class EntitySchemaException : ApplicationException
	{
		/// <summary>
		/// Raised when an operation conflicts with an entity's schema definition.
		/// </summary>
		public EntitySchemaException()
			: base()
		{
		}

		public EntitySchemaException(string msg)
			: base(msg)
		{
		}

		public EntitySchemaException(string msg, Exception innerException)
			: base(msg, innerException)
		{
		}

		/// <summary>
		/// This constructor is required so the exception can be deserialized, since the class is
		/// marked Serializable.
		/// </summary>
		protected EntitySchemaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
	}
}
