using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Common
{
	/// <summary>
	/// The most basic of our exceptions.
	/// </summary>
   
	public class SWException : Exception, ILocalizedException
	{
        /// <summary>
        /// Stays null unless the two-string constructor is used, so LocalizedMessage returns null
        /// for every other constructor.
        /// </summary>
        private string localizedMessage;

	    /// <summary>
	    /// Default constructor.  Creates an object with no exception message and no inner exception.
	    /// </summary>
		public SWException()
		{
		}


		/// <summary>
		/// Creates an exception object with a specific exception message.
		/// </summary>
		/// <param name="exceptionMessage">The exception message</param>
		public SWException(string exceptionMessage)
			: base(exceptionMessage)
		{
		}

        /// <summary>
        /// Keeps the plain message for Message and a separate localized text for LocalizedMessage.
        /// </summary>
        public SWException(string exceptionMessage, string localizedExceptionMessage)
            : this(exceptionMessage)
        {
            this.localizedMessage = localizedExceptionMessage;
        }


		/// <summary>
		/// Creates an exception object with a specific exception message and an inner exception.
		/// </summary>
		/// <param name="exceptionMessage">The exception message</param>
		/// <param name="innerException">The wrapped exception.</param>
		public SWException(string exceptionMessage,
			Exception innerException)
			: base(exceptionMessage, innerException)
		{
		}

		/// <summary>
		/// Protected constructor for serialization
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SWException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

        public virtual string LocalizedMessage
        {
            get { return this.localizedMessage; }
        }

        /// <summary>
        /// Null here means no user-facing text; subclasses override it to provide one.
        /// </summary>
        public virtual string UserMessage
        {
            get { return null; }
        }

        /// <summary>
        /// Defaults to Message, so the logged text ignores any localized message.
        /// </summary>
        public virtual string LoggingMessage
        {
            get { return this.Message; }
        }

        /// <summary>
        /// Null unless a subclass overrides it; callers must handle a missing value.
        /// </summary>
        public virtual string KbArticle { get { return null; } }

        public virtual string HelpfulHints { get { return null; } }
	}
}
