using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Contains loader and serializer common members.
    /// </summary>
    public abstract class ContextBase
    {
        private readonly List<SchemaError> messages = new List<SchemaError>();

        /// <summary>
        /// Named tuple for holding line/colum information.
        /// </summary>
        protected struct Position
        {
            public int line;

            public int column;
        }

        /// <summary>
        /// Gets the messages produced by the parser, such as warnings, informations and errors.
        /// </summary>
        /// <value>The messages.</value>
        public ReadOnlyCollection<SchemaError> Messages
        {
            get { return messages.AsReadOnly(); }
        }

        /// <summary>
        /// Gets a value indicating whether erorr has occurch. This progerty is only true if exception has not been thrown.
        /// </summary>
        public bool HasError
        {
            // Only entries with Error severity count. Warnings and informational messages leave
            // this false.
            get { return messages.Any(m => m.Severity == SchemaErrorSeverity.Error); }
        }

        /// <summary>
        /// Adds a diagnostics message. Message may contain SWQL query.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="lineNumber">The line number.</param>
        /// <param name="linePosition">The line position.</param>
        /// <param name="message">The message.</param>
        internal void AddError(ErrorCode errorCode, SchemaErrorSeverity severity, int lineNumber, int linePosition, string message)
        {
            // Takes the source location from the current context but keeps the line and position
            // given by the caller.
            AddError(errorCode, severity, GetSourceLocation(), lineNumber, linePosition, message);
        }

        /// <summary>
        /// Adds a diagnostics message. Message may contain SWQL query.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="message">The message.</param>
        /// <exception cref="ArgumentNullException">The message is a null reference.</exception>
        internal void AddError(ErrorCode errorCode, SchemaErrorSeverity severity, string message)
        {
            int line;
            int column;
            // Line and column come from the current element; the base class returns 0, meaning
            // unknown.
            GetPositionInfo(out line, out column);
            AddError(errorCode, severity, GetSourceLocation(), line, column, message);
        }

        /// <summary>
        /// When an exception is passed, its message becomes the text and the exception is kept on
        /// the error. Any other object is turned into text with ToString, which throws if message
        /// is null.
        /// </summary>
        internal void AddError(ErrorCode errorCode, SchemaErrorSeverity severity, string sourceLocation, int lineNumber, int linePosition, object message)
        {
            SchemaError error;
            if (message is string s)
            {
                error = new SchemaError(s, (int) errorCode, severity, sourceLocation, lineNumber, linePosition);
            }
            else if (message is Exception ex)
            {
                error = new SchemaError(ex.Message, (int) errorCode, severity, sourceLocation, lineNumber, linePosition, ex);
            }
            else
            {
                error = new SchemaError(message.ToString(), (int) errorCode, severity, sourceLocation, lineNumber, linePosition);
            }

            messages.Add(error);
        }

        /// <summary>
        /// Gets the current source location - the URI of currently parsed element.
        /// </summary>
        /// <returns>The URI.</returns>
        internal virtual string GetSourceLocation()
        {
            // An empty location makes SchemaError.ToString leave out the location part.
            return string.Empty;
        }

        /// <summary>
        /// Gets the current line number and line position - where the current element is in its containing file.
        /// </summary>
        /// <param name="line">
        /// Line number.
        /// </param>
        /// <param name="column">
        /// Line position.
        /// </param>
        internal virtual void GetPositionInfo(out int line, out int column)
        {
            line = 0;
            column = 0;
        }
    }
}
