using System;

namespace ValteMex.NTM.Data.DataBaseUpdater
{
    /// <summary>
    /// Signals any failure while preparing or running map database updates. Serializable, so it
    /// keeps the protected serialization constructor below for rethrowing across boundaries.
    /// </summary>
    [Serializable]
    public class MapUpdateException : Exception
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor kept so serialization and generic handlers can create it.
        /// </summary>
        public MapUpdateException()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapUpdateException" /> class with a specified <paramref name="message">error message</paramref>.
        /// </summary>
        /// <param name="message">A message that describes the error.</param>
        public MapUpdateException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapUpdateException" /> class with a formatted <paramref name="format">error message</paramref>.
        /// </summary>
        /// <param name="format">A composite format string that describes the error.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
        public MapUpdateException(string format, params object[] args) : base(string.Format(format, args))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapUpdateException" /> class with a specified <paramref name="message">error message</paramref> and a reference to the <paramref name="innerException">inner exception</paramref> that is the cause of this exception.
        /// </summary>
        /// <param name="message">A message that describes the error</param>
        /// <param name="innerException">The inner exception.</param>
        public MapUpdateException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapUpdateException" /> class with a formatted <paramref name="format">error message</paramref> and a reference to the <paramref name="innerException">inner exception</paramref> that is the cause of this exception.
        /// </summary>
        /// <param name="format">A composite format string that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
        public MapUpdateException(string format, Exception innerException, params object[] args) : base(string.Format(format, args), innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapUpdateException" /> class with serialized data.
        /// </summary>
        /// <param name="info">Inmplements Serialization</param>
        /// <param name="context">Inmplements Serialization</param>
        protected MapUpdateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        #endregion
    }
}
