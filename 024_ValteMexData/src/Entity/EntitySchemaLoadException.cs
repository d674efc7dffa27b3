using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;


namespace ValteMex.Data.Entity
{
    /// <summary>
    /// Non-fatal exception thrown when a logical IM schema fails to load.
    /// </summary>
    /// <remarks>
    /// This exception is thrown when schema load results in errors.
    /// </remarks>
    [Serializable]
    public class EntitySchemaLoadException : EntitySchemaException
    {
        /// <summary>
        /// Copied from the caller's sequence at construction, so later changes to that sequence do
        /// not show up in Errors.
        /// </summary>
        private readonly List<SchemaError> _errorList;

        /// <summary>
        /// Gets a set of schema load errors.
        /// </summary>
        /// <value>The errors.</value>
        public IEnumerable<SchemaError> Errors
        {
            get { return _errorList; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitySchemaLoadException"/> class.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="errorList">The error list.</param>
        public EntitySchemaLoadException(string msg, IEnumerable<SchemaError> errorList) : base(msg)
        {
            _errorList = new List<SchemaError>(errorList);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitySchemaLoadException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected EntitySchemaLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the entry that GetObjectData writes under the key "Errors"; both sides must
            // keep the same key and the List type.
            _errorList = (List<SchemaError>)info.GetValue("Errors", typeof(List<SchemaError>));
        }

        /// <summary>
        /// Runs the <see cref="T:Exception"/> through the standard <see cref="T:SerializationInfo"/> .
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Stored before the base call so the error list travels with the rest of the exception
            // state when it is serialized.
            info.AddValue("Errors", _errorList);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitySchemaLoadException"/> class.
        /// </summary>
        public EntitySchemaLoadException()
        {
            _errorList = new List<SchemaError>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitySchemaLoadException"/> class.
        /// </summary>
        /// <param name="msg">The message.</param>
        public EntitySchemaLoadException(string msg)
            : base(msg)
        {
            _errorList = new List<SchemaError>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitySchemaLoadException"/> class.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="innerException">An inner exception.</param>
        public EntitySchemaLoadException(string msg, Exception innerException)
            : base(msg, innerException)
        {
            _errorList = new List<SchemaError>();
        }


        /// <summary>
        /// The message describing details of the error.
        /// </summary>
        /// <returns>
        /// The error message that explains the reason for the exception, or an empty string("").
        /// </returns>
        public override string Message
        {
            get
            {
                var builder = new StringBuilder();
                builder.AppendLine(base.Message);

                foreach (var error in _errorList)
                {
                    builder.AppendLine(error.ToString());
                }
                // Drops the trailing line break added by the last AppendLine. Example: base
                // message "Load failed" and one error give "Load failed\r\nError: x\r\n", and
                // cutting 2 characters leaves "Load failed\r\nError: x". This assumes
                // Environment.NewLine is two characters long.
                return builder.ToString(0, builder.Length - 2);
            }
        }
    }
}
